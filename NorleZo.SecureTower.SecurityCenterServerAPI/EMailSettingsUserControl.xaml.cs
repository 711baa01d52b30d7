using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Interaction logic for EMailSettingsUserControl.xaml
    /// </summary>
    public partial class EMailSettingsUserControl : UserControl
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public EMailSettingsUserControl()
        {
            InitializeComponent();

            //Устанавливаем владельцем окна, главное окно приложения.
            Owner = Application.Current.MainWindow;

            DataContext = this;
        }

        private EMailNotifierSettings _eMailNotifierSettings;

        /// <summary>
        /// Настройки оповещений по e-mail. Setting them shows them in the fields; OK and Test
        /// replace them with a new object read from the fields.
        /// </summary>
        public EMailNotifierSettings EMailNotifierSettings
        {
            get { return _eMailNotifierSettings; }
            set
            {
                _eMailNotifierSettings = value;
                if (value == null)
                    return;
                smtpServerText.Text = value.SMTPServer;
                emailFromText.Text = value.EMailFrom;
                smtpServerAuthenticationCheckBox.IsChecked = value.IsSMTPServerAuthentication;
                smtpLoginText.Text = value.SMTPLogin;
                smtpPasswordText.Password = value.SMTPPassword;
                smtpSslCheckBox.IsChecked = value.IsSSL;
            }
        }

        private void ReadSettings()
        {
            _eMailNotifierSettings = new EMailNotifierSettings
                {
                    SMTPServer = smtpServerText.Text.Trim(),
                    EMailFrom = emailFromText.Text.Trim(),
                    IsSMTPServerAuthentication = smtpServerAuthenticationCheckBox.IsChecked == true,
                    SMTPLogin = smtpLoginText.Text,
                    SMTPPassword = smtpPasswordText.Password,
                    IsSSL = smtpSslCheckBox.IsChecked == true
                };
        }

        /// <summary>
        /// Ссылка на прокси для обращения к серверной части диспетчера безопасности.
        /// </summary>
        public ISecurityCenterServerAPI SecurityCenterServerAPI
        { get; set; }

        /// <summary>
        /// Владелец окна.
        /// </summary>
        public Window Owner
        { get; set; }

        /// <summary>
        /// Событие нажатия кнопки OK.
        /// </summary>
        public event EventHandler OkClicked;

        /// <summary>
        /// Событие нажатия кнопки Отмена.
        /// </summary>
        public event EventHandler CancelClicked;

        /// <summary>
        /// Нажали на кнопку OK.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            ReadSettings();
            // The control does not close anything; the hosting window decides what OK and Cancel
            // do.
            if (OkClicked != null)
                OkClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Нажали на кнопку Отмена.
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClicked != null)
                CancelClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Нажали на кнопку проверки (Тест).
        /// </summary>
        private void testButton_Click(object sender, RoutedEventArgs e)
        {
            //Создаём окно.
            var editEMailWindow = new EditEMailWindow
            {
                Owner = Application.Current.MainWindow,
                TitleImage = new BitmapImage(NorleZo.SecureTower.CommonInformation.Images.Image32_Mail2),
                Title = TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.EMailSettings.MessageEnterEMailForTest")
            };

            //Запрашиваем e-mail для теста.
            string eMail;
            // ShowDialog returns a nullable bool; only an explicit true, reached after the address
            // passed validation, proceeds to sending.
            if (editEMailWindow.ShowDialog() == true)
            {
                eMail = editEMailWindow.EMail;

                try
                {
                    // SecurityCenterServerAPI must be assigned by the host before Test is
                    // pressed; the settings are the ones in the fields.
                    ReadSettings();
                    SecurityCenterServerAPI.TestSendEMail(EMailNotifierSettings, eMail, null);

                    // Owner is the main window captured in the constructor and supplies the
                    // message box caption.
                    MessageBox.Show(Owner,
                    TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.EMailSettings.MessageTestMessageWasSent"),
                                Owner.Title,
                                MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                catch (ApplicationException ex)
                {
                    // Only ApplicationException is caught here; any other exception from the proxy
                    // escapes the click handler.
                    Log.MainLog.Warn("Could not send test e-mail message: ", ex);

                    MessageBox.Show(Owner,
                        TranslationManager.Instance.Translate(
                            "SecurityCenterServerAPI.EMailSettings.MessageTestMessageWasNotSent") +
                                    Environment.NewLine + ex.Message,
                                    Owner.Title,
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
