/*
 * Implements one part of a date (day, month or year) as a TextBox whose text never takes keyboard
 * input directly. Digit keys open an edit, typed digits collect in _tempEditVal and are clamped by
 * ValidateInputText, and arrow keys, Space and the mouse wheel become CedeFocusEvent
 * notifications. Each notification carries FieldIndex, direction, Type and IntValue for a
 * subscriber to act on. The text is kept fully selected so each new digit replaces what is shown.
 * Losing focus ends the edit and rewrites the text in display form, while drag and drop, the
 * context menu, Delete and Backspace are blocked.
 */
namespace NorleZo.SecureTower.PriteTec.FgDateTimePickerControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Part of the field display
    /// </summary>
    internal class FgPartDateTimePicker : TextBox
    {
        /// <summary>
        /// Points the default style key at this type, so a theme style keyed to
        /// FgPartDateTimePicker is used instead of the plain TextBox style.
        /// </summary>
        static FgPartDateTimePicker()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FgPartDateTimePicker), new FrameworkPropertyMetadata(typeof(FgPartDateTimePicker)));
        }

        public FgPartDateTimePicker()
        {
            VerticalAlignment = VerticalAlignment.Bottom;
            // A day part accepts any day up to 31 until the owner sets the real month length.
            _daysInMonth = 31;
        }
        
        /// <summary>
        /// Backing value of IntValue; assigning through IntValue also rewrites Text.
        /// </summary>
        private int _intVal;

        // changing state of control: do we edit day or just check
        private bool _changeDate;

        // temporary variable - value, that we hold for editing
        private string _tempEditVal;

        /// <summary>
        /// Current partial value
        /// </summary>
        public int FieldIndex { get; set; }

        /// <summary>
        /// String symbol for abbreviated display of the date
        /// </summary>
        public string ShortText { get; set; }

        /// <summary>
        /// Sign giving display form: full month name or sequence number
        /// </summary>
        public bool MonthWord { get; set; }

        /// <summary>
        /// Sign specifying Whether to show abreviature form in displayed string
        /// </summary>
        public bool Short { get; set; }

        /// <summary>
        /// Upper bound used when validating day input; 0 makes ValidateInputText accept any day up
        /// to 31.
        /// </summary>
        private int _daysInMonth;
        /// <summary>
        /// Quantity days in the current month
        /// </summary>
        public int DaysInMonth
        {
            get { return _daysInMonth; }
            set { _daysInMonth = value; }
        }

        /// <summary>
        /// Type of part of the date: days, month or year
        /// </summary>
        public PartType Type { get; set; }

        /// <summary>
        /// States, whether to keep original value
        /// </summary>
        public bool EmptyValue { get; set; }

        /// <summary>
        /// Valid min value for part of date
        /// </summary>
        public int MinValue
        {
            // Year parts range from 1000, months from 1, days from 0; any other Type gives 0.
            // ValidateInputText applies its own limits rather than reading these properties.
            get
            {
                switch (Type)
                {
                    case PartType.Year:
                        {
                            return 1000;
                        }
                    case PartType.Month:
                        {
                            return 1;
                        }
                    case PartType.Day:
                        {
                            return 0;
                        }
                    default :
                        {
                            return 0;
                        }
                }
            }
        }

        /// <summary>
        /// Valid max value for part of date
        /// </summary>
        public int MaxValue
        {
            // The day bound follows DaysInMonth, so it changes whenever the owner updates the
            // month length.
            get
            {
                switch (Type)
                {
                    case PartType.Year:
                        {
                            return 9999;
                        }
                    case PartType.Month:
                        {
                            return 12;
                        }
                    case PartType.Day:
                        {
                            return DaysInMonth;
                        }
                    default:
                        {
                            return 0;
                        }
                }
            }
        }

        /// <summary>
        /// Part of date in Int-format
        /// </summary>
        public int IntValue
        {
            get { return _intVal; }
            // Every assignment reformats Text through SetTextFromFormat, so code that wants
            // different text sets Text afterwards, as OnLostFocus and ValidateInputText's caller
            // do.
            set
            {
                _intVal = value;
                Text = SetTextFromFormat();
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // On focus the full form is shown; a Short year shows all its digits here because
            // SetTextFromFormat checks IsFocused.
            if (!EmptyValue)
            {
                Text = SetTextFromFormat();
            }
            e.Handled = true;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            if (!EmptyValue)
            {
                // Leaving the part ends the edit and drops the digit buffer, so the next focus
                // starts a new entry.
                _changeDate = false;

                _tempEditVal = null;

                switch (Type)
                {
                    case PartType.Year:
                        {
                            // Short years keep only the last two digits, so 1987 shows as "87" and
                            // a year of one digit such as 5 as "05".
                            Text = Short ? (IntValue % 100).ToString("00") : IntValue.ToString();
                            break;
                        }
                    case PartType.Month:
                        {
                            if (MonthWord)
                            {
                                // A month of 0, for example after typing only "0", is shown as 1.
                                IntValue = IntValue == 0 ? 1 : IntValue;
                                Text = System.Globalization.DateTimeFormatInfo.CurrentInfo.GetMonthName(IntValue);
                            }
                            else
                            {
                                if (!Short)
                                {
                                    IntValue = IntValue == 0 ? 1 : IntValue;
                                    Text = IntValue < 10 ? string.Format("0{0}", IntValue) : IntValue.ToString();
                                }
                                else
                                {
                                    // The Short month and day forms are unpadded and leave a 0 as
                                    // it is.
                                    Text = IntValue.ToString();
                                }
                            }
                            break;
                        }
                    case PartType.Day:
                        {
                            if (!Short)
                            {
                                // The full day form turns 0 into 1 and then pads to two digits, so
                                // 7 becomes "07".
                                IntValue = IntValue == 0 ? 1 : IntValue;
                                Text = IntValue < 10 ? string.Format("0{0}", IntValue) : IntValue.ToString();
                            }
                            else
                            {
                                Text = IntValue.ToString();
                            }
                            break;
                        }
                }
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            if (!EmptyValue)
            {
                // Wheel up reports Up and wheel down reports Down without changing the value here;
                // the subscriber decides what a step means.
                if (e.Delta > 0)
                {
                    SendCedeFocusEvent(Direction.Up);
                }
                else
                {
                    SendCedeFocusEvent(Direction.Down);
                }
            }

            e.Handled = true;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);

            // An empty part swallows typed characters and shows a single space. Digit keys clear
            // EmptyValue in OnPreviewKeyDown, which runs before text input, so keyboard digits do
            // not stop here.
            if (EmptyValue)
            {
                Text = " ";
                return;
            }

            // _changeDate is set only by a digit key, so only digits extend the buffer; typing 1
            // and then 2 builds "12".
            if (_changeDate)
            {
                if (string.IsNullOrEmpty(_tempEditVal))
                {
                    _tempEditVal = e.Text;
                }
                else
                {
                    _tempEditVal += e.Text;
                }
            }

            SelectedAllText();

            // The buffer is replaced by the validated text, so a clamped value continues the edit:
            // typing 3 then 5 in a 30-day month gives "35", stored back as "30".
            _tempEditVal = ValidateInputText(_tempEditVal, e.Text);

            // An empty result means the input was rejected, so Text is unchanged and the next
            // digit starts a new buffer. Otherwise the raw digits replace the padded text the
            // IntValue setter produced, and a Change direction is reported.
            if (_tempEditVal != string.Empty)
            {
                Text = _tempEditVal;
                MoveDirection(Direction.Change);
            }

            // Marking the input handled stops the TextBox from inserting the character itself.
            e.Handled = true;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Keeps the whole text selected after every change, so the next keystroke acts as a
            // replacement.
            SelectedAllText();
            e.Handled = true;
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // Refuses every drag operation, so the text can only come from typed digits.
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnDragLeave(DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // Suppresses the TextBox context menu, together with the paste command it would offer.
            e.Handled = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // Delete and Backspace are swallowed before any other handling, so a part cannot be
            // cleared from the keyboard.
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Left)
            {
                MoveDirection(Direction.Reverse);
                e.Handled = true;
            }
            else if (e.Key == Key.Right || e.Key == Key.Space)
            {
                MoveDirection(Direction.Forward);
                e.Handled = true;
            }
            else if (e.Key == Key.Up)
            {
                MoveDirection(Direction.Up);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                MoveDirection(Direction.Down);
                e.Handled = true;
            }
            else if (e.Key == Key.Tab)
            {
                // nothing to do
                e.Handled = false;
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                // A digit key opens an edit and makes an empty part editable; the text input that
                // follows the key press is appended only while this flag is set.
                _changeDate = true;
                EmptyValue = false;
            }

            SelectedAllText();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            SelectedAllText();
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            SelectedAllText();
        }

        /// <summary>
        /// Formats the current value of the part of date for display
        /// </summary>
        /// <returns>Currently input value for tf part of date</returns>
        private string SetTextFromFormat()
        {
            // An empty part shows two spaces instead of a number.
            if (EmptyValue)
            {
                return "  ";
            }

            switch (Type)
            {
                case PartType.Year:
                    {
                        // While focused, a year is shown in full for editing; otherwise Short
                        // keeps only its last two digits.
                        if (IsFocused)
                        {
                            return IntValue.ToString();
                        }

                        return !Short ? IntValue.ToString() : (IntValue % 100).ToString("00");
                    }
                case PartType.Month:
                    {
                        // A month of 0 has no name, so it falls through to the numeric form.
                        if (MonthWord && IntValue != 0)
                        {
                            return System.Globalization.DateTimeFormatInfo.CurrentInfo.GetMonthName(IntValue);
                        }

                        // The full form pads single digits, so 3 gives "03"; the Short form gives
                        // "3".
                        return !Short ? IntValue >= 10 ? IntValue.ToString() : string.Format("0{0}", IntValue) : IntValue.ToString();
                    }
                case PartType.Day:
                    {
                        return !Short ? IntValue >= 10 ? IntValue.ToString() : string.Format("0{0}", IntValue) : IntValue.ToString();
                    }
            }

            // Reached only for a Type other than Year, Month or Day.
            return string.Empty;
        }

        #region Events and delegates

        public event EventHandler<CedeFocusEventArgs> CedeFocusEvent;

        /// <summary>
        /// Call event handler CedeFocusEvent
        /// </summary>
        /// <param name="direction">Direction</param>
        private void SendCedeFocusEvent(Direction direction)
        {
            // Nothing is raised without a subscriber. The arguments carry this part's FieldIndex,
            // Type and current IntValue along with the direction.
            if (CedeFocusEvent != null)
            {
                var e = new CedeFocusEventArgs { FieldIndex = FieldIndex, Direction = direction, Type = Type, Value = IntValue };
                CedeFocusEvent(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Move focus to current part of date
        /// </summary>
        public void TakeFocus()
        {
            // Lets an owner move focus into this part with its whole text selected.
            Focus();
            SelectedAllText();
        }

        /// <summary>
        /// Switch calendar and forward info about direction of focus moving
        /// </summary>
        /// <param name="direction">Direction</param>
        private void MoveDirection(Direction direction)
        {
            // The text is selected before the event is raised, so it is already selected when the
            // subscriber acts.
            SelectionStart = 0;
            SelectionLength = Text.Length;

            SendCedeFocusEvent(direction);
        }

        private void SelectedAllText()
        {
            SelectionStart = 0;
            SelectionLength = Text.Length;
        }

        /// <summary>
        /// Validate, whether entered symbol is corect
        /// </summary>
        /// <param name="inputText"> Entered text </param>
        /// <param name="enteredValue"> Last entered symbol </param>
        /// <returns>Text to be inserted into the control</returns>
        private string ValidateInputText(string inputText, string enteredValue)
        {
            // validate input text

            int iChecked;

            string strOutValue = String.Empty;

            // Text that does not parse as an integer, including a null buffer when no digit was
            // typed, gives an empty result.
            if (Int32.TryParse(inputText, out iChecked))
            {
                switch (Type)
                {
                    case PartType.Day:
                        {
                            // A leading double zero drops one zero, so "00" becomes "0". A third
                            // digit restarts the entry from the last key alone, so "125" becomes
                            // "5".
                            if (inputText.Length == 2 && inputText.StartsWith("00"))
                            {
                                inputText = inputText.Substring(1);
                            }
                            else if (inputText.Length == 3)
                            {
                                inputText = enteredValue;
                            }

                            // Days above DaysInMonth clamp to DaysInMonth, so "35" in a 30-day
                            // month gives "30"; with DaysInMonth 0 the only cap is 31.
                            if (Convert.ToInt32(inputText) <= DaysInMonth || DaysInMonth == 0)
                            {
                                if (Convert.ToInt32(inputText) <= 31)
                                {
                                    strOutValue = inputText;
                                    IntValue = Convert.ToInt32(inputText);
                                }
                                else
                                {
                                    strOutValue = "31";
                                    IntValue = 31;
                                }
                            }
                            else
                            {
                                strOutValue = DaysInMonth.ToString();
                                IntValue = DaysInMonth;
                            }

                            break;
                        }

                    case PartType.Month:
                        {
                            if (inputText.Length == 2 && inputText.StartsWith("00"))
                            {
                                inputText = inputText.Substring(1);
                            }
                            else if (inputText.Length == 3)
                            {
                                inputText = enteredValue;
                            }

                            // Months above 12 clamp to 12, so "13" gives "12".
                            if (Convert.ToInt32(inputText) <= 12)
                            {
                                strOutValue = inputText;
                                IntValue = Convert.ToInt32(inputText);
                            }
                            else
                            {
                                strOutValue = "12";
                                IntValue = 12;
                            }

                            break;
                        }
                    case PartType.Year:
                        {
                            // A fifth digit restarts the year from that digit alone.
                            var iVal = inputText.Length > 4 ? enteredValue : inputText;

                            // Accepted years run from DateTime.MinValue.Year up to one below
                            // DateTime.MaxValue.Year. Anything else returns empty, which keeps the
                            // shown year; typing 0 is rejected, and typing 2 then gives 2.
                            if (Convert.ToInt32(iVal) >= DateTime.MinValue.Year)
                            {
                                if (Convert.ToInt32(iVal) < DateTime.MaxValue.Year)
                                {
                                    strOutValue = iVal;
                                    IntValue = Convert.ToInt32(iVal);
                                }
                            }

                            break;
                        }
                }
            }

            return strOutValue;
        }
    }
}
