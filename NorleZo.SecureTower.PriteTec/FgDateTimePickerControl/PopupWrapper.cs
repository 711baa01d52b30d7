/*
 * Hosts its content in a WPF Popup that is created only when IsOpen first turns true, and created
 * once. The placement, offset, StaysOpen and IsOpen properties are added as owners of the matching
 * Popup properties, which lets Popup.CreateRootPopup link the inner popup to this element. Once
 * created, the popup's native window is pushed to the top of the z-order without being activated.
 * Its Opened and Closed events are re-raised from this wrapper.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace NorleZo.SecureTower.PriteTec.FgDateTimePickerControl
{
    class PopupWrapper : Decorator
    {
        /// <summary>
        /// Win32 call used only to raise the popup window. The flags below tell it to keep position
        /// and size and not to activate the window, so the zeros passed for x, y, cx and cy have no
        /// effect.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        static extern int SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int cx, int cy, uint wFlags);
        const UInt32 SWP_NOSIZE = 0x0001;
        const UInt32 SWP_NOMOVE = 0x0002;
        const UInt32 SWP_NOACTIVATE = 0x0010;
        /// <summary>
        /// Zero handle, which SetWindowPos takes as the top of the z-order.
        /// </summary>
        static readonly IntPtr HWND_TOP = new IntPtr(0);

        /// <summary>
        /// Null until IsOpen first becomes true; after that the same popup is kept and reused.
        /// </summary>
        private Popup parentPopup;
        private static void SetPopupZOrder(Popup pop)
        {
            // Reads the window handle of the HwndSource that hosts the popup's child.
            IntPtr hWnd = ((HwndSource)PresentationSource.FromVisual(pop.Child)).Handle;
            SetWindowPos(hWnd, HWND_TOP, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE);
        }
        public event EventHandler Opened;
        public event EventHandler Closed;
        static PopupWrapper()
        {
            // Sharing Popup's property identifiers gives the wrapper properties with matching
            // names and metadata, which CreateRootPopup links to the inner popup.
            PlacementProperty = Popup.PlacementProperty.AddOwner(typeof(PopupWrapper));
            PlacementTargetProperty = Popup.PlacementTargetProperty.AddOwner(typeof(PopupWrapper));
            PlacementRectangleProperty = Popup.PlacementRectangleProperty.AddOwner(typeof(PopupWrapper));
            HorizontalOffsetProperty = Popup.HorizontalOffsetProperty.AddOwner(typeof(PopupWrapper));
            VerticalOffsetProperty = Popup.VerticalOffsetProperty.AddOwner(typeof(PopupWrapper));
            // StaysOpen and IsOpen both default to false and bind two-way by default, with change
            // callbacks that reach the inner popup.
            StaysOpenProperty = Popup.StaysOpenProperty.AddOwner(typeof(PopupWrapper),
              new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(OnStaysOpenChanged)

              )
            );

            IsOpenProperty = Popup.IsOpenProperty.AddOwner(typeof(PopupWrapper),
              new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(OnIsOpenChanged)

              )
            );
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupWrapper),
                new FrameworkPropertyMetadata(typeof(PopupWrapper)));
        }
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public bool StaysOpen
        {
            get { return (bool)GetValue(StaysOpenProperty); }
            set { SetValue(StaysOpenProperty, value); }
        }

        public PlacementMode Placement
        {
            get { return (PlacementMode)GetValue(PlacementProperty); }
            set { SetValue(PlacementProperty, value); }
        }
        public UIElement PlacementTarget
        {
            get { return (UIElement)GetValue(PlacementTargetProperty); }
            set { SetValue(PlacementTargetProperty, value); }
        }
        public Rect PlacementRectangle
        {
            get { return (Rect)GetValue(PlacementRectangleProperty); }
            set { SetValue(PlacementRectangleProperty, value); }
        }
        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }
        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }


        #region Dependency Properties

        public static readonly DependencyProperty PlacementProperty;
        public static readonly DependencyProperty PlacementTargetProperty;
        public static readonly DependencyProperty PlacementRectangleProperty;
        public static readonly DependencyProperty HorizontalOffsetProperty;
        public static readonly DependencyProperty VerticalOffsetProperty;
        public static readonly DependencyProperty StaysOpenProperty;
        public static readonly DependencyProperty IsOpenProperty;
        /// <summary>
        /// The inner popup only exists after IsOpen has first become true; a StaysOpen change
        /// arriving before that is taken up when CreateRootPopup links the properties.
        /// </summary>
        static void OnStaysOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PopupWrapper popupWrapper = (PopupWrapper)d;
            var newValue = (bool)e.NewValue;
            popupWrapper.StaysOpenParentPopup(newValue);
        }
        static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PopupWrapper popupWrapper = (PopupWrapper)d;
            var newValue = (bool)e.NewValue;
            // Only the first opening creates the popup; closing and later openings reach it
            // through the properties linked by CreateRootPopup.
            if (newValue)
            {
                if (popupWrapper.parentPopup == null)
                {
                    popupWrapper.HookupParentPopup();
                }
            }
        }

        void StaysOpenParentPopup(bool newValue)
        {
            if (this.parentPopup != null)
                this.parentPopup.StaysOpen = newValue;
        }
        void HookupParentPopup()
        {
            // AllowsTransparency lets content with transparent areas show what lies beneath the
            // popup.
            this.parentPopup = new Popup()
            {
                AllowsTransparency = true
            };
            // Makes this wrapper the popup's child. This must run before SetPopupZOrder, which
            // looks up the window through pop.Child.
            Popup.CreateRootPopup(this.parentPopup, this);
            PopupWrapper.SetPopupZOrder(this.parentPopup);
            // Re-raises the event with the inner popup as sender, and only when something is
            // subscribed.
            this.parentPopup.Opened += (sender1, e1) =>
            {
                if (Opened != null)
                    Opened(sender1, e1);
            };
            this.parentPopup.Closed += (sender2, e2) =>
            {
                if (Closed != null)
                    Closed(sender2, e2);
            };
        }

        #endregion
    }
}
