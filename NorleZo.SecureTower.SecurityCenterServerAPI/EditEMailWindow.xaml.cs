using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Interaction logic for EditEMailWindow.xaml
    /// </summary>
    public partial class EditEMailWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Событие изменения свойства.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts empty rather than null so the regex check on OK never receives a null input.
        /// </summary>
        private string _eMail = string.Empty;

        /// <summary>
        /// Конструктор
        /// </summary>
        public EditEMailWindow()
        {
            InitializeComponent();

            //Устанавливаем фокус на поле ввода.
            emailText.Focus();

            // Set after InitializeComponent so the Title and EMail bindings in the XAML resolve
            // against this window.
            DataContext = this;
        }

        /// <summary>
        /// Задать иконку заголовка.
        /// </summary>
        public ImageSource TitleImage
        {
            set { titleImage.Source = value; }
        }

        /// <summary>
        /// Отображаемый в окне e-mail.
        /// </summary>
        public string EMail
        {
            get
            { return _eMail; }
            set
            { 
                // Raised on every assignment, even when the value is unchanged; the textbox
                // binding updates on each keystroke.
                _eMail = value;

                //Вызываем событие изменения свойства.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("EMail"));
            }
        }

        /// <summary>
        /// Нажали на кнопку OK.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            //Проверяем e-mail на соответствие маске *@*;
            bool isMatch = Regex.IsMatch(EMail, @"^[^@]+@[^@]+$");

            // The pattern needs exactly one '@' with at least one non-'@' character on each side,
            // so "a@b" passes while "@b", "a@" and "a@@b" fail.
            if (isMatch)
            {
                //Закрываем окно
                DialogResult = true;
            }
            else
            {
                // The window stays open on failure; its owner is the main window, whose title is
                // used as the caption.
                MessageBox.Show(this,
                    TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.EditEMailWindow.MessageIncorrectEMail"),
                                Application.Current.MainWindow.Title,
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);

                //Снова устанавливаем фокус на поле ввода.
                emailText.Focus();
            }
        }

        /// <summary>
        /// Нажали на кнопку Отмена.
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            //Закрываем окно
            DialogResult = false;
        }
    }
}
