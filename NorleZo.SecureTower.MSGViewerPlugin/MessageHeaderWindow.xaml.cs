/*
 * Puts the given message header text into a text box, then on the window's first Loaded event
 * hides its minimize and maximize buttons.
 */
using System.Windows;
using NorleZo.SecureTower.UIComponents;
using System.Windows.Controls;

namespace NorleZo.SecureTower.MSGViewerPlugin
{
    /// <summary>
    /// Interaction logic for MessageHeaderWindow.xaml
    /// </summary>
    public partial class MessageHeaderWindow : Window
    {
        public MessageHeaderWindow(string messageHeader)
        {
            InitializeComponent();

            messageHeaderTextBox.Text = messageHeader;

            Loaded += new RoutedEventHandler(Window_Loaded);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns
            // false.
            DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.HideMinimizeAndMaximizeButtons();
            // A new delegate for the same method and instance still matches, so this unsubscribes
            // and the buttons are hidden only once.
            Loaded -= new RoutedEventHandler(Window_Loaded);
        }
    }
}
