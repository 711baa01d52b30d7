/*
 * Dialog that hosts SelectUserControl and returns the chosen user. The button and a double-click
 * on the list both run the accept command, which is enabled only while a user is selected and
 * closes the dialog with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    /// <summary>
    /// Interaction logic for SelectUserWindow.xaml
    /// </summary>
    public partial class SelectUserWindow : Window
    {
        private readonly RoutedUICommand _acceptCommand = new RoutedUICommand(string.Empty, "Accept", typeof(SelectUserWindow));
        public SelectUserWindow(UsersAuthServerAPIObject usersAuthServerAPIObject)
        {
            InitializeComponent();

            // Assigning the API object makes the control load and bind the users right away.
            selectUserControl.UsersAuthServerAPIObject = usersAuthServerAPIObject;
            selectUserControl.UsersListDoubleClick += usersListMouseDoubleClick;

            CommandBindings.Add(new CommandBinding(_acceptCommand, AcceptCommandExecute, AcceptCommandCanExecute));
            acceptButton.Command = _acceptCommand;
        }

        public UIUser SelectedUser
        {
            get
            {
                return selectUserControl.SelectedUser;
            }
        }

        private void AcceptCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF's command system re-evaluates this, so the button is disabled when filtering
            // leaves no row selected.
            e.CanExecute = selectUserControl.SelectedUser != null;
        }

        private void AcceptCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.HideMinimizeAndMaximizeButtons();
        }

        private void usersListMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _acceptCommand.Execute(null, this);
        }
    }
}
