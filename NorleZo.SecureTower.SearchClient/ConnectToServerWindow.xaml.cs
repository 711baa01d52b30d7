using System.Collections.Generic;
using System.Windows;

namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// Asks for the server to connect to, offering the recent ones.
    /// </summary>
    public partial class ConnectToServerWindow : Window
    {
        public ConnectToServerWindow()
        {
            InitializeComponent();
        }

        public string ServerName
        {
            // Trimmed, so a name of only spaces counts as empty.
            get { return serverComboBox.Text.Trim(); }
            set { serverComboBox.Text = value; }
        }

        public bool ConnectOnNextStartup
        {
            // IsChecked is nullable, and the indeterminate state counts as false.
            get { return connectOnNextStartupCheckBox.IsChecked == true; }
            set { connectOnNextStartupCheckBox.IsChecked = value; }
        }

        public void FillRecentServers(List<string> recentServers)
        {
            serverComboBox.ItemsSource = recentServers;
        }

        private void connectButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty name keeps the dialog open. Setting DialogResult closes it.
            if (ServerName == string.Empty)
            {
                serverComboBox.Focus();
                return;
            }
            DialogResult = true;
        }
    }
}
