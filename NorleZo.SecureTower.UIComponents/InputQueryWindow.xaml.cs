/*
 * Shows a text box and returns its text through InputData; the accept button closes the dialog
 * with a true result unless a handler attached to OnCanAccept returns false for the current text.
 */
using System;
using System.Runtime.CompilerServices;
using NorleZo.SecureTower.MultiLanguage;
using System.Windows;
using System.Windows.Controls;

namespace NorleZo.SecureTower.UIComponents
{
    public partial class InputQueryWindow : Window
    {
        private CanAcceptDelegate _canAccept;

        public InputQueryWindow()
        {
            InitializeComponent();
        }

        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            // When several handlers are combined, Invoke returns only the last handler's result,
            // so that one alone decides whether the dialog closes.
            if (_canAccept != null && !_canAccept.Invoke(InputData))
            {
                return;
            }
            // Setting DialogResult closes a window opened with ShowDialog.
            DialogResult = true;
        }

        public string InputData
        {
            get
            {
                return valueTextBox.Text;
            }
        }

        public event CanAcceptDelegate OnCanAccept
        {
            // Synchronized on an instance accessor locks on this window.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _canAccept = (CanAcceptDelegate)Delegate.Combine(_canAccept, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _canAccept = (CanAcceptDelegate)Delegate.Remove(_canAccept, value);
            }
        }
    }
}
