using System.Windows;
using System.Windows.Controls;

namespace NorleZo.SecureTower.HTTPRCVViewerPlugin
{
    /// <summary>
    /// True reports the open button and false reports the cancel button.
    /// </summary>
    public delegate void ButtonClick(bool value);
    /// <summary>
    /// Interaction logic for MessageBoxControl.xaml
    /// </summary>
    public partial class MessageBoxControl : UserControl
    {
        public MessageBoxControl()
        {
            InitializeComponent();
        }

        private void openButton_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber, the click does nothing and the box stays visible.
            if (OnButtonClick != null)
                OnButtonClick(true);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnButtonClick != null)
                OnButtonClick(false);
        }

        public event ButtonClick OnButtonClick;
    }
}
