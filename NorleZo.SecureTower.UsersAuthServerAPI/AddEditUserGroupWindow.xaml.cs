using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    /// <summary>
    /// Interaction logic for AddEditUserGroupWindow.xaml
    /// </summary>
    public partial class AddEditUserGroupWindow : Window
    {
        private readonly RoutedUICommand _addUserCommand = new RoutedUICommand(String.Empty, "addUser", typeof(AddEditUserGroupWindow));
        private readonly RoutedUICommand _deleteUserCommand = new RoutedUICommand(String.Empty, "deleteUser", typeof(AddEditUserGroupWindow));

        private readonly IList<UIAccessRight> _availableRights = new List<UIAccessRight>();
        private readonly UsersAuthServerAPIObject _usersAuthServerAPIObject;

        public AddEditUserGroupWindow(bool modifyGroup, UsersAuthServerAPIObject usersAuthServerAPIObject)
        {
            InitializeComponent();
            _usersAuthServerAPIObject = usersAuthServerAPIObject;


            if (modifyGroup)
            {
                acceptButton.Content = TranslationManager.Instance.Translate("Modify").ToString();
                Title = TranslationManager.Instance.Translate("AddEditUserGroupWindow.ModifyGroupTitle").ToString();
            }
            else
            {
                acceptButton.Content = TranslationManager.Instance.Translate("Add").ToString();
                Title = TranslationManager.Instance.Translate("AddEditUserGroupWindow.AddGroupTitle").ToString();
            }

            // Every right the server offers becomes one unticked entry; SetGroupInformation ticks
            // those the group holds.
            IAccessRights availableRights = _usersAuthServerAPIObject.UsersAuthServerAPI.AccessRights;
            for (int i = 0; i < availableRights.Count; i++)
                _availableRights.Add(new UIAccessRight(availableRights.GetAccessRight(i)));

            rightsListBox.ItemsSource = _availableRights;

            CommandBindings.Add(new CommandBinding(_addUserCommand, AddUserCommandExecute));
            addUserButton.Command = _addUserCommand;

            // The delete button greys out through DeleteUserCommandCanExecute when nothing is
            // selected or the user may not be removed.
            CommandBindings.Add(new CommandBinding(
                                    _deleteUserCommand,
                                    DeleteUserCommandExecute,
                                    DeleteUserCommandCanExecute));
            deleteUserButton.Command = _deleteUserCommand;

            // Created here so the list is bound before SetGroupInformation adds members.
            Users = new ObservableCollection<UIUser>();
            usersListBox.ItemsSource = Users;
        }

        /// <summary>
        /// Sets group information
        /// </summary>
        /// <param name="group">Group </param>
        public void SetGroupInformation(Group group)
        {
            groupNameTextBox.Text = group.Name;

            // Built-in groups keep their name and rights, so both editors are disabled; members
            // can still be changed.
            if (group.IsSystemGroup)
            {
                groupNameTextBox.IsEnabled = false;
                rightsListBox.IsEnabled = false;
                // Only a built-in group can be marked as Administrators; for other groups the flag
                // stays false and every member can be removed.
                IsAdministratorsGroup = group.ID == UsersAuthServerOptions.Group_Administrators;
            }

            // Rights must already be loaded by the constructor, since ticking only finds entries
            // in the available list.
            for (int i = 0; i < group.Rights.Count; i++)
                SetRightChecked(group.Rights[i].ID);

            for (int i = 0; i < group.Users.Count; i++)
            {
                User user = group.Users[i];
                Users.Add(new UIUser(user));
            }
        }

        /// <summary>
        /// Retrieves group information
        /// </summary>
        /// <param name="group">Group</param>
        public void GetGroupInformation(Group group)
        {
            group.Name = groupNameTextBox.Text;
            // Rights are collected from the check boxes before the group's list is cleared and
            // rebuilt, so unticked rights are dropped.
            IList<UIAccessRight> rights = SelectedRights;
            group.Rights.Clear();

            foreach (UIAccessRight right in rights)
                group.Rights.Add(right.Right);

            // Members are replaced as a whole by the dialog's list, so removals made here reach
            // the group.
            group.Users.Clear();
            foreach (UIUser user in Users)
                group.Users.Add(user.User);
        }

        private void DeleteUserCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (usersListBox.SelectedItem == null)
            {
                e.CanExecute = false;
                return;
            }

            UIUser user = usersListBox.SelectedItem as UIUser;
            if (user == null)
            {
                e.CanExecute = false;
                return;
            }

            // A built-in user can be removed from any group except the Administrators group, so
            // the administrator account always keeps its rights.
            e.CanExecute = !user.User.IsSystemUser || !IsAdministratorsGroup;
        }

        private void DeleteUserCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Nothing is removed unless the user answers Yes to the confirmation.
            if (MessageBox.Show(this, TranslationManager.Instance.Translate("AddEditUserGroupWindow.DeleteConfirmation").ToString(), TranslationManager.Instance.Translate("Confirmation").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question)
                    !=
                MessageBoxResult.Yes)
                return;

            UIUser user = usersListBox.SelectedItem as UIUser;
            if (user == null)
                return;

            Users.Remove(user);
        }

        private void AddUserCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var selectUserWindow = new SelectUserWindow(_usersAuthServerAPIObject) {Owner = this};
            if (selectUserWindow.ShowDialog() != true)
                return;

            UIUser selectedUser = selectUserWindow.SelectedUser;
            if (selectedUser == null)
                return;

            // A user already in the group is only selected again, so the list never holds the same
            // user ID twice.
            var usersFound = Users.Where(user => user.User.ID == selectedUser.User.ID);
            if (usersFound.Count() > 0)
            {
                usersListBox.SelectedItem = usersFound.First();
                return;
            }

            Users.Add(selectedUser);
            usersListBox.SelectedItem = selectedUser;
        }

        private void AcceptButton_OnClick(object sender, RoutedEventArgs e)
        {
            // A name made only of spaces counts as empty; the dialog stays open and the name box
            // takes focus.
            if (groupNameTextBox.Text.Trim() == String.Empty)
            {
                MessageBox.Show(
                    this,
                    TranslationManager.Instance.Translate("AddEditUserGroupWindow.GroupNameWarning").ToString(),
                    TranslationManager.Instance.Translate("Warning").ToString(),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                groupNameTextBox.Focus();
                return;
            }

            // Setting DialogResult closes the dialog; the caller reads the values back through
            // GetGroupInformation.
            DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.HideMinimizeAndMaximizeButtons();
        }

        public void SetRightChecked(int id)
        {
            // An ID the server did not list as available is ignored, so a group right with no
            // entry here is not shown as ticked.
            var rights = _availableRights.Where(right => right.ID == id);
            if (rights.Count() > 0)
            {
                UIAccessRight right = rights.First();
                right.IsRightChecked = true;
            }
        }

        public bool IsAdministratorsGroup { get; set; }

        /// <summary>
        /// Builds a new list on each call, in the order the server listed the rights.
        /// </summary>
        public IList<UIAccessRight> SelectedRights
        {
            get
            {
                var rights = new List<UIAccessRight>();
                foreach (UIAccessRight right in _availableRights)
                {
                    if (right.IsRightChecked)
                        rights.Add(right);
                }
                return rights;
            }
        }

        public ObservableCollection<UIUser> Users { get; private set; }
    }
}
