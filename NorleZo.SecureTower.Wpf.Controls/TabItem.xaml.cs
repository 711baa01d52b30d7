using System.Windows;

namespace NorleZo.SecureTower.Wpf.Controls
{
    /// <summary>
    /// A tab with an icon before its header and, while AllowDelete is set, a close button after it.
    /// Its context menu offers the close commands of the tab control, while AllowDelete is set.
    /// </summary>
    public partial class TabItem : System.Windows.Controls.TabItem
    {
        public static readonly DependencyProperty AllowDeleteProperty =
            DependencyProperty.Register("AllowDelete", typeof(bool), typeof(TabItem), new PropertyMetadata(true));

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(object), typeof(TabItem));

        public TabItem()
        {
            InitializeComponent();
        }

        public bool AllowDelete
        {
            get { return (bool)GetValue(AllowDeleteProperty); }
            set { SetValue(AllowDeleteProperty, value); }
        }

        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Removes the tab from its tab control, which may cancel it.
        /// </summary>
        public void Close()
        {
            var tabControl = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(this) as TabControl;
            if (tabControl != null)
                tabControl.RemoveTabItem(this);
        }
    }
}
