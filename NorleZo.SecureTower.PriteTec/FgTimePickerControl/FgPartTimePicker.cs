/*
 * Edits one part of a time (hour, minute or second) as a TextBox holding an integer in IntValue,
 * shown zero-padded to two digits or as blanks while EmptyValue is set. It never moves focus
 * itself: arrow keys, Space and the mouse wheel become CedeFocusEvent calls carrying FieldIndex,
 * Type, IntValue and a Direction, and the listener acts on them. A digit key in OnPreviewKeyDown
 * sets _changeDate; OnPreviewTextInput then appends the character to _tempEditVal, checks its
 * range for Type and, if it fits, shows it and raises Change. Drag and drop, the context menu and
 * Delete are blocked, and losing focus drops pending digits.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using NorleZo.SecureTower.PriteTec.FgDateTimePickerControl;


namespace NorleZo.SecureTower.PriteTec.FgTimePickerControl
{
    internal class FgPartTimePicker : TextBox
    {
        /// <summary>
        /// Set by OnPreviewKeyDown for a digit key. Typed characters are collected only while it
        /// is true, and losing focus clears it.
        /// </summary>
        private bool _changeDate;
        /// <summary>
        /// Digits typed in the current edit; it becomes empty whenever ValidateInputText rejects
        /// it, so the next character starts a fresh number, and null on focus loss.
        /// </summary>
        private string _tempEditVal;
        private int _intVal;
        /// <summary>
        /// Raised with a Direction for navigation and for each accepted edit; with no subscriber
        /// nothing is sent.
        /// </summary>
        public event EventHandler<CedeFocusTimePickerEventArgs> CedeFocusEvent;

        static FgPartTimePicker()
        {
            // Points the default style key at this type, so a style defined for FgPartTimePicker
            // applies instead of the TextBox one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FgPartTimePicker), new System.Windows.FrameworkPropertyMetadata(typeof(FgPartTimePicker)));
        }

        public FgPartTimePicker()
        {
            VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
        }

        /// <summary>
        /// Only copied into each CedeFocusEvent, so the listener can tell which field raised it.
        /// </summary>
        public int FieldIndex { get; set; }
        /// <summary>
        /// Chooses the range ValidateInputText applies and is sent with each event.
        /// </summary>
        public PartTime Type { get; set; }
        /// <summary>
        /// While true the field shows blanks and ignores the mouse wheel; a digit key clears it.
        /// </summary>
        public bool EmptyValue { get; set; }

        public int IntValue
        {
            get { return _intVal; }
            set
            {
                _intVal = value;
                // Setting the value always redraws Text through SetTextFromFormat, even while an
                // edit is showing raw digits.
                Text = SetTextFromFormat();
            }
        }

        protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            // Empty fields don't report wheel moves, but the event is marked handled either way so
            // it stops routing to ancestors.
            if (EmptyValue == false)
            {
                // A positive Delta maps to Up; zero or negative maps to Down.
                if (e.Delta > 0)
                    SendCedeFocusEvent(Direction.Up);
                else
                    SendCedeFocusEvent(Direction.Down);
            }
            e.Handled = true;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);

            // For a digit typed on the keyboard, OnPreviewKeyDown has already cleared EmptyValue,
            // so this branch catches other characters typed into an empty field.
            if (EmptyValue)
            {
                Text = " ";
                return;
            }

            // Before any digit key has started an edit, _tempEditVal is still null here, fails to
            // parse below and becomes empty.
            if (_changeDate == true)
            {
                if (string.IsNullOrEmpty(_tempEditVal))
                {
                    _tempEditVal = e.Text;
                }
                else
                {
                    _tempEditVal = _tempEditVal + e.Text;
                }
            }
            SelectedAllText();

            // Example for an hour: typing 1 then 2 builds "12", which is shown; a following 3
            // builds "123", which is out of range, so the buffer empties, Text keeps "12" and the
            // next digit starts over.
            _tempEditVal = ValidateInputText(_tempEditVal);
            if (_tempEditVal != string.Empty)
            {
                Text = _tempEditVal;
                // Raises Change with the new IntValue, which ValidateInputText has already stored.
                MoveDirection(Direction.Change);
            }

            // Marked handled so the TextBox does not insert the character itself; Text changes
            // only through the assignment above.
            e.Handled = true;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Keeps the whole value selected after any text change, including the redraw from
            // IntValue.
            SelectedAllText();
            e.Handled = true;
        }

        /// <summary>
        /// All four drag handlers refuse drops and mark the event handled, so dragged text is never
        /// accepted.
        /// </summary>
        protected override void OnDragEnter(System.Windows.DragEventArgs e)
        {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnDrop(System.Windows.DragEventArgs e)
        {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnDragLeave(System.Windows.DragEventArgs e)
        {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnDragOver(System.Windows.DragEventArgs e)
        {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // Keeps the TextBox context menu from opening.
            e.Handled = true;
        }

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // Delete is swallowed outright and also skips the final reselect.
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                e.Handled = true;
                return;
            }
            // Left maps to Reverse, Right and Space to Forward, Up and Down to themselves; each is
            // passed on as a CedeFocusEvent.
            if (e.Key == System.Windows.Input.Key.Left)
            {
                MoveDirection(Direction.Reverse);
                e.Handled = true;
            }
            else if (e.Key == System.Windows.Input.Key.Right || e.Key == System.Windows.Input.Key.Space)
            {
                MoveDirection(Direction.Forward);
                e.Handled = true;
            }
            else if (e.Key == System.Windows.Input.Key.Up)
            {
                MoveDirection(Direction.Up);
                e.Handled = true;
            }
            else if (e.Key == System.Windows.Input.Key.Down)
            {
                MoveDirection(Direction.Down);
                e.Handled = true;
            }
            else if (e.Key == System.Windows.Input.Key.Tab)
            {
                // Tab and Return stay unhandled so the default handling for them goes on.
                e.Handled = false;//default behavior
            }
            else if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = false;
            }
            else if ((e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9) ||
                     (e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9))
            {
                // A digit key starts an edit and clears the empty state.
                _changeDate = true;
                EmptyValue = false;
            }

            // Every key except Delete ends with the whole text selected, including keys passed
            // through.
            SelectedAllText();
        }

        protected override void OnLostFocus(System.Windows.RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Ends the edit: pending digits are dropped and Text is redrawn from IntValue, so an
            // accepted "5" shown raw becomes "05".
            _changeDate = false;
            _tempEditVal = null;
            Text = SetTextFromFormat();
        }

        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            SelectedAllText();
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            SelectedAllText();
        }

        private string SetTextFromFormat()
        {
            if (EmptyValue)
                return "  ";

            // Pads single digits with a leading zero: 7 gives "07", 12 stays "12".
            return IntValue >= 10 ? IntValue.ToString() : string.Format("0{0}", IntValue);
        }

        private void SendCedeFocusEvent(Direction direction)
        {
            if (CedeFocusEvent != null)
            {
                // Value is the current IntValue, so after an accepted edit it is the value just
                // typed.
                var focusEvent = new CedeFocusTimePickerEventArgs()
                {
                    FieldIndex = FieldIndex,
                    Direction = direction,
                    Type = Type,
                    Value = IntValue,
                };
                CedeFocusEvent(this, focusEvent);
            }
        }

        public void TakeFocus()
        {
            // Lets other code put focus here with the whole value selected.
            Focus();
            SelectedAllText();
        }

        private void MoveDirection(Direction direction)
        {
            // Selects the whole value before raising the event, so it stays selected if focus does
            // not move.
            SelectionStart = 0;
            SelectionLength = Text.Length;
            SendCedeFocusEvent(direction);
        }

        private void SelectedAllText()
        {
            SelectionStart = 0;
            SelectionLength = Text.Length;
        }

        private string ValidateInputText(string inputText)
        {
            // Returns the accepted text, or empty when it does not parse or is out of range; on
            // success it also sets IntValue, which redraws Text.
            string desiredResult = string.Empty;
            int intResult;
            if (int.TryParse(inputText, out intResult))
            {
                switch (Type)
                {
                    case PartTime.Hour:
                        {
                            // Three digits with a leading zero drop the zero, so typing 0, 1, 5
                            // gives "015" and then "15"; any other three-digit entry is compared
                            // whole and fails the range check.
                            if (inputText.Length == 3 && inputText.StartsWith("0"))
                                inputText = inputText.Substring(1);
                            // Hours run from 0 to 23.
                            if (Convert.ToInt32(inputText) < 24)
                            {
                                desiredResult = inputText;
                                IntValue = intResult;
                            }
                        }
                        break;
                    case PartTime.Minute:
                    case PartTime.Second:
                        {
                            // Same leading-zero trim as for hours.
                            if (inputText.Length == 3 && inputText.StartsWith("0"))
                                inputText = inputText.Substring(1);
                            // Minutes and seconds run from 0 to 59.
                            if (Convert.ToInt32(inputText) < 60)
                            {
                                desiredResult = inputText;
                                IntValue = intResult;
                            }
                        }
                        break;
                }
            }
            return desiredResult;
        }
    }
}
