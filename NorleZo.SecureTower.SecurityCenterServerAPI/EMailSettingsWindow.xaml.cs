using System;
using System.Windows;
using System.Windows.Controls;

using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Интерфейс окна установки оповещений о событиях по e-mail.
    /// </summary>
    public partial class EMailSettingsWindow : Window
    {
        /// <summary>
        /// Конструктор окна установки оповещений о событиях по e-mail.
        /// </summary>
        public EMailSettingsWindow()
        {
            // The handlers are attached after InitializeComponent because the user control field
            // exists only after the XAML is loaded.
            InitializeComponent();

            emailSettingsUserControl.OkClicked += new EventHandler(emailSettingsUserControl_OkClicked);
            emailSettingsUserControl.CancelClicked += new EventHandler(emailSettingsUserControl_CancelClicked);
        }

        /// <summary>
        /// Обрабатывает событие запуска окна.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Скрываем кнопки "Свернуть" и "Развернуть" у окна.
            this.HideMinimizeAndMaximizeButtons();
        }

        /// <summary>
        /// Задать или получить настройки оповещений по e-mail.
        /// </summary>
        public EMailNotifierSettings EMailNotifierSettings
        {
            // Pass-through property; the window keeps no copy, so the value read back is the same
            // object the user control holds.
            get
            {
                return emailSettingsUserControl.EMailNotifierSettings;
            }
            set
            {
                emailSettingsUserControl.EMailNotifierSettings = value;
            }
        }

        /// <summary>
        /// Ссылка на прокси для обращения к серверной части диспетчера безопасности.
        /// </summary>
        public ISecurityCenterServerAPI SecurityCenterServerAPI
        {
            // Pass-through to the user control, which needs the proxy to send the test message.
            get
            {
                return emailSettingsUserControl.SecurityCenterServerAPI;
            }
            set
            {
                emailSettingsUserControl.SecurityCenterServerAPI = value;
            }
        }

        /// <summary>
        /// Пришло событие нажатия кнопки Отмена.
        /// </summary>
        private void emailSettingsUserControl_CancelClicked(object sender, EventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return false; this works
            // only when the window was opened with ShowDialog.
            DialogResult = false;
        }

        /// <summary>
        /// Пришло событие нажатия кнопки OK.
        /// </summary>
        private void emailSettingsUserControl_OkClicked(object sender, EventArgs e)
        {
            // Makes ShowDialog return true; the settings object is returned as the user control
            // holds it, without further validation.
            DialogResult = true;
        }
    }
}
