using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NorleZo.SecureTower.UIComponents
{
    /// <summary>
    /// A text box that takes digits only, typed or pasted.
    /// </summary>
    public class DigitalTextBox : TextBox
    {
        public DigitalTextBox()
        {
            // Pasted text does not pass through OnPreviewTextInput, so it is checked separately.
            DataObject.AddPastingHandler(this, OnPasting);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !IsDigits(e.Text);
            base.OnPreviewTextInput(e);
        }

        private void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Pastes that are not plain text, or are empty, are cancelled.
            if (!IsDigits(e.DataObject.GetData(typeof(string)) as string))
                e.CancelCommand();
        }

        private static bool IsDigits(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            foreach (char c in text)
            {
                // char.IsDigit accepts any Unicode decimal digit, not only 0 to 9.
                if (!char.IsDigit(c))
                    return false;
            }
            return true;
        }
    }
}
