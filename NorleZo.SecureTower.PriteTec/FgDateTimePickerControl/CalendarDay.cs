/*
 * Turns arrow-key presses on a text block into focus-handoff requests: each arrow key is consumed
 * and reported through CedeFocusEvent with this control's FieldIndex and a Direction, so a
 * listener can choose the neighbouring field and call TakeFocus on it.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace NorleZo.SecureTower.PriteTec.FgDateTimePickerControl
{
    internal class CalendarDay : TextBlock
    {
        #region Events

        public event EventHandler<CedeFocusEventArgs> CedeFocusEvent;

        #endregion //Events

        #region Properties

        /// <summary>
        /// Identifies this field to listeners and is copied into every CedeFocusEventArgs raised.
        /// </summary>
        public int FieldIndex { get; set; }

        public string Value
        {
            get { return Text; }
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Only the four arrow keys are marked handled, which stops further routing of that key;
        /// all other keys pass through unchanged.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (e.Key == Key.Left)
            {
                MoveBack();
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                MoveForward();
                e.Handled = true;
            }
            else if (e.Key == Key.Up)
            {
                MoveUp();
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {

                MoveDown();
                e.Handled = true;
            }
        }

        private void SendCedeFocusEvent(Direction direction)
        {
            // With no subscriber the arrow key is still consumed, but nothing moves focus.
            if (CedeFocusEvent != null)
            {
                var temp = new CedeFocusEventArgs
                {
                    FieldIndex = FieldIndex,
                    Direction = direction
                };
                CedeFocusEvent(this, temp);
            }
        }

        public void TakeFocus()
        {
            Focus();
        }

        private void MoveUp()
        {
            SendCedeFocusEvent(Direction.Up);
        }

        private void MoveDown()
        {
            SendCedeFocusEvent(Direction.Down);
        }

        private void MoveForward()
        {
            SendCedeFocusEvent(Direction.Forward);
        }

        /// <summary>
        /// The Left arrow maps to Direction.Reverse, and Value and Type in the args stay at their
        /// defaults.
        /// </summary>
        private void MoveBack()
        {
            SendCedeFocusEvent(Direction.Reverse);
        }

        #endregion //Methods
    }
}
