/*
 * A start page whose links open the main window's search, advanced search, user activity and
 * security-center pages. It binds to the search server, and the security-center label binds to the
 * main window. The user activity link's enabled state is recomputed on every property change of
 * the main window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using NorleZo.SecureTower.SecurityCenterServerAPI;

namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// Interaction logic for StartPage.xaml
    /// </summary>
    public partial class StartPage
    {
        private readonly ClientMainWindow _mainWindow;

        public StartPage(ClientMainWindow mainWindow)
        {
            InitializeComponent();

            _mainWindow = mainWindow;
            DataContext = _mainWindow.SearchServer;
            manageSecurityCenterLabel .DataContext = _mainWindow;

            _mainWindow.PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            Action action = () =>
            {
                // Enabled only when IsAuthServerNotAvailableTextVisible is false and a search
                // server exists and is connected; the null check runs before IsConnected is read.
                viewUserActivityLabel.IsEnabled = !_mainWindow.IsAuthServerNotAvailableTextVisible &&
                                                  _mainWindow.SearchServer != null &&
                                                  _mainWindow.SearchServer.IsConnected;
            };

            // Property changes may arrive on another thread; Invoke runs the update on the page's
            // dispatcher and blocks the caller until it finishes.
            if (!Dispatcher.CheckAccess())
                Dispatcher.Invoke(action, DispatcherPriority.SystemIdle, null); 
            else action();
        }

        private void searchLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _mainWindow.OpenSearch(true);
            // Marking the event handled stops the mouse-down from routing on to parent elements.
            e.Handled = true;
        }

        private void advancedSearchLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _mainWindow.OpenAdvancedSearch(true);
            e.Handled = true;
        }

        private void viewUserActivityLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _mainWindow.OpenUserActivityPage(true);
            e.Handled = true;
        }

        private void manageSecurityCenterLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _mainWindow.OpenManageSecurityCenterPage(true);
            e.Handled = true;
        }
    }
}
