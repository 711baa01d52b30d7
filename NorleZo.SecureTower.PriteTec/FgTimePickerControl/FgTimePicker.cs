/*
 * A WPF time editor built on TextBox that lays out one FgPartTimePicker each for hours and
 * minutes, and optionally seconds, with colon TextBlocks between them inside the template's
 * mainPanel, plus a clear image. SetTime, a nullable TimeSpan dependency property, holds the
 * value, and NullTime marks the empty state, which is allowed only while IsNullableTime is set.
 * Parts report typing, arrow steps and navigation through CedeFocusEvent. Pctrl_CedeFocusEvent
 * turns these into a new SetTime, and UpdateDatePicker then pushes that value back to every part.
 * Leaving the control with partly filled parts commits them and fills the gaps from the clock.
 * Template, format, font and size changes rebuild the parts or recompute the size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace NorleZo.SecureTower.PriteTec.FgTimePickerControl
{
    public class FgTimePicker : System.Windows.Controls.TextBox
    {
        /// <summary>
        /// LoadChild throws this when a format segment starts with a letter other than h, m or s.
        /// With the two format strings below, every segment starts with one of those letters.
        /// </summary>
        const string ErrMessage = "Incorrect date format";
        private const double DefaultWidth = 118;
        private const double DefaultHeight = 23;

        /// <summary>
        /// Only the first letter of each colon-split segment is read, ignoring case, so "MM" here
        /// means minutes and "SS" means seconds.
        /// </summary>
        private const string LongFormatTime = "HH:MM:SS";
        private const string ShortFormatTime = "HH:MM";
        
        /// <summary>
        /// Split characters for the format strings. Both formats use only ':', so the long one
        /// splits into ["HH","MM","SS"].
        /// </summary>
        static readonly char[] _separatorsArray;
        StackPanel _mainPanel;
        Image _clearButton;

        /// <summary>
        /// Parts in display order, where an element's array index equals its FieldIndex.
        /// Pctrl_CedeFocusEvent relies on this to move focus. The array is null until the template
        /// is applied.
        /// </summary>
        FgPartTimePicker[] _fgPartTimePicker;
        System.Windows.Controls.TextBlock[] _separatorControls;
        /// <summary>
        /// Cached copy of SetTime, written by its getter, its setter and OnSetDateChanged. Reads
        /// always go back to the dependency property.
        /// </summary>
        TimeSpan? _setTime;

        public static readonly DependencyProperty TimeFormatProperty;
        public static readonly DependencyProperty NullTimeProperty;
        public static readonly DependencyProperty SetDateProperty;
        public static readonly DependencyProperty IsNullableTimeProperty;

        static FgTimePicker()
        {
            _separatorsArray = new[] { '.', '/', '-', ':' };
            TimeFormatProperty = DependencyProperty.Register("TimeFormat", typeof(FormatTime), typeof(FgTimePicker));
            NullTimeProperty = DependencyProperty.Register("NullTime", typeof(bool), typeof(FgTimePicker),
                new PropertyMetadata(false));
            // The default is the time of day when the static constructor runs, so every instance
            // starts from that one moment rather than from its own creation time.
            SetDateProperty = DependencyProperty.Register("SetTime", typeof(TimeSpan?), typeof(FgTimePicker),
                new PropertyMetadata(DateTime.Now.TimeOfDay, OnSetDateChanged));
            IsNullableTimeProperty = DependencyProperty.Register("IsNullableTime", typeof(bool), typeof(FgTimePicker),
                new PropertyMetadata(true));

                // Makes WPF look up the default style keyed by FgTimePicker. CreatePartsTimePicker
                // reads that template's parts named mainPanel and clearButton.
                FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (FgTimePicker),
                    new FrameworkPropertyMetadata(typeof (FgTimePicker)));
        }

        /// <summary>
        /// Elements that count as inside the picker for the lost-focus check. The constructor seeds
        /// the list with the control itself, and CreatePartsTimePicker replaces its contents with
        /// the panel, the clear image, the parts and the separators.
        /// </summary>
        readonly List<UIElement> _allControls = new List<UIElement>();
        public FgTimePicker()
        {
            Width = DefaultWidth;
            Height = DefaultHeight;
            SnapsToDevicePixels = true;
            VerticalAlignment = VerticalAlignment.Center;

            // FontSize and TimeFormat have no change callbacks here, so property descriptors watch
            // them. A font change resizes the control, and a format change rebuilds the parts and
            // then resizes.
            var fontsSizeDescr = TypeDescriptor.GetProperties(typeof(FgTimePicker))["FontSize"];
            fontsSizeDescr.AddValueChanged(this, OnFontSizeValueChanged);

            var customFormatCtrlDescr = TypeDescriptor.GetProperties(typeof(FgTimePicker))["TimeFormat"];
            customFormatCtrlDescr.AddValueChanged(this, OnCustomFormatValueChanged);

            SizeChanged += FgDateTimePicker_SizeChanged;
            Loaded += FgDateTimePicker_Loaded;

            IsEnabledChanged += FgDateTimePicker_IsEnabledChanged;
            PreviewLostKeyboardFocus += FgDateTimePicker_PreviewLostKeyboardFocus;
            _allControls.Add(this);
        }

        #region Свойства

        [System.ComponentModel.Category("CustomProperties")]
        public FormatTime TimeFormat
        {
            get { return (FormatTime) GetValue(TimeFormatProperty); }
            set
            {
                SetValue(TimeFormatProperty, value); 
            }
        }

        /// <summary>
        /// Besides storing the value, the setter hides the clear image while empty and shows it
        /// otherwise. It does this only on a nullable picker whose template supplied the image. A
        /// SetValue call made directly on the property skips this step.
        /// </summary>
        public bool NullTime
        {
            get { return (bool)GetValue(NullTimeProperty); }
            set
            {
                SetValue(NullTimeProperty, value);
                if (IsNullableTime && _clearButton != null)
                {
                    _clearButton.Visibility = value ? Visibility.Hidden : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Runs on every change of the SetTime dependency property, including changes made through
        /// the SetTime setter. A non-null value is cached and pushed into the parts. A null value
        /// changes nothing here, so clearing depends on callers such as ClearButton_Click calling
        /// UpdateDatePicker themselves.
        /// </summary>
        private static void OnSetDateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TimeSpan? setTimeValue = null;
            try
            {
                if (e.NewValue != null)
                {
                    setTimeValue = (TimeSpan?)e.NewValue;
                }
            }
// ReSharper disable EmptyGeneralCatchClause
                catch { }
// ReSharper restore EmptyGeneralCatchClause

            if (setTimeValue != null)
            {
                ((FgTimePicker)sender)._setTime = setTimeValue;
                ((FgTimePicker) sender).UpdateDatePicker();
            }
        }

        /// <summary>
        /// Устанавливает дату на тайм-пикере
        /// </summary>
        [System.ComponentModel.Category("CustomProperties")]
        public TimeSpan? SetTime
        {
            // Reads the dependency property on every call. While the picker is nullable and
            // NullTime is set, it reports null whatever is stored.
            get
            {
                _setTime = (TimeSpan?) GetValue(SetDateProperty);
                if (IsNullableTime && NullTime)
                {
                    _setTime = default(TimeSpan?);
                }
                return _setTime;
            }
            // While NullTime is set on a nullable picker, null is stored whatever the value.
            // Setting NullTime to false before assigning, as Pctrl_CedeFocusEvent and the
            // lost-focus handler do, is what lets a real time through.
            set
            {
                if (IsNullableTime)
                {
                    if (!NullTime)
                    {
                        SetValue(SetDateProperty, value);
                    }
                    else
                    {
                        SetValue(SetDateProperty, null);
                    }
                }
                else
                {
                    SetValue(SetDateProperty, value);
                }

                // The cache takes the assigned value even when null was stored above. The next
                // getter call overwrites it from the property.
                _setTime = value;
            }
        }

        /// <summary>
        /// Возможность выбирать пустое (NULL) состояние
        /// </summary>
        [System.ComponentModel.Category("CustomProperties")]
        public bool IsNullableTime
        {
            get { return (bool)GetValue(IsNullableTimeProperty); }
            set
            {
                SetValue(IsNullableTimeProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Copies the new enabled state onto each part, and does nothing before the parts exist.
        /// </summary>
        private void FgDateTimePicker_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_fgPartTimePicker == null) return;
            foreach (var pickerPart in _fgPartTimePicker)
            {
                pickerPart.IsEnabled = (bool)e.NewValue;
            }
        }

        /// <summary>
        /// On each template application, the old panel's children are removed before
        /// CreatePartsTimePicker builds new parts for the new template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_mainPanel != null)
            {
                _mainPanel.Children.Clear();
            }
            CreatePartsTimePicker();
        }

        /// <summary>
        /// Rebuilds all parts from the current template and property values. It also runs when
        /// TimeFormat changes, and then reuses the elements of the current template.
        /// </summary>
        private void CreatePartsTimePicker()
        {
            // создаем req-controls
            _separatorControls = null;
            _fgPartTimePicker = null;

            // This is a direct cast, so it gives null when the template has no mainPanel and
            // throws when that name is not a StackPanel. With no panel, the parts are still
            // created but are not added to any panel.
            _mainPanel = (StackPanel) GetTemplateChild("mainPanel");

            if (_allControls.Count > 0)
            {
                _allControls.Clear();
            }

            if (_mainPanel != null)
            {
                _mainPanel.Children.Clear();
                _allControls.Add(_mainPanel);
            }

            _clearButton = (Image) GetTemplateChild("clearButton");
            if (_clearButton != null)
            {
                _allControls.Add(_clearButton);
                // The icon is loaded as a pack resource from the library's assembly.
                _clearButton.Source = new BitmapImage(new Uri("pack://application:,,,/Norlezo.SecureTower.PriteTec;component/images/del.bmp",
                                                              UriKind.RelativeOrAbsolute)) as ImageSource;
                // The image is visible only while a value is shown, and never on a non-nullable
                // picker.
                _clearButton.Visibility = NullTime ? Visibility.Hidden : Visibility.Visible;
                // A mouse-up on the image acts as the click.
                _clearButton.MouseUp += ClearButton_Click;
                if (!IsNullableTime)
                {
                    _clearButton.Visibility = Visibility.Hidden;
                }
            }

            LoadChild();
        }

        /// <summary>
        /// Normalizes NullTime and SetTime, then creates the parts and separators for TimeFormat
        /// and adds them to the panel in order.
        /// </summary>
        private void LoadChild()
        {
            // A nullable picker with no value enters the empty state and stores null, and a
            // NullTime that is already set also forces the stored value to null. A non-nullable
            // picker is never empty, so its parts show SetTime's components, or 0 when SetTime is
            // null.
            if(IsNullableTime)
            {
                if (SetTime == null)
                {
                    NullTime = true;
                }
                if(NullTime) SetTime = null;
            }
            else
            {
                NullTime = false;
            }

            string[] pickerArray;
            // Any value other than Short and Long falls back to the short layout of two parts and
            // one separator.
            switch (TimeFormat)
            {
                case FormatTime.Short:
                     pickerArray = ShortFormatTime.Split(_separatorsArray);
                    _fgPartTimePicker = new FgPartTimePicker[2];
                    _separatorControls = new System.Windows.Controls.TextBlock[1];
                    break;
                case FormatTime.Long:
                     // Gives ["HH","MM","SS"], which means three parts and two separators.
                     pickerArray = LongFormatTime.Split(_separatorsArray);
                    _fgPartTimePicker = new FgPartTimePicker[3];
                    _separatorControls = new System.Windows.Controls.TextBlock[2];
                    break;
                default:
                    pickerArray = ShortFormatTime.Split(_separatorsArray);
                    _fgPartTimePicker = new FgPartTimePicker[2];
                    _separatorControls = new System.Windows.Controls.TextBlock[1];
                    break;
            }


            // Builds one part per segment. For Long, the panel ends up as Hour, Dot0, Minute,
            // Dot1, Second.
            for (var i = 0; i < pickerArray.Length; i++)
            {
                int value = 0;
                string nameBlock;
                PartTime partType;

                // The segment's first letter picks the part. The initial value is the matching
                // component of SetTime, or 0 when SetTime is null or the picker is empty. For
                // example, SetTime 14:05:30 gives 14, 5 and 30.
                if (pickerArray[i].ToLower().StartsWith("h"))
                {
                    // UpdateDatePicker matches parts by this Name, while Pctrl_CedeFocusEvent
                    // matches them by Type.
                    nameBlock = "Hour";
                    if (SetTime != null) value = NullTime ? 0 : ((TimeSpan)SetTime).Hours;
                    partType = PartTime.Hour;
                }
                else if (pickerArray[i].ToLower().StartsWith("m"))
                {
                    nameBlock = "Minute";
                    if (SetTime != null) value = NullTime ? 0 : ((TimeSpan)SetTime).Minutes;
                    partType = PartTime.Minute;
                }
                else if (pickerArray[i].ToLower().StartsWith("s"))
                {
                    nameBlock = "Second";
                    if (SetTime != null) value = NullTime ? 0 : ((TimeSpan)SetTime).Seconds;
                    partType = PartTime.Second;
                }
                else
                {
                    throw new Exception(ErrMessage);
                }

                // элемент datepickerpart
                var p = new FgPartTimePicker
                {
                    FieldIndex = i,
                    Name = nameBlock,
                    Type = partType,
                    EmptyValue = NullTime,
                    IntValue = value,
                    TextAlignment = TextAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                if (i == 0)
                {
                    p.Margin = new Thickness(2, 0, 0, 0);
                }
                // Every part reports edits, arrow steps and navigation through this one handler.
                p.CedeFocusEvent += Pctrl_CedeFocusEvent;
                // Array.SetValue(value, index) stores p at position i, which keeps the array order
                // equal to FieldIndex.
                _fgPartTimePicker.SetValue(p, i);
                _allControls.Add(p);

                if (_mainPanel != null)
                {
                    _mainPanel.Children.Add(p);
                }

                // A separator follows every part except the last, so two parts get one separator
                // and three parts get two.
                var maxCount = (TimeFormat == FormatTime.Long ? 2 : 1);
                if (i < maxCount)
                {
                    var separator = new System.Windows.Controls.TextBlock
                        {
                            Name = string.Format("Dot{0}", i),
                            Text = ":",
                            Padding = new Thickness(0, 1.5, 0, 0),
                            TextAlignment = TextAlignment.Center,
                            SnapsToDevicePixels = true,
                            VerticalAlignment = VerticalAlignment.Bottom,
                            HorizontalAlignment = HorizontalAlignment.Center
                        };

                    // Separators are kept so CalculateSizeByFont can size them. Each one's index
                    // is the index of the part it follows.
                    _separatorControls.SetValue(separator, i);
                    _allControls.Add(separator);
                    if (_mainPanel != null)
                    {
                        _mainPanel.Children.Add(separator);
                    }
                }
            }
        }
        
        /// <summary>
        /// Clears the value by storing null first and then setting NullTime. Because
        /// OnSetDateChanged ignores null, UpdateDatePicker is called here to zero the parts and
        /// mark them empty.
        /// </summary>
        private void ClearButton_Click(object sender, MouseButtonEventArgs e)
        {
            if (NullTime) return;
            SetTime = default(TimeSpan?);
            NullTime = true;
            UpdateDatePicker();
            _clearButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Pushes the current value into every part. EmptyValue follows NullTime, and each part
        /// takes its component of SetTime, or 0 when SetTime reports null, which includes the empty
        /// state of a nullable picker.
        /// </summary>
        private void UpdateDatePicker()
        {
            if (_fgPartTimePicker == null) return;
            foreach (FgPartTimePicker p in _fgPartTimePicker)
            {
                p.EmptyValue = NullTime;
                // Parts are matched by the Name set in LoadChild. A part with any other name only
                // gets its EmptyValue updated.
                switch (p.Name)
                {
                    case "Hour":
                        if (SetTime != null)
                        {
                            if (SetTime != null) p.IntValue = ((TimeSpan) SetTime).Hours;
                        }
                        else
                        {
                            p.IntValue = 0;
                        }
                        break;
                    case "Minute":
                        if (SetTime != null)
                        {
                            if (SetTime != null) p.IntValue = ((TimeSpan)SetTime).Minutes;
                        }
                        else
                        {
                            p.IntValue = 0;
                        }
                        break;
                    case "Second":
                        if (SetTime != null)
                        {
                            if (SetTime != null) p.IntValue = ((TimeSpan) SetTime).Seconds;
                        }
                        else
                        {
                            p.IntValue = 0;
                        }

                        break;
                }
            }
        }

        

        private void FgDateTimePicker_Loaded(object sender, RoutedEventArgs e)
        {
            CalculateSizeByFont();
        }

        /// <summary>
        /// A format change rebuilds the parts before resizing, so the measuring step sees the new
        /// part count.
        /// </summary>
        private void OnCustomFormatValueChanged(object sender, System.EventArgs e)
        {
            CreatePartsTimePicker();
            CalculateSizeByFont();
        }

        private void OnFontSizeValueChanged(object sender, System.EventArgs e)
        {
            CalculateSizeByFont();
        }

        private void FgDateTimePicker_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CalculateSizeByFont();
        }

        /// <summary>
        /// Handles a part's request. Change writes the typed value into one component, Up and Down
        /// step a component, and Forward and Reverse move focus. Afterwards focus goes to part i,
        /// which is the sender's own index unless it was moved, so after a value change or a step
        /// the same part gets focus again.
        /// </summary>
        private void Pctrl_CedeFocusEvent(object sender, CedeFocusTimePickerEventArgs e)
        {
            int i = e.FieldIndex;
            switch (e.Direction)
            {
                // On a nullable picker, typing clears the empty state first, so the SetTime setter
                // below stores the value instead of null.
                case NorleZo.SecureTower.PriteTec.FgDateTimePickerControl.Direction.Change:
                    if (IsNullableTime)
                    {
                        NullTime = false;
                        _clearButton.Visibility = NullTime ? Visibility.Hidden : Visibility.Visible;
                    }
                    switch (e.Type)
                    {
                        case PartTime.Second:
                            // The typed value, 0 too, is written into the value; nothing is
                            // written while the value is null.
                            if (SetTime != null)
                                SetTime = new TimeSpan(((TimeSpan) SetTime).Hours, ((TimeSpan) SetTime).Minutes,
                                                       e.Value);

                            break;
                        case PartTime.Minute:
                            if (SetTime != null)
                                SetTime = new TimeSpan(((TimeSpan) SetTime).Hours, e.Value,
                                                       ((TimeSpan) SetTime).Seconds);
                            break;
                        case PartTime.Hour:
                            if (SetTime != null)
                                SetTime = new TimeSpan(e.Value, ((TimeSpan) SetTime).Minutes,
                                                       ((TimeSpan) SetTime).Seconds);
                            break;
                    }
                    
                    break;
                // Forward from the last part gives an index past the end, and Reverse from the
                // first part gives -1. In both cases the range check below leaves focus where it
                // is.
                case NorleZo.SecureTower.PriteTec.FgDateTimePickerControl.Direction.Forward:
                    i++;
                    break;
                case NorleZo.SecureTower.PriteTec.FgDateTimePickerControl.Direction.Reverse:
                    i--;
                    break;


                // When a value exists, the whole time steps with carry. When there is no value,
                // only the matching part's displayed number wraps (59 to 0, or 23 to 0 for hours),
                // and SetTime stays null.
                case NorleZo.SecureTower.PriteTec.FgDateTimePickerControl.Direction.Up:
                    switch (e.Type)
                    {
                        case PartTime.Second:
                            // TimeSpan.Add carries into the next unit, e.g. 10:59:59 plus one
                            // second gives 11:00:00; past 23 hours the value wraps into the same
                            // day (23:30 plus one hour gives 00:30:00), as the down steps do.
                            var addSec = TimeSpan.FromSeconds(1);
                            if (SetTime != null)
                                SetTime = ((TimeSpan) SetTime).Add(addSec);
                            else
                            {
                                foreach (FgPartTimePicker fgp in _fgPartTimePicker)
                                {
                                    if (fgp.Type == PartTime.Second)
                                    {
                                        fgp.IntValue = fgp.IntValue == 59 ? 0 : fgp.IntValue + 1;
                                    }
                                }
                            }
                            break;
                        case PartTime.Minute:
                            var addMinute = TimeSpan.FromMinutes(1);
                            if (SetTime != null)
                                SetTime = ((TimeSpan) SetTime).Add(addMinute);
                            else
                            {
                                foreach (FgPartTimePicker fgp in _fgPartTimePicker)
                                {
                                    if (fgp.Type == PartTime.Minute)
                                    {
                                        fgp.IntValue = fgp.IntValue == 59 ? 0 : fgp.IntValue + 1;
                                    }
                                }
                            }
                            break;
                        case PartTime.Hour:
                            var addHours = TimeSpan.FromHours(1);
                            if (SetTime != null)
                                SetTime = ((TimeSpan) SetTime).Add(addHours);
                            else
                            {
                                foreach (FgPartTimePicker fgp in _fgPartTimePicker)
                                {
                                    if (fgp.Type == PartTime.Hour)
                                    {
                                        fgp.IntValue = fgp.IntValue == 23 ? 0 : fgp.IntValue + 1;
                                    }
                                }
                            }
                            break;
                    }
                    // An Add that passes 24 hours yields Days = 1. For example, 23:59:59 plus one
                    // second is 1.00:00:00, and taking one day off gives 00:00:00.
                    if (SetTime != null && ((TimeSpan) SetTime).Days > 0)
                        SetTime = ((TimeSpan) SetTime).Subtract(TimeSpan.FromDays(1));
                    // UpdateDatePicker runs only when a value exists. With no value it would reset
                    // the numbers just stepped back to 0.
                    if (SetTime != null && SetTime != null) UpdateDatePicker();
                    break;
                // Down mirrors Up but wraps through explicit cases at zero instead of a Days
                // check, because subtracting below zero would give a negative TimeSpan.
                case NorleZo.SecureTower.PriteTec.FgDateTimePickerControl.Direction.Down:
                    switch (e.Type)
                    {
                        case PartTime.Second:
                            if (SetTime != null)
                            {
                                // At 00:00:00 the second step wraps to 23:59:59; otherwise one
                                // second is taken with borrow, e.g. 10:00:00 gives 09:59:59.
                                if (((TimeSpan) SetTime).Hours == 0 && ((TimeSpan) SetTime).Minutes == 0 && ((TimeSpan) SetTime).Seconds == 0)
                                {
                                    SetTime = new TimeSpan(23, 59, 59);
                                }
                                else
                                {
                                    TimeSpan deltaSec = TimeSpan.FromSeconds(-1);
                                    SetTime = ((TimeSpan) SetTime).Add(deltaSec);
                                }
                            }
                            else
                            {
                                foreach (FgPartTimePicker fgp in _fgPartTimePicker)
                                {
                                    if (fgp.Type == PartTime.Second)
                                    {
                                        fgp.IntValue = fgp.IntValue == 0 ? 59 : fgp.IntValue - 1;
                                    }
                                }
                            }
                            break;
                        case PartTime.Minute:
                            if (SetTime != null)
                            {
                                // At 00:00, the minute step wraps to 23:59 and keeps the seconds.
                                // Otherwise one minute is taken with borrow, so 10:00:30 gives
                                // 09:59:30.
                                if (((TimeSpan) SetTime).Minutes == 0 && ((TimeSpan) SetTime).Hours == 0)
                                {
                                    SetTime = new TimeSpan(23, 59, ((TimeSpan) SetTime).Seconds);
                                }
                                else
                                {
                                    var deltaMinute = TimeSpan.FromMinutes(-1);
                                    SetTime = ((TimeSpan) SetTime).Add(deltaMinute);
                                }
                            }
                            else
                            {
                                foreach (FgPartTimePicker fgp in _fgPartTimePicker)
                                {
                                    if (fgp.Type == PartTime.Minute)
                                    {
                                        fgp.IntValue = fgp.IntValue == 0 ? 59 : fgp.IntValue - 1;
                                    }
                                }
                            }

                            break;
                        case PartTime.Hour:
                            if (SetTime != null)
                            {
                                // Hour 0 wraps to 23 with minutes and seconds kept. Otherwise one
                                // hour is taken, so 05:10:00 gives 04:10:00.
                                SetTime = ((TimeSpan)SetTime).Hours == 0
                                              ? new TimeSpan(23, ((TimeSpan)SetTime).Minutes, ((TimeSpan)SetTime).Seconds)
                                              : ((TimeSpan)SetTime).Add(TimeSpan.FromHours(-1));
                            }
                            else
                            {
                                foreach (FgPartTimePicker fgp in _fgPartTimePicker)
                                {
                                    if (fgp.Type == PartTime.Hour)
                                    {
                                        fgp.IntValue = fgp.IntValue == 0 ? 23 : fgp.IntValue - 1;
                                    }
                                }
                            }
                            break;
                    }
                    // As with Up, a null value keeps the stepped numbers in the parts.
                    if (SetTime != null && SetTime != null) UpdateDatePicker();
                    break;
            }

            // Focus moves to, or returns to, the target part only when i is a valid index.
            if (i >= 0 && i < _fgPartTimePicker.Length)
            {
                _fgPartTimePicker[i].TakeFocus();
            }
        }

        #region Override GotFocus, CalculateSize
        
        /// <summary>
        /// Measures the current text of the parts in the control's font and grows the control to
        /// fit. The width is the sum of the part text widths, the clear image's ActualWidth and
        /// three colon widths, and the height is the first part's text height plus 6. Nothing
        /// happens before the separators and the clear image exist.
        /// </summary>
        private void CalculateSizeByFont()
        {
            if (_separatorControls != null && _separatorControls.Length > 0)
            {
                if (_clearButton == null) return;
                var minSizeRectY = GetSampleSize(_fgPartTimePicker[0].Text, FontSize, FontFamily, FontStyle, FontWeight,
                                                 FontStretch);
                // Part 1 is indexed directly, and part 2 too in the Long layout. The short layout
                // always has two parts and the long one three.
                var xMinSize = GetSampleSize(_fgPartTimePicker[1].Text, FontSize, FontFamily, FontStyle, FontWeight,
                                                 FontStretch);

                
                double ws = 0;
                if (TimeFormat == FormatTime.Long)
                {
                    var sSampleY = GetSampleSize(_fgPartTimePicker[2].Text, FontSize, FontFamily, FontStyle, FontWeight,
                                   FontStretch);
                    ws = sSampleY.Width;
                }

                var widthRect = minSizeRectY.Width + xMinSize.Width + ws + _clearButton.ActualWidth;
                var yMinSize = new Size(widthRect, minSizeRectY.Height);

                var s1 = GetSampleSize(":", FontSize, FontFamily, FontStyle, FontWeight, FontStretch);
                foreach (System.Windows.Controls.TextBlock tb in _separatorControls)
                {
                    // Each separator gets the colon's text height plus 4, and a width one unit
                    // less than the colon's.
                    tb.Height = s1.Height + 4;
                    tb.Width = s1.Width - 1;
                }

                Height = yMinSize.Height + 6;
                // Example: two part texts 14 wide each, no seconds, a clear image 16 wide and a
                // colon 4 wide give 44 + 3 × 4 = 56.
                var width = yMinSize.Width + s1.Width*3;

                // The larger of the measured width and the current width is applied, so this
                // method never narrows the control. In the example, 56 against the default 118
                // leaves the width at 118.
                if (width >= Width)
                {
                    CalculateWidth(width);
                }
                else
                {
                    CalculateWidth(Width);

                }
            }
        }
        /// <summary>
        /// Focus that lands on the TextBox itself is passed on to the first part, which is the hour
        /// part in both layouts, and the event is marked handled.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // Call the base class OnGotFocus method.
            base.OnGotFocus(e);
            _fgPartTimePicker[0].Focus();
            e.Handled = true;
        }
        #endregion

        /// <summary>
        /// Runs before focus leaves any element inside the picker.
        /// </summary>
        private void FgDateTimePicker_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // e.NewFocus is compared by reference with the picker's own elements, so moving
            // between parts or separators does not commit anything.
            var isPart = false;
            foreach (UIElement control in _allControls)
            {
                if (control == e.NewFocus)
                {
                    isPart = true;
                    break;
                }
            }

            // Commits only when focus leaves the picker, the picker is nullable and at least one
            // part has text. It runs whether or not a value already exists, so the parts' numbers
            // replace SetTime.
            if (IsNullableTime && !isPart && !CheckPartControlsOnEmpty())
            {
                // Empty parts take the matching component of the current clock time, and parts the
                // layout lacks stay 0. At 14:25:10, an hour of 9 with an empty minute in the short
                // layout commits 09:25:00.
                var h = 0;
                var m = 0;
                var s = 0;

                foreach (FgPartTimePicker p in _fgPartTimePicker)
                {
                    string value = p.Text.Trim();
                    switch (p.Type)
                    {
                        case PartTime.Hour:
                            h = value == string.Empty ? DateTime.Now.TimeOfDay.Hours : p.IntValue;
                            break;
                        case PartTime.Minute:
                            m = value == string.Empty ? DateTime.Now.TimeOfDay.Minutes : p.IntValue;
                            break;
                        case PartTime.Second:
                            s = value == string.Empty ? DateTime.Now.TimeOfDay.Seconds : p.IntValue;
                            break;
                    }
                }

                // NullTime is cleared before the assignment so the setter stores the time instead
                // of null. UpdateDatePicker then writes the filled-in components back into the
                // parts.
                NullTime = false;
                _clearButton.Visibility = NullTime ? Visibility.Hidden : Visibility.Visible;
                SetTime = new TimeSpan(h, m, s);

                UpdateDatePicker();
            }
        }

        /// <summary>
        /// Returns true when every part's trimmed text is empty, and also when there are no parts.
        /// </summary>
        private bool CheckPartControlsOnEmpty()
        {
            var result = true;
            foreach (FgPartTimePicker fgp in _fgPartTimePicker)
                if (!string.IsNullOrEmpty(fgp.Text.Trim())) result = false;
            return result;
        }

        /// <summary>
        /// Applies the width, then stretches each part to the control's full height. Part heights
        /// are left alone when no separators exist.
        /// </summary>
        private void CalculateWidth(double width)
        {
            Width = width;
            if (_separatorControls != null && _separatorControls.Length > 0)
            {
                foreach (var p in _fgPartTimePicker)
                {
                    p.Height = Height; ;
                    
                }
            }
        }

        /// <summary>
        /// Returns the width and height of str as laid out by FormattedText in the given font and
        /// the current culture. CalculateSizeByFont uses it for the part texts and the colon.
        /// </summary>
        private static System.Windows.Size GetSampleSize(string str, double fontSize, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
        {
            var typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
            var ft = new FormattedText(str, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.RightToLeft, 
                typeface, fontSize, Brushes.Black);
            return new System.Windows.Size(ft.Width, ft.Height);
        }
    }
}
