/*
 * Holds the server API, which its constructor passes to the embedded operation list control. A
 * button opens a modal e-mail settings dialog that starts from the server's current settings.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Логика взаимодействия для TestWindow.xaml
    /// </summary>
    public partial class TestWindow : Window
    {
        private readonly ISecurityCenterServerAPI _securityCenterServerAPI;


        public TestWindow(ISecurityCenterServerAPI securityCenterServerAPI)
        {
            _securityCenterServerAPI = securityCenterServerAPI;

            // Must run before the next lines, because operationListUserControl does not exist
            // until then.
            InitializeComponent();

            operationListUserControl.Owner = this;
            operationListUserControl.SetSecurityCenterServerAPI(_securityCenterServerAPI);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            EMailSettingsWindow emailSettingsWindow = new EMailSettingsWindow();

            emailSettingsWindow.Owner = this;

            emailSettingsWindow.EMailNotifierSettings = _securityCenterServerAPI.EMailNotifierSettings;

            bool? Result = emailSettingsWindow.ShowDialog();

            // ShowDialog gives null or false on cancel, and either case leaves the server settings
            // unchanged.
            if (Result.GetValueOrDefault() && Result.HasValue)
            {
                _securityCenterServerAPI.EMailNotifierSettings = emailSettingsWindow.EMailNotifierSettings;
            }
        }
    }
}
