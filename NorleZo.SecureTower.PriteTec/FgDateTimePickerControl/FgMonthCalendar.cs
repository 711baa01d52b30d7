/*
 * Builds a month-grid date picker inside its parent popup, keeping the chosen date in AgreedValue
 * and repainting the grid from it. The Loaded handler replaces a DateTime.MinValue date with the
 * current time, creates the month-list and go-to-today menus, then calls LoadMonthCalendar.
 * LoadMonthCalendar rebuilds the header row and one CalendarDay cell per day, then highlights one
 * cell through ChangeActiveDay. Every handler updates AgreedValue before it calls
 * LoadMonthCalendar, because that method reads month and year from AgreedValue and uses its
 * argument only to pick the highlighted day. Clicking a day or pressing Enter on it raises
 * ChangeDateEvent with the set flag and starts a short timer that closes the popup.
 */
namespace NorleZo.SecureTower.PriteTec.FgDateTimePickerControl
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for FgMonthCalendar.xaml
    /// </summary>
    public partial class FgMonthCalendar
    {
        /// <summary>
        /// Delays closing the popup after a day is committed. ChangeKeyMouse starts it and the Tick
        /// handler stops it first, so each start closes the popup once, 150 ms later.
        /// </summary>
        private readonly DispatcherTimer _closePopupTimer = new DispatcherTimer();

        /// <summary>
        /// Stores setDate before InitializeComponent, but the grid is built only on Loaded, where a
        /// MinValue date becomes the current time. The FontSize callback is registered through the
        /// property's descriptor, and its handler pins the size back to 11.
        /// </summary>
        public FgMonthCalendar(DateTime setDate)
        {
            AgreedValue = setDate;

            InitializeComponent();

            Loaded += FgMonthCalendar_Loaded;

            PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(FgMonthCalendar))["FontSize"];
            prop.AddValueChanged(this, OnFontSizeValueChanged);

            _closePopupTimer.Interval = new TimeSpan(0, 0, 0, 0, 150);
            _closePopupTimer.Tick += _closePopupTimer_Tick;
        }

        /// <summary>
        /// List of month names built by LoadContextMenus; MonthName_MouseLeftButtonDown attaches it
        /// to the month caption and opens it on a left click.
        /// </summary>
        private ContextMenu MonthContextMenu { get; set; }

        /// <summary>
        /// Single-item menu that jumps to today; it is assigned as the context menu of the month
        /// and year captions whenever they open one.
        /// </summary>
        private ContextMenu DayNowContextMenu { get; set; }

        /// <summary>
        /// Согласованная дата.
        /// </summary>
        public DateTime AgreedValue { get; set; }

        /// <summary>
        /// Day count of AgreedValue's month, refreshed by each LoadMonthCalendar call;
        /// CalendarDay_CedeFocusEvent compares against it to detect moving past the month end, so
        /// it must match the month on screen.
        /// </summary>
        private int LastDayMonth { get; set; }

        /// <summary>
        /// Menu text for the jump to today: Russian for ru-RU, English for every other culture
        /// name.
        /// </summary>
        private static string GoToDateNow
        {
            get
            {
                switch (CultureInfo.CurrentCulture.Name)
                {
                    case "ru-RU":
                        {
                            return "Перейти на сегодняшнюю дату";
                        }
                    case "en-EN":
                        {
                            return "Go to today";
                        }
                    default:
                        {
                            return "Go to today";
                        }
                }
            }
        }

        /// <summary>
        /// Cell that currently has the highlight. ChangeActiveDay clears its background before
        /// moving the highlight, so LoadMonthCalendar assigns it before its first ChangeActiveDay
        /// call.
        /// </summary>
        private TextBlock SelectedBlock { get; set; }

        /// <summary>
        /// Day cells indexed by day of month. The length is the number of days plus one, and slot 0
        /// holds a placeholder that is never added to the grid, so AllDays[d] is the cell for day
        /// d.
        /// </summary>
        internal CalendarDay[] AllDays { get; set; }

        /// <summary>
        /// Caption with today's date
        /// </summary>
        private static string GetDateBottom()
        {
            // ru-RU uses the culture's long date format and all other cultures the short date
            // format; the date is always the current local time.
            switch (CultureInfo.CurrentCulture.Name)
            {
                case "ru-RU":
                    {
                        return string.Format("{0}: {1}", "Сегодня", DateTime.Now.ToLongDateString());
                    }
                case "en-EN":
                    {
                        return string.Format("{0}: {1}", "Today", DateTime.Now.ToShortDateString());
                    }
                default:
                    {
                        return string.Format("{0}: {1}", "Today", DateTime.Now.ToShortDateString());
                    }
            }
        }

        /// <summary>
        /// Host popup, or null when the parent is not a PopupWrapper; every popup operation in this
        /// class checks for null first.
        /// </summary>
        private PopupWrapper PopupWin
        {
            get
            {
                return Parent as PopupWrapper;
            }
        }

        /// <summary>
        /// Forces FontSize back to 11 after any change; once it is 11, the assignment leaves the
        /// value unchanged, so no further change is reported.
        /// </summary>
        private void OnFontSizeValueChanged(object sender, EventArgs e)
        {
            FontSize = 11;
        }

        #region Events

        /// <summary>
        /// Event reporting a change of the date
        /// </summary>
        public event EventHandler<ChangeDateEventArgs> ChangeDateEvent;

        /// <summary>
        /// Method to call event handler ChangeDateEvent
        /// </summary>
        /// <param name="changedDate">Selected date</param>
        /// <param name="bSet">Do we need change date in target control. True - change, False - only changeimage</param>
        private void SendChangeDateEvent(DateTime changedDate, bool bSet)
        {
            // The event is raised only when a handler is attached. bSet is true only on the click
            // and Enter path through ChangeKeyMouse; every navigation path passes false.
            if (ChangeDateEvent != null)
            {
                var e = new ChangeDateEventArgs { SetDate = changedDate, ChangeDate = bSet };
                ChangeDateEvent(this, e);
            }
        }

        #endregion

        private void FgMonthCalendar_Loaded(object sender, RoutedEventArgs e)
        {
            // A MinValue date, such as a default DateTime passed to the constructor, is treated as
            // no date, so the calendar opens on today.
            if (AgreedValue == DateTime.MinValue)
            {
                AgreedValue = DateTime.Now;
            }

            LoadContextMenus();
            LoadMonthCalendar(AgreedValue);
            FontSize = 11;
        }

        private void LoadContextMenus()
        {
            MonthContextMenu = new ContextMenu();

            // MonthNames has thirteen entries for a twelve-month calendar, the last one empty.
            // iMonth advances only for non-empty names, so the Tags run 1 to 12, and itmDay_Click
            // parses them as month numbers.
            int iMonth = 1;
            foreach (string monthName in DateTimeFormatInfo.CurrentInfo.MonthNames)
            {
                if (!string.IsNullOrEmpty(monthName))
                {
                    var monthItem = new MenuItem
                    {
                        Header = monthName,
                        Tag = iMonth.ToString()
                    };
                    monthItem.Click += itmDay_Click;
                    MonthContextMenu.Items.Add(monthItem);
                    iMonth++;
                }
            }

            DayNowContextMenu = new ContextMenu();
            var nowItem = new MenuItem
            {
                Header = GoToDateNow
            };
            // This item has no Tag; itmDay_Click shares the handler with the month items and
            // treats a null Tag as a jump to today.
            nowItem.Click += itmDay_Click;
            DayNowContextMenu.Items.Add(nowItem);
        }

        private void LoadMonthCalendar(DateTime setDate)
        {
            // Month and year come from AgreedValue, not from setDate, which only chooses the
            // highlighted cell at the end, so callers update AgreedValue first.
            LastDayMonth = DateTime.DaysInMonth(AgreedValue.Year, AgreedValue.Month);

            DaysGrid.Focusable = true;

            // The whole grid, including the day-name headers, is rebuilt on every load.
            if (DaysGrid.Children != null && DaysGrid.Children.Count > 0)
            {
                DaysGrid.Children.Clear();
            }

            DateNow.Text = GetDateBottom();

            // AbbreviatedDayNames starts with Sunday at index 0. The loop puts Monday through
            // Saturday in columns 0 to 5, and Sunday is added separately in column 6, giving a
            // Monday-first week.
            string[] week = DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames;

            for (int i = 1; i <= 6; i++)
            {
                var textWeek = new TextBlock
                {
                    Text = week[i],
                    FontSize = 11,
                    TextAlignment = TextAlignment.Center,
                    Foreground = new SolidColorBrush(Color.FromRgb(Convert.ToByte("00", 16), Convert.ToByte("54", 16), Convert.ToByte("E3", 16)))
                };
                Grid.SetRow(textWeek, 0);
                Grid.SetColumn(textWeek, i - 1);
                if (DaysGrid.Children != null)
                {
                    DaysGrid.Children.Add(textWeek);
                }
            }

            var textWeekEnd = new TextBlock
                                  {
                                      Text = week[0],
                                      FontSize = 11,
                                      TextAlignment = TextAlignment.Center,
                                      Foreground = new SolidColorBrush(Color.FromRgb(Convert.ToByte("00", 16), Convert.ToByte("54", 16), Convert.ToByte("E3", 16)))
                                  };

            Grid.SetRow(textWeekEnd, 0);
            Grid.SetColumn(textWeekEnd, 6);
            if (DaysGrid.Children != null)
            {
                DaysGrid.Children.Add(textWeekEnd);
            }

            MonthName.Text = DateTimeFormatInfo.CurrentInfo.GetMonthName(AgreedValue.Month);
            YearCurr.Text = AgreedValue.Year.ToString();

            var dayStart = new DateTime(AgreedValue.Year, AgreedValue.Month, 1);

            // DayOfWeek numbers Sunday 0; remapping it to 7 makes Monday 1 through Sunday 7, so
            // day 1 goes in column dayInWeek - 1. Example: a month starting on Sunday gets
            // startDay 6, and day 1 lands in the last column.
            var dayInWeek = (int)dayStart.DayOfWeek;

            if (dayInWeek == 0)
            {
                dayInWeek = 7;
            }

            int intCurDay = DateTime.DaysInMonth(AgreedValue.Year, AgreedValue.Month);
            int dayOfMonth = 1;

            AllDays = new CalendarDay[LastDayMonth + 1];

            AllDays.SetValue(new CalendarDay(), 0);

            // Row 0 holds the headers, so days start in row 1. The number of rows comes from the
            // grid's own definitions, and days that do not fit in the defined rows are never
            // created.
            for (int row = 1; row < DaysGrid.RowDefinitions.Count; row++)
            {
                int startDay;
                if (row == 1)
                {
                    startDay = dayInWeek - 1;
                }
                else
                {
                    startDay = 0;
                }

                for (int iDay = startDay; iDay < 7; iDay++)
                {
                    // Once every day of the month is placed, the remaining cells of the row, and
                    // any later rows, stay empty.
                    if (dayOfMonth > intCurDay)
                    {
                        break;
                    }

                    // FieldIndex holds the day number; the focus handler reads e.FieldIndex as the
                    // day a move starts from.
                    var day = new CalendarDay
                    {
                        Text = dayOfMonth.ToString(),
                        FieldIndex = dayOfMonth,
                        Name = string.Format("Day{0}", dayOfMonth),
                        TextAlignment = TextAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        FontSize = 11,
                        Focusable = true
                    };

                    AllDays.SetValue(day, dayOfMonth);

                    day.MouseLeftButtonDown += CalendarDay_MouseLeftButtonDown;
                    day.KeyDown += CalendarDay_KeyDown;
                    day.CedeFocusEvent += CalendarDay_CedeFocusEvent;

                    // Today's number turns red only when the month and year on screen are the
                    // current ones.
                    if (dayOfMonth == DateTime.Now.Day && AgreedValue.Month == DateTime.Now.Month && AgreedValue.Year == DateTime.Now.Year)
                    {
                        day.Foreground = Brushes.Red;
                        SelectedBlock = day;
                    }

                    Grid.SetRow(day, row);
                    if (iDay == -1)
                    {
                        iDay = 6;
                        Grid.SetColumn(day, iDay);
                    }
                    else
                    {
                        Grid.SetColumn(day, iDay);
                    }

                    if (DaysGrid.Children != null)
                    {
                        DaysGrid.Children.Add(day);
                    }

                    dayOfMonth++;
                }
            }

            // The highlight follows setDate's day. Every caller passes a date in the month on
            // screen, so this is a valid AllDays index.
            SelectedBlock = AllDays[setDate.Day];

            // false reports the shown date to listeners without asking them to apply it.
            ChangeActiveDay(SelectedBlock, false);
        }

        private void CalendarDay_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter takes the same commit path as a mouse click, so choosing a day from the
            // keyboard also closes the popup.
            if (e.Key == Key.Return)
            {
                ChangeKeyMouse(sender);
            }
        }

        private void CalendarDay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AgreedValue = new DateTime(AgreedValue.Year, AgreedValue.Month, Convert.ToInt32(((CalendarDay)sender).Value));

            ChangeKeyMouse(sender);
        }

        /// <summary>
        /// Commits a day: rebuilds AgreedValue with the cell's day, highlights the cell with the
        /// set flag so ChangeDateEvent asks for the date to be applied, then starts the close
        /// timer.
        /// </summary>
        private void ChangeKeyMouse(object sender)
        {
            AgreedValue = new DateTime(AgreedValue.Year, AgreedValue.Month, Convert.ToInt32(((CalendarDay)sender).Value));

            ChangeActiveDay((CalendarDay)sender, true);
            _closePopupTimer.Start();
        }

        /// <summary>
        /// Moves the selection in the direction a day cell reports: one day for Forward or Reverse,
        /// seven days for Up or Down; any other direction keeps the same day. Moves past either end
        /// of the month roll into the adjacent month, crossing the year at January and December,
        /// and reload the grid.
        /// </summary>
        private void CalendarDay_CedeFocusEvent(object sender, CedeFocusEventArgs e)
        {
            int intNextLastDayMonth;

            int intYear;
            int intMonth;

            int currDay = e.FieldIndex;

            switch (e.Direction)
            {
                case Direction.Forward:
                    {
                        currDay++;
                        break;
                    }
                case Direction.Reverse:
                    {
                        currDay--;
                        break;
                    }
                case Direction.Up:
                    {
                        currDay -= 7;
                        break;
                    }
                case Direction.Down:
                    {
                        currDay += 7;
                        break;
                    }
            }

            if (currDay < 1)
            {
                // Месяц назад
                int intNum = -currDay;

                if (AgreedValue.Month == 1)
                {
                    // Переход в другой год
                    intMonth = 12;
                    intYear = AgreedValue.Year - 1;

                    intNextLastDayMonth = DateTime.DaysInMonth(intYear, intMonth);
                }
                else
                {
                    intYear = AgreedValue.Year;
                    intMonth = AgreedValue.Month - 1;

                    intNextLastDayMonth = DateTime.DaysInMonth(intYear, intMonth);
                }

                currDay = intNextLastDayMonth - intNum;
                AgreedValue = new DateTime(intYear, intMonth, currDay);

                // Reloading after AgreedValue is set recomputes LastDayMonth and AllDays, so the
                // AllDays[currDay] lookup at the end indexes the new month.
                LoadMonthCalendar(AgreedValue);
            }
            else if (currDay > LastDayMonth)
            {
                // Переход на следующий месяц
                if (AgreedValue.Month == 12)
                {
                    intMonth = 1;
                    intYear = AgreedValue.Year + 1;
                }
                else
                {
                    intYear = AgreedValue.Year;
                    intMonth = AgreedValue.Month + 1;
                }

                // Example: Forward from the 31st of a 31-day month gives 32 - 31 = 1; Down from
                // the 28th gives 35 - 31 = 4 of the next month.
                currDay -= LastDayMonth;
                AgreedValue = new DateTime(intYear, intMonth, currDay);

                LoadMonthCalendar(AgreedValue);
            }
            else
            {
                // Within the month only AgreedValue changes and the existing grid is reused.
                AgreedValue = new DateTime(AgreedValue.Year, AgreedValue.Month, currDay);
            }

            ChangeActiveDay(AllDays[currDay], false);
        }

        /// <summary>
        /// Moves the yellow highlight and keyboard focus to dayActive, then raises ChangeDateEvent
        /// unless AgreedValue is still DateTime.MinValue. SelectedBlock must already be set,
        /// because its background is cleared first.
        /// </summary>
        private void ChangeActiveDay(TextBlock dayActive, bool bSetChange)
        {
            SelectedBlock.Background = null;
            SelectedBlock = dayActive;

            dayActive.Background = Brushes.Yellow;
            dayActive.Focus();

            if (AgreedValue != DateTime.MinValue)
            {
                SendChangeDateEvent(AgreedValue, bSetChange);
            }
        }

        private void itmDay_Click(object sender, RoutedEventArgs e)
        {
            var monthItem = (MenuItem)sender;

            // A null Tag comes from the go-to-today item. Month items carry their month number and
            // keep the day, clamped to the new month's length. Example: 31 March with February
            // chosen in a non-leap year becomes 28 February.
            AgreedValue = monthItem.Tag == null ? DateTime.Now : new DateTime(AgreedValue.Year, Convert.ToInt32(monthItem.Tag), Math.Min(AgreedValue.Day, DateTime.DaysInMonth(AgreedValue.Year, Convert.ToInt32(monthItem.Tag))));

            LoadMonthCalendar(AgreedValue);

            // Setting StaysOpen to false lets the popup close once focus or the mouse goes
            // elsewhere after a menu choice.
            if (PopupWin != null) PopupWin.StaysOpen = false;
        }

        /// <summary>
        /// Moves to 1 December of the previous year, which is where MonthBack goes when it passes
        /// January. It does nothing when that year is below the earliest year the current calendar
        /// supports.
        /// </summary>
        private void MoveYearBack()
        {
            int intYear = AgreedValue.Year;
            intYear--;

            if (intYear < DateTimeFormatInfo.CurrentInfo.Calendar.MinSupportedDateTime.Year)
            {
                return;
            }

            DateTime newDate = new DateTime(intYear, 12, 1);
            AgreedValue = newDate;

            LoadMonthCalendar(AgreedValue);
        }

        /// <summary>
        /// Moves to 1 January of the next year, which is where MonthFwd goes when it passes
        /// December. It does nothing past the calendar's latest supported year.
        /// </summary>
        private void MoveYearFwd()
        {
            int intYear = AgreedValue.Year;
            intYear++;

            if (intYear > DateTimeFormatInfo.CurrentInfo.Calendar.MaxSupportedDateTime.Year)
            {
                return;
            }

            DateTime newDate = new DateTime(intYear, 1, 1);
            AgreedValue = newDate;

            LoadMonthCalendar(AgreedValue);
        }

        /// <summary>
        /// Month steps always land on day 1, so the new date is valid whatever the old day was.
        /// </summary>
        private void MonthBack_Click(object sender, RoutedEventArgs e)
        {
            int intMonth = AgreedValue.Month;
            intMonth--;

            if (intMonth >= 1)
            {
                DateTime newDate = new DateTime(AgreedValue.Year, intMonth, 1);

                AgreedValue = newDate;

                LoadMonthCalendar(AgreedValue);
            }
            else
            {
                MoveYearBack();
            }
        }

        private void MonthFwd_Click(object sender, RoutedEventArgs e)
        {
            int intMonth = AgreedValue.Month;
            intMonth++;

            if (intMonth <= 12)
            {
                DateTime newDate = new DateTime(AgreedValue.Year, intMonth, 1);

                AgreedValue = newDate;

                LoadMonthCalendar(AgreedValue);
            }
            else
            {
                MoveYearFwd();
            }
        }

        /// <summary>
        /// A left click on the month caption attaches the month list and opens it, with StaysOpen
        /// held true while the menu opens and set back to false afterwards.
        /// </summary>
        private void MonthName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (PopupWin != null)
            {
                PopupWin.StaysOpen = true;
                var block = (TextBlock)sender;
                block.ContextMenu = MonthContextMenu;
                block.ContextMenu.IsOpen = true;
                PopupWin.StaysOpen = false;
            }
        }

        /// <summary>
        /// Right-clicking a caption shows the go-to-today menu instead; the next left click on the
        /// month caption puts the month list back.
        /// </summary>
        private void MonthName_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var block = (TextBlock)sender;
            block.ContextMenu = DayNowContextMenu;
        }

        private void YearCurr_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var block = (TextBlock)sender;
            block.ContextMenu = DayNowContextMenu;
        }

        /// <summary>
        /// Clicking the today caption selects the current date without the set flag, so the popup
        /// stays open.
        /// </summary>
        private void DateNow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AgreedValue = DateTime.Now;

            LoadMonthCalendar(DateTime.Now);
        }

        /// <summary>
        /// The timer is stopped first so it acts once; the popup closes only when the parent is a
        /// PopupWrapper.
        /// </summary>
        private void _closePopupTimer_Tick(object sender, EventArgs e)
        {
            _closePopupTimer.Stop();

            if (PopupWin != null)
            {
                PopupWin.IsOpen = false;
            }
        }
    }
}
