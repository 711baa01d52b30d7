/*
 * Shows a date as three separately edited parts (day, month and year), laid out from a culture or
 * custom pattern inside a text box whose template supplies a panel, a calendar button and a clear
 * image. SetDate holds the value, and its change callback pushes the value into the parts through
 * UpdateDatePicker. Typing, arrow steps and focus moves in the parts come back through
 * Pctrl_CedeFocusEvent and are written into SetDate. The parts exist only after OnApplyTemplate
 * has run, and any change to the format properties rebuilds them. Font and size changes recompute
 * the box's width and height from measured text, while the popup calendar and the clear image also
 * change the date through SetDate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;

namespace NorleZo.SecureTower.PriteTec.FgDateTimePickerControl
{
    /// <summary>
    /// The box's own text is not used for the date; the visible value is made of the part controls
    /// and separators that LoadChild places into the template's panel.
    /// </summary>
    public class FgDateTimePicker : TextBox
    {
        /// <summary>
        /// Thrown by LoadChild when a custom pattern does not split into three pieces, or when a
        /// piece does not start with d, m or y.
        /// </summary>
        private const string ErrMessage = "Incorrect date format";
        private const double DefaultWidth = 118d;
        private const double DefaultHeight = 23d;
        /// <summary>
        /// Used only to check that CustomFormat splits into exactly three pieces; the split that
        /// builds the parts also breaks on spaces.
        /// </summary>
        public static char[] SeparatorsArray = new[] { '.', '/', '-' };
        private StackPanel _mainPanel;
        private Button _toggleButton;
        private Image _clearButton;
        /// <summary>
        /// Holds the three parts in pattern order, so each index equals that part's FieldIndex. It
        /// stays null until the template has been applied.
        /// </summary>
        private FgPartDateTimePicker[] _fgPartDateTimePicker;
        /// <summary>
        /// Holds the two separator text blocks shown between the first and second parts and between
        /// the second and third.
        /// </summary>
        private TextBlock[] _dotControls;
        /// <summary>
        /// Starts with the box itself and gains the template parts and every created part and
        /// separator. The focus-loss handler uses it to tell a move inside the picker from leaving
        /// it.
        /// </summary>
        private readonly List<UIElement> _allControls = new List<UIElement>();
        /// <summary>
        /// Set by Unloaded so that Loaded knows it must subscribe the descriptor handlers again;
        /// the constructor's subscriptions count as the first ones.
        /// </summary>
        private bool _valueChangedHandlersRemoved;

        public FgDateTimePicker()
        {
            Width = DefaultWidth;
            Height = DefaultHeight;
            SnapsToDevicePixels = true;
            VerticalAlignment = VerticalAlignment.Center;
            // Changes to FontSize, ImgSource, CustomFormat, DateFormat and Separator are watched
            // through property descriptors. The last three all lead to a full rebuild of the
            // parts.
            var fontSize = TypeDescriptor.GetProperties(typeof(FgDateTimePicker))["FontSize"];
            fontSize.AddValueChanged(this, OnFontSizeValueChanged);
            var isSourceDescriptor = TypeDescriptor.GetProperties(typeof(FgDateTimePicker))["ImgSource"];
            isSourceDescriptor.AddValueChanged(this, OnImgSourceValueChanged);
            var customFormatDescriptor = TypeDescriptor.GetProperties(typeof(FgDateTimePicker))["CustomFormat"];
            customFormatDescriptor.AddValueChanged(this, OnCustomFormatValueChanged);
            var dateFormatDescriptor = TypeDescriptor.GetProperties(typeof(FgDateTimePicker))["DateFormat"];
            dateFormatDescriptor.AddValueChanged(this, OnCustomFormatValueChanged);
            var separatorDescriptor = TypeDescriptor.GetProperties(typeof(FgDateTimePicker))["Separator"];
            separatorDescriptor.AddValueChanged(this, OnCustomFormatValueChanged);
            SizeChanged += FgDateTimePicker_SizeChanged;
            Loaded += FgDateTimePicker_Loaded;
            Unloaded += FgDateTimePicker_Unloaded;
            IsEnabledChanged += FgDateTimePicker_IsEnabledChanged;
            // The preview event runs before focus actually leaves, which gives the handler a
            // chance to complete a partly typed date.
            PreviewLostKeyboardFocus += FgDateTimePicker_PreviewLostKeyboardFocus;
            _allControls.Add(this);
        }

        #region Dependency Property

        [Category("CustomProperties")]
        public bool IsNullableDate
        {
            get { return (bool)GetValue(IsNullableDateProperty); }
            set { SetValue(IsNullableDateProperty, value); }
        }
        /// <summary>
        /// Defaults to true. When true, the clear image may show, and leaving the box with some
        /// parts filled completes the date from today.
        /// </summary>
        public static readonly DependencyProperty IsNullableDateProperty = DependencyProperty.Register("IsNullableDate", typeof(bool), typeof(FgDateTimePicker), new PropertyMetadata(true));

        [Category("CustomProperties")]
        public DateTime? SetDate
        {
            get { return (DateTime?)GetValue(SetDateProperty); }
            set { SetValue(SetDateProperty, value); }
        }
        /// <summary>
        /// The default DateTime.Now is read once, when the property is registered. Every picker
        /// that is never given a date therefore starts at that same moment, not at its own creation
        /// time.
        /// </summary>
        public static readonly DependencyProperty SetDateProperty = DependencyProperty.Register("SetDate", typeof(DateTime?), typeof(FgDateTimePicker), new PropertyMetadata(DateTime.Now, OnSetDateChanged));

        private static void OnSetDateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DateTime? dateTime = null;
            // Unboxes the new value; null stays null and means no date.
            if (e.NewValue != null) dateTime = (DateTime)e.NewValue;

            if (dateTime != null)
                ((FgDateTimePicker)sender).SetDate = dateTime;

            ((FgDateTimePicker)sender).UpdateDatePicker();
            // The clear image is null until the template is applied. It is hidden when there is no
            // date or when a null date is not allowed.
            if (((FgDateTimePicker)sender)._clearButton != null)
            {
                ((FgDateTimePicker)sender)._clearButton.Visibility = e.NewValue == null || !((FgDateTimePicker)sender).IsNullableDate ? Visibility.Hidden : Visibility.Visible;
            }
        }

        [Category("CustomProperties")]
        public ImageSource ImgSource
        {
            get { return (ImageSource)GetValue(SetImgSourceProperty); }
            set { SetValue(SetImgSourceProperty, value); }
        }
        /// <summary>
        /// Registered under the name "ImgSource", the name the constructor and Loaded look up, even
        /// though the field is named SetImgSourceProperty.
        /// </summary>
        public static readonly DependencyProperty SetImgSourceProperty = DependencyProperty.Register("ImgSource", typeof(ImageSource), typeof(FgDateTimePicker));

        [Category("CustomProperties")]
        public FormatDate DateFormat
        {
            get { return (FormatDate)GetValue(DateFormatProperty); }
            set { SetValue(DateFormatProperty, value); }
        }
        /// <summary>
        /// With no metadata, the default is the enum's zero value. LoadChild treats any value that
        /// is not Long, Short or Custom through its default branch.
        /// </summary>
        public static readonly DependencyProperty DateFormatProperty = DependencyProperty.Register("DateFormat", typeof(FormatDate), typeof(FgDateTimePicker));

        private string _separator = string.Empty;
        [Category("CustomProperties")]
        public string Separator
        {
            // Reading the property while it is empty stores the culture's separator in the field.
            // A later culture change therefore does not alter it, while setting null or empty
            // brings the fallback back on the next read.
            get { return _separator = string.IsNullOrEmpty(_separator) ? DateTimeFormatInfo.CurrentInfo.DateSeparator : _separator; }
            set { _separator = value; }
        }

        /// <summary>
        /// Read only when DateFormat is Custom. It must split into three pieces on '.', '/' or '-',
        /// otherwise LoadChild throws.
        /// </summary>
        [Category("CustomProperties")]
        public string CustomFormat { get; set; }

        #endregion

        #region Events

        private void FgDateTimePicker_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The parts exist once the template is applied.
            if (_fgPartDateTimePicker == null) return;
            foreach (var fgPart in _fgPartDateTimePicker)
            {
                // Each part follows the box's enabled state, so a disabled picker accepts no
                // typing in any field.
                fgPart.IsEnabled = (bool)e.NewValue;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Empties the previous panel first, so parts built for an earlier template do not stay
            // inside it once a new template is in use.
            if (_mainPanel != null)
            {
                _mainPanel.Children.Clear();
            }
            CreatePartsDatePicker();
        }

        private void CreatePartsDatePicker()
        {
            _dotControls = null;
            _fgPartDateTimePicker = null;
            // The template parts are looked up by name. A missing one gives null and is skipped,
            // and LoadChild still builds the parts when there is no panel to add them to.
            _mainPanel = (StackPanel)GetTemplateChild("mainPanel");
            if (_mainPanel != null)
            {
                _mainPanel.Children.Clear();
                _allControls.Add(_mainPanel);
            }
            _toggleButton = (Button)GetTemplateChild("toogleButton");
            _clearButton = (Image)GetTemplateChild("clearButton");
            if (_clearButton != null)
            {
                _allControls.Add(_clearButton);
                // The clear image is reloaded from the assembly's resources on every rebuild.
                _clearButton.Source = new BitmapImage(new Uri("pack://application:,,,/NorleZo.SecureTower.PriteTec;component/images/del.bmp", UriKind.RelativeOrAbsolute));
                _clearButton.Visibility = SetDate == null ? Visibility.Hidden : Visibility.Visible;
                // Removing before adding leaves exactly one handler when a rebuild finds the same
                // image again.
                _clearButton.MouseUp -= ClearButton_Click;
                _clearButton.MouseUp += ClearButton_Click;
                // The rule on nullable dates wins over the date check above: without it, the image
                // never shows.
                if (!IsNullableDate)
                {
                    _clearButton.Visibility = Visibility.Hidden;
                }
            }
            if (_toggleButton != null)
            {
                // A rebuild finds the same button, so its handler is taken off before it is added.
                _toggleButton.Click -= ToggleButton_Click;
                _toggleButton.Click += ToggleButton_Click;
                _allControls.Add(_toggleButton);
            }
            // Without an ImgSource, the button keeps whatever content the template gave it.
            if (ImgSource != null)
            {
                var image = new Image { Source = ImgSource };
                if (_toggleButton != null)
                {
                    _toggleButton.Content = image;
                }
            }
            LoadChild();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Chooses a pattern, splits it into pieces, then creates one part for each of the first
        /// three pieces with a separator between them. For example, "dd.MM.yyyy" gives Day, Month
        /// and Year parts, and "M/d/yyyy" gives Month, Day and Year in that order.
        /// </summary>
        private void LoadChild()
        {
            string tempStr;
            // Long and Short both use the culture's short pattern; Long differs only in showing
            // the month as a word.
            switch (DateFormat)
            {
                case FormatDate.Long:
                case FormatDate.Short:
                    tempStr = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
                    break;
                case FormatDate.Custom:
                    if (string.IsNullOrEmpty(CustomFormat))
                    {
                        tempStr = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
                        break;
                    }
                    // For example, "dd/MM/yyyy" gives three pieces and passes, "dd.MM" gives two
                    // and throws, and "dd MM yyyy" gives one and throws.
                    string[] tempArr = CustomFormat.Split(SeparatorsArray);
                    if (tempArr.Length != 3)
                    {
                        throw new Exception(ErrMessage);
                    }
                    tempStr = CustomFormat;
                    break;
                default:
                    tempStr = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
                    break;
            }
            _dotControls = new TextBlock[2];
            _fgPartDateTimePicker = new FgPartDateTimePicker[3];
            FgPartDateTimePicker fgCtrl;
            // The shown separator is always Separator, not the one in the pattern, so "yyyy-MM-dd"
            // with Separator "." displays as year.month.day. Spaces part the pieces too, so the
            // culture pattern "yyyy. MM. dd." gives "yyyy", "MM", "dd".
            var tempDate = tempStr.Split(new[] { '.', '/', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Only the first three pieces are used. A pattern that yields fewer than three pieces
            // fails on the index here.
            for (var i = 0; i < 3; i++)
            {
                string name;
                bool isShort = false, isMonthAsWord = false;
                int intValue;
                PartType type;
                // The letter test ignores case, so "d" or "dd" is a day, "M" or "MMM" is a month,
                // and "yy" or "yyyy" is a year. Short means one letter for day or month and fewer
                // than four letters for year, so "d/M/yy" makes all three parts short.
                if (tempDate[i].ToLower().StartsWith("d"))
                {
                    name = "Day";
                    // With no date, the part starts at 0, which CheckPartControlsOnEmpty and
                    // VerifyPartControls read as an empty part.
                    intValue = SetDate == null ? 0 : (SetDate != null ? SetDate.Value.Day : 0);
                    type = PartType.Day;
                    if (tempDate[i].Length == 1)
                    {
                        isShort = true;
                    }
                }
                else if (tempDate[i].ToLower().StartsWith("m"))
                {
                    name = "Month";
                    intValue = SetDate == null ? 0 : (SetDate != null ? SetDate.Value.Month : 0);
                    type = PartType.Month;
                    if (DateFormat == FormatDate.Long)
                    {
                        isMonthAsWord = true;
                    }
                    if (tempDate[i].Length == 1)
                    {
                        isShort = true;
                    }
                }
                else if (tempDate[i].ToLower().StartsWith("y"))
                {
                    name = "Year";
                    intValue = SetDate == null ? 0 : (SetDate != null ? SetDate.Value.Year : 0);
                    type = PartType.Year;
                    if (tempDate[i].Length < 4)
                    {
                        isShort = true;
                    }
                }
                else
                {
                    throw new Exception(ErrMessage);
                }
                // With no date, the limit stays at 31, so any day can be typed until a real month
                // is known.
                var daysInMonth = 31;
                if (SetDate != null)
                {
                    daysInMonth = SetDate != null
                                      ? DateTime.DaysInMonth(SetDate.Value.Year, SetDate.Value.Month)
                                      : 31;
                }
                fgCtrl = new FgPartDateTimePicker
                {
                    FieldIndex = i,
                    Name = name,
                    Type = type,
                    EmptyValue = SetDate == null,
                    MonthWord = isMonthAsWord,
                    Short = isShort,
                    IntValue = intValue,
                    DaysInMonth = daysInMonth,
                    TextAlignment = TextAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                // Only the first part gets a 2-unit left margin, which sets it off from the box
                // edge.
                if (i == 0)
                {
                    fgCtrl.Margin = new Thickness(2, 0, 0, 0);
                }
                // Every part reports edits, arrow steps and focus moves to Pctrl_CedeFocusEvent.
                fgCtrl.CedeFocusEvent += Pctrl_CedeFocusEvent;
                // Array.SetValue(value, index) stores the part at index i. Pctrl_CedeFocusEvent
                // relies on this index when it focuses a neighbour.
                _fgPartDateTimePicker.SetValue(fgCtrl, i);
                _allControls.Add(fgCtrl);
                if (_mainPanel != null)
                {
                    _mainPanel.Children.Add(fgCtrl);
                }
                // Separators follow only the first and second parts, so the panel holds part,
                // separator, part, separator, part.
                if (i < 2)
                {
                    var dotControl = new TextBlock
                                         {
                                             Name = string.Format("Dot{0}", i),
                                             Text = Separator,
                                             Padding = new Thickness(0, 1.5, 0, 0),
                                             TextAlignment = TextAlignment.Center,
                                             SnapsToDevicePixels = true,
                                             VerticalAlignment = VerticalAlignment.Bottom,
                                             HorizontalAlignment = HorizontalAlignment.Center
                                         };
                    _dotControls.SetValue(dotControl, i);
                    _allControls.Add(dotControl);
                    if (_mainPanel != null)
                    {
                        _mainPanel.Children.Add(dotControl);
                    }
                }
            }
        }
        private void ClearButton_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Assigning null already runs UpdateDatePicker through the change callback. The loop
            // below also puts DaysInMonth back to 31, which UpdateDatePicker leaves alone when
            // there is no date.
            SetDate = null;
            foreach (var f in _fgPartDateTimePicker)
            {
                f.EmptyValue = SetDate == null;
                f.DaysInMonth = 31;
                f.IntValue = 0;
            }
            UpdateDatePicker();
            _clearButton.Visibility = Visibility.Hidden;
            // Focus goes to the calendar button, which is one of _allControls. The focus-loss
            // handler therefore returns early instead of refilling the emptied parts with today's
            // values.
            _toggleButton.Focus();
        }
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The calendar opens on the current date, or on today when there is none.
                var monthCalendar = new FgMonthCalendar(SetDate == null ? DateTime.Now : SetDate.Value);
                monthCalendar.ChangeDateEvent += MonthCalendar_ChangeDateEvent;
                var popupWrapper = new PopupWrapper { PlacementTarget = this, Child = monthCalendar, IsOpen = true };
                // The calendar's event is detached when the popup closes, so a closed calendar no
                // longer sets this box's date and each opening holds just one subscription.
                popupWrapper.Closed += delegate
                {
                    monthCalendar.ChangeDateEvent -= MonthCalendar_ChangeDateEvent;
                };
            }
            catch (Exception ex)
            {
                // A failure while building or opening the popup is only written to the trace; the
                // click is still marked handled.
                Trace.WriteLine(ex.Message);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Copies SetDate into the parts by their Name, and recomputes every part's DaysInMonth
        /// from the date's year and month. For 2023-04-15, the parts become 15, 4 and 2023, each
        /// with 30 days. With no date, each part is marked empty and set to 0.
        /// </summary>
        private void UpdateDatePicker()
        {
            // The parts exist once the template is applied.
            if (_fgPartDateTimePicker == null) return;
            foreach (var f in _fgPartDateTimePicker)
            {
                f.EmptyValue = SetDate == null;
                switch (f.Name)
                {
                    case "Day":
                        if (SetDate != null)
                        {
                            if (SetDate != null)
                            {
                                f.IntValue = SetDate.Value.Day;
                                f.DaysInMonth = DateTime.DaysInMonth(SetDate.Value.Year, SetDate.Value.Month);
                                // Nothing follows the switch in the loop body, so continue here
                                // acts the same as break.
                                continue;
                            }
                        }
                        f.IntValue = 0;
                        break;
                    case "Month":
                        if (SetDate == null || SetDate == null)
                        {
                            f.IntValue = 0;
                            break;
                        }
                        f.IntValue = SetDate.Value.Month;
                        f.DaysInMonth = DateTime.DaysInMonth(SetDate.Value.Year, SetDate.Value.Month);
                        break;
                    case "Year":
                        if (SetDate == null || SetDate == null)
                        {
                            f.IntValue = 0;
                            break;
                        }
                        f.IntValue = SetDate.Value.Year;
                        f.DaysInMonth = DateTime.DaysInMonth(SetDate.Value.Year, SetDate.Value.Month);
                        break;
                }
            }
        }
        private void MonthCalendar_ChangeDateEvent(object sender, ChangeDateEventArgs e)
        {
            // A false ChangeDate means the calendar sends no date to apply, so the box is left as
            // it is.
            if (!e.ChangeDate)
            {
                return;
            }
            _clearButton.Visibility = IsNullableDate ? Visibility.Visible : Visibility.Hidden;
            SetDate = e.SetDate;
            UpdateDatePicker();
        }

        private void FgDateTimePicker_Loaded(object sender, RoutedEventArgs e)
        {
            // A box loaded again after Unloaded takes back the handlers that Unloaded removed.
            if (_valueChangedHandlersRemoved)
            {
                var properties = TypeDescriptor.GetProperties(typeof(FgDateTimePicker));
                properties["FontSize"].AddValueChanged(this, OnFontSizeValueChanged);
                properties["ImgSource"].AddValueChanged(this, OnImgSourceValueChanged);
                properties["CustomFormat"].AddValueChanged(this, OnCustomFormatValueChanged);
                properties["DateFormat"].AddValueChanged(this, OnCustomFormatValueChanged);
                properties["Separator"].AddValueChanged(this, OnCustomFormatValueChanged);
                _valueChangedHandlersRemoved = false;
            }
            // Measuring after load uses the template buttons' actual widths, which are 0 before
            // layout.
            CalculateSizeByFont();
        }
        /// <summary>
        /// The property descriptors hold this box strongly, so their handlers are removed while it
        /// is out of the window; otherwise a removed box is never collected.
        /// </summary>
        private void FgDateTimePicker_Unloaded(object sender, RoutedEventArgs e)
        {
            var properties = TypeDescriptor.GetProperties(typeof(FgDateTimePicker));
            properties["FontSize"].RemoveValueChanged(this, OnFontSizeValueChanged);
            properties["ImgSource"].RemoveValueChanged(this, OnImgSourceValueChanged);
            properties["CustomFormat"].RemoveValueChanged(this, OnCustomFormatValueChanged);
            properties["DateFormat"].RemoveValueChanged(this, OnCustomFormatValueChanged);
            properties["Separator"].RemoveValueChanged(this, OnCustomFormatValueChanged);
            _valueChangedHandlersRemoved = true;
        }
        private void OnFontSizeValueChanged(object sender, EventArgs e)
        {
            CalculateSizeByFont();
        }
        private void OnImgSourceValueChanged(object sender, EventArgs e)
        {
            if (ImgSource == null)
            {
                // With no image, the calendar button shows three dots as its text.
                _toggleButton.Content = "...";
                return;
            }
            var image = new Image { Source = ImgSource };
            if (_toggleButton != null)
            {
                _toggleButton.Content = image;
            }
        }
        private void OnCustomFormatValueChanged(object sender, EventArgs e)
        {
            // A format change can alter the order of the parts, their short or word forms, and the
            // separator text, so the parts are rebuilt in full and the box is measured again.
            CreatePartsDatePicker();
            CalculateSizeByFont();
        }
        private void FgDateTimePicker_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CalculateSizeByFont();
        }

        /// <summary>
        /// Handles every event a part raises, carrying the part's FieldIndex, Type, Value and
        /// Direction. Change writes a typed value into SetDate, Forward and Reverse move focus, and
        /// Up and Down step the value. Afterwards, the part at the resulting index takes focus, and
        /// VerifyPartControls may build a date from three filled parts.
        /// </summary>
        private void Pctrl_CedeFocusEvent(object sender, CedeFocusEventArgs e)
        {
            var fieldIndex = e.FieldIndex;
            switch (e.Direction)
            {
                case Direction.Change:
                    if (IsNullableDate)
                    {
                        _clearButton.Visibility = Visibility.Visible;
                    }
                    switch (e.Type)
                    {
                        case PartType.Day:
                            // A value of 0 means the part was cleared, and the date is left as it
                            // is. With no date, a typed value stays only in the part until
                            // VerifyPartControls sees all three filled.
                            if (e.Value != 0)
                            {
                                if (SetDate != null)
                                {
                                    // The day is clamped to the month. For example, typing 31 on
                                    // 2024-02-10 gives 2024-02-29, while typing 15 gives
                                    // 2024-02-15.
                                    SetDate = e.Value <= DateTime.DaysInMonth(SetDate.Value.Year, SetDate.Value.Month) ? new DateTime(SetDate.Value.Year, SetDate.Value.Month, e.Value) : new DateTime(SetDate.Value.Year, SetDate.Value.Month, DateTime.DaysInMonth(SetDate.Value.Year, SetDate.Value.Month));
                                }
                            }
                            break;
                        case PartType.Month:
                            if (e.Value != 0)
                            {
                                if (SetDate != null)
                                {
                                    // Each part up to and including the Day part gets the new
                                    // month's length, then the day is clamped. A day of 31 in 2023
                                    // with the month changed to 4 becomes 30, giving 2023-04-30.
                                    // An empty Day part stops the loop with the date unchanged.
                                    foreach (var partDateTimePicker in _fgPartDateTimePicker)
                                    {
                                        partDateTimePicker.DaysInMonth = DateTime.DaysInMonth(SetDate.Value.Year, e.Value);
                                        if (partDateTimePicker.Type != PartType.Day) continue;
                                        if (partDateTimePicker.IntValue == 0)
                                        {
                                            break;
                                        }
                                        var tempDay = partDateTimePicker.IntValue > DateTime.DaysInMonth(SetDate.Value.Year, e.Value) ? partDateTimePicker.DaysInMonth : partDateTimePicker.IntValue;
                                        partDateTimePicker.IntValue = tempDay;
                                        SetDate = new DateTime(SetDate.Value.Year, e.Value, tempDay);
                                        break;
                                    }
                                }
                            }
                            break;
                        case PartType.Year:
                            if (e.Value != 0)
                            {
                                if (SetDate != null)
                                {
                                    // This works like the month case but with the new year.
                                    // Changing the year of 2024-02-29 to 2023 clamps the day to
                                    // 28, giving 2023-02-28.
                                    foreach (var partDateTimePicker in _fgPartDateTimePicker)
                                    {
                                        partDateTimePicker.DaysInMonth = DateTime.DaysInMonth(e.Value, SetDate.Value.Month);
                                        if (partDateTimePicker.Type != PartType.Day) continue;
                                        if (partDateTimePicker.IntValue == 0)
                                        {
                                            break;
                                        }
                                        var tempDay = partDateTimePicker.IntValue > DateTime.DaysInMonth(e.Value, SetDate.Value.Month) ? partDateTimePicker.DaysInMonth : partDateTimePicker.IntValue;
                                        partDateTimePicker.IntValue = tempDay;
                                        SetDate = new DateTime(e.Value, SetDate.Value.Month, tempDay);
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                    break;
                case Direction.Forward:
                    // Forward and Reverse only move the index. Past either end, for example
                    // Forward from index 2 to 3, no part takes focus.
                    fieldIndex++;
                    break;
                case Direction.Reverse:
                    fieldIndex--;
                    break;
                case Direction.Up:
                    // With a date, the step uses the Gregorian calendar and carries into the other
                    // parts. Day Up on 2024-01-31 gives 2024-02-01, and month Up on 2024-01-31
                    // gives 2024-02-29 because AddMonths clamps the day.
                    switch (e.Type)
                    {
                        case PartType.Day:
                            if (SetDate != null && SetDate != null)
                            {
                                var tempCulture = CultureInfo.InvariantCulture.Calendar;
                                SetDate = tempCulture.AddDays(SetDate.Value, 1);
                                break;
                            }
                            // Without a date, only the part's own non-empty value changes: 1 to 30
                            // goes up by one, 31 wraps to 1, and any other value becomes 31.
                            foreach (var partDateTimePicker in _fgPartDateTimePicker)
                            {
                                if (partDateTimePicker.Type == PartType.Day && partDateTimePicker.IntValue != 0)
                                {
                                    if (partDateTimePicker.IntValue > 0 && partDateTimePicker.IntValue < 31)
                                    {
                                        partDateTimePicker.IntValue += 1;
                                    }
                                    else
                                    {
                                        partDateTimePicker.IntValue = partDateTimePicker.IntValue == 31 ? 1 : 31;
                                    }
                                }
                            }
                            break;
                        case PartType.Month:
                            if (SetDate != null && SetDate != null)
                            {
                                var tempCulture = CultureInfo.InvariantCulture.Calendar;
                                SetDate = tempCulture.AddMonths(SetDate.Value, 1);
                                break;
                            }
                            foreach (var partDateTimePicker in _fgPartDateTimePicker)
                            {
                                if (partDateTimePicker.Type == PartType.Month && partDateTimePicker.IntValue != 0)
                                {
                                    if (partDateTimePicker.IntValue > 0 && partDateTimePicker.IntValue < 12)
                                    {
                                        partDateTimePicker.IntValue += 1;
                                    }
                                    else
                                    {
                                        partDateTimePicker.IntValue = partDateTimePicker.IntValue == 12 ? 1 : 12;
                                    }
                                }
                            }
                            break;
                        case PartType.Year:
                            if (SetDate != null && SetDate != null)
                            {
                                var calendar = CultureInfo.InvariantCulture.Calendar;
                                // Year Up stops at 9999, the last year DateTime can hold.
                                if (SetDate.Value.Year != DateTime.MaxValue.Year)
                                {
                                    SetDate = calendar.AddYears(SetDate.Value, 1);
                                }
                                break;
                            }
                            foreach (var partDateTimePicker in _fgPartDateTimePicker)
                            {
                                if (partDateTimePicker.Type == PartType.Year && partDateTimePicker.IntValue != 0)
                                {
                                    // Without a date, years 1 to 9998 go up by one, 9999 wraps to
                                    // 1, and other values stay as they are.
                                    if (partDateTimePicker.IntValue >= 1 && partDateTimePicker.IntValue < DateTime.MaxValue.Year)
                                    {
                                        partDateTimePicker.IntValue += 1;
                                    }
                                    else if (partDateTimePicker.IntValue == DateTime.MaxValue.Year)
                                    {
                                        partDateTimePicker.IntValue = DateTime.MinValue.Year;
                                    }
                                }
                            }
                            break;
                    }
                    // A date that did not change, as at year 9999, raises no change callback, so
                    // the parts are refreshed here. In other cases this repeats the callback's
                    // refresh.
                    if (SetDate != null)
                    {
                        UpdateDatePicker();
                    }
                    break;
                // Down mirrors Up. Day goes from 1 to 31, month from 1 to 12 and year from 1 to
                // 9999 when there is no date. With a date, the step subtracts one through the
                // calendar, and the year stops at 1.
                case Direction.Down:
                    switch (e.Type)
                    {
                        case PartType.Day:
                            if (SetDate != null && SetDate != null)
                            {
                                var tempCulture = CultureInfo.InvariantCulture.Calendar;
                                SetDate = tempCulture.AddDays(SetDate.Value, -1);
                                break;
                            }
                            foreach (var partDateTimePicker in _fgPartDateTimePicker)
                            {
                                if (partDateTimePicker.Type == PartType.Day && partDateTimePicker.IntValue != 0)
                                {
                                    if (partDateTimePicker.IntValue > 1 && partDateTimePicker.IntValue <= 31)
                                    {
                                        partDateTimePicker.IntValue -= 1;
                                    }
                                    else if (partDateTimePicker.IntValue == 1)
                                    {
                                        partDateTimePicker.IntValue = 31;
                                    }
                                }
                            }
                            break;
                        case PartType.Month:
                            if (SetDate != null && SetDate != null)
                            {
                                var tempCulture = CultureInfo.InvariantCulture.Calendar;
                                SetDate = tempCulture.AddMonths(SetDate.Value, -1);
                                break;
                            }
                            foreach (var partDateTimePicker in _fgPartDateTimePicker)
                            {
                                if (partDateTimePicker.Type == PartType.Month && partDateTimePicker.IntValue != 0)
                                {
                                    if (partDateTimePicker.IntValue > 1 && partDateTimePicker.IntValue <= 12)
                                    {
                                        partDateTimePicker.IntValue -= 1;
                                    }
                                    else if (partDateTimePicker.IntValue == 1)
                                    {
                                        partDateTimePicker.IntValue = 12;
                                    }
                                }
                            }
                            break;
                        case PartType.Year:
                            if (SetDate != null && SetDate != null)
                            {
                                var calendar = CultureInfo.InvariantCulture.Calendar;
                                if (SetDate.Value.Year != DateTime.MinValue.Year)
                                {
                                    SetDate = calendar.AddYears(SetDate.Value, -1);
                                }
                                break;
                            }
                            foreach (var partDateTimePicker in _fgPartDateTimePicker)
                            {
                                if (partDateTimePicker.Type == PartType.Year && partDateTimePicker.IntValue != 0)
                                {
                                    if (partDateTimePicker.IntValue > 1 && partDateTimePicker.IntValue <= DateTime.MaxValue.Year)
                                    {
                                        partDateTimePicker.IntValue -= 1;
                                    }
                                    else if (partDateTimePicker.IntValue == 1)
                                    {
                                        partDateTimePicker.IntValue = DateTime.MaxValue.Year;
                                    }
                                }
                            }
                            break;
                    }
                    if (SetDate != null)
                    {
                        UpdateDatePicker();
                    }
                    break;
            }
            // After Change, Up or Down the index is the sender's own, so focus stays on the edited
            // part.
            if (fieldIndex >= 0 && fieldIndex < 3)
            {
                _fgPartDateTimePicker[fieldIndex].TakeFocus();
            }
            // This runs last, so filling the third part of an empty date sets SetDate straight
            // away.
            VerifyPartControls();
        }
        /// <summary>
        /// Builds a date only when none is set and all three parts hold positive values, clamping
        /// the day to the month. For example, 31, 4 and 2023 give 2023-04-30. An existing date is
        /// never replaced here.
        /// </summary>
        private void VerifyPartControls()
        {
            var day = 0;
            var month = 0;
            var year = 0;
            foreach (var f in _fgPartDateTimePicker)
            {
                switch (f.Type)
                {
                    case PartType.Day:
                        day = f.IntValue;
                        break;
                    case PartType.Month:
                        month = f.IntValue;
                        break;
                    case PartType.Year:
                        year = f.IntValue;
                        break;
                }
            }
            if (SetDate == null && day > 0 && month > 0 && year > 0)
            {
                SetDate = day > DateTime.DaysInMonth(year, month) ? new DateTime(year, month, DateTime.DaysInMonth(year, month)) : new DateTime(year, month, day);
            }
        }

        private void CalculateSizeByFont()
        {
            // Returns until the template parts and separators exist, since their sizes are needed
            // below.
            if (_dotControls == null || _dotControls.Length <= 0 || _toggleButton == null || _clearButton == null) return;
            // The parts are taken by position, not by type. Their widths are only summed, so the
            // order does not matter, and the height comes from the first part.
            var sizeD = GetSampleSize(_fgPartDateTimePicker[0].Text, FontSize, FontFamily, FontStyle, FontWeight, FontStretch);
            var sizeM = GetSampleSize(_fgPartDateTimePicker[1].Text, FontSize, FontFamily, FontStyle, FontWeight, FontStretch);
            var sizeG = GetSampleSize(_fgPartDateTimePicker[2].Text, FontSize, FontFamily, FontStyle, FontWeight, FontStretch);
            // For example, parts 20, 22 and 36 wide plus buttons 20 and 16 wide give 114.
            var size = new Size(sizeD.Width + sizeM.Width + sizeG.Width + _toggleButton.ActualWidth + (_clearButton != null ? _clearButton.ActualWidth : 0), sizeD.Height);
            var sizeV = GetSampleSize(Separator, FontSize, FontFamily, FontStyle, FontWeight, FontStretch);
            foreach (var dotControl in _dotControls)
            {
                // Each separator is 4 units taller than its text, and a dot separator is made one
                // unit narrower.
                dotControl.Height = sizeV.Height + 4;
                if (Separator == ".")
                {
                    dotControl.Width = sizeV.Width - 1;
                }
                else
                {
                    dotControl.Width = sizeV.Width;
                }
            }
            // The box is 6 units taller than the text; 16-unit text gives a 22-unit box.
            Height = size.Height + 6;
            // Three separator widths are added, although two are shown. With a 4-unit separator,
            // the 114 above becomes 126; that exceeds the default 118, so the box widens. A
            // smaller result keeps the current Width, so the box never narrows here.
            var totalWidth = size.Width + (sizeV.Width * 3);
            if (totalWidth >= Width)
            {
                CalculateWidth(totalWidth);
            }
            else
            {
                CalculateWidth(Width);
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Focus given to the box is passed on to the first part, so typing lands in a field
            // and not in the box's own text.
            _fgPartDateTimePicker[0].Focus();
            e.Handled = true;
        }

        /// <summary>
        /// When focus moves outside the picker and some parts are filled, the empty parts are
        /// filled from today and the result is written to SetDate.
        /// </summary>
        private void FgDateTimePicker_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            bool isControl = false;
            foreach (var control in _allControls)
            {
                // The new focus is compared by reference with each of the picker's own elements.
                if (control != e.NewFocus) continue;
                isControl = true;
                break;
            }
            // Nothing is done when null dates are not allowed, when focus stays inside the picker,
            // or when every part is empty.
            if (!IsNullableDate || isControl || CheckPartControlsOnEmpty()) return;
            int day = 0, month = 0, year = 0;
            foreach (var part in _fgPartDateTimePicker)
            {
                var str = part.Text.Trim();
                switch (part.Type)
                {
                    case PartType.Year:
                        // An empty part takes today's value. If today is 2024-05-17 and the user
                        // typed day 31 and month 4, the year becomes 2024. Day 31 is then clamped
                        // to 30, giving 2024-04-30.
                        year = str == string.Empty ? DateTime.Now.Year : part.IntValue;
                        break;
                    case PartType.Month:
                        month = str == string.Empty ? DateTime.Now.Month : part.IntValue;
                        break;
                    case PartType.Day:
                        day = str == string.Empty ? DateTime.Now.Day : part.IntValue;
                        break;
                }
            }
            // This uses the date from before the assignment below. Assigning SetDate then runs the
            // change callback, which sets the visibility again.
            _clearButton.Visibility = SetDate == null ? Visibility.Hidden : Visibility.Visible;
            if (DateTime.DaysInMonth(year, month) < day)
            {
                day = DateTime.DaysInMonth(year, month);
            }
            SetDate = new DateTime(year, month, day);
            UpdateDatePicker();
        }

        /// <summary>
        /// Returns true when no part holds a positive value; 0 and negative values both count as
        /// empty.
        /// </summary>
        private bool CheckPartControlsOnEmpty()
        {
            var emptyValue = true;
            foreach (var ctrl in _fgPartDateTimePicker)
            {
                if (ctrl.IntValue > 0)
                {
                    emptyValue = false;
                }
            }
            return emptyValue;
        }

        /// <summary>
        /// Sets the box width, then stretches every part to the box Height that CalculateSizeByFont
        /// has just set.
        /// </summary>
        private void CalculateWidth(double width)
        {      
            Width = width;
            if (_dotControls == null || _dotControls.Length <= 0) return;
            foreach (var partDateTimePicker in _fgPartDateTimePicker)
            {
                partDateTimePicker.Height = Height;
            }
        }

        #endregion

        #region Private static methods

        /// <summary>
        /// FormattedText lays out the string with the given typeface and size in the current
        /// culture. Only the resulting width and height are returned.
        /// </summary>
        private static Size GetSampleSize(string str, double fontSize, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
        {
            var typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
            var formattedText = new FormattedText(str, CultureInfo.CurrentCulture, FlowDirection.RightToLeft, typeface, fontSize, Brushes.Black);
            return new Size(formattedText.Width, formattedText.Height);
        }

        #endregion

        static FgDateTimePicker()
        {
            // Makes WPF apply the style keyed by this type instead of the TextBox style. That
            // style's template is where "mainPanel", "toogleButton" and "clearButton" are looked
            // up.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FgDateTimePicker), new FrameworkPropertyMetadata(typeof(FgDateTimePicker)));
        }
    }
}
