/*
 * Shows the users of a UsersAuthServerAPIObject in a ListView, sorted by full name and narrowed by
 * a filter box. Assigning the API object loads the users and wraps each User in a UIUser. Every
 * load, filter change or removal rebinds the list through SetUsersItemSource. The context menu
 * opens a user card and refreshes or removes the row depending on the result, and double-clicks
 * are forwarded to the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections;
using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    /// <summary>
    /// Interaction logic for SelectUserControl.xaml
    /// </summary>
    public partial class SelectUserControl : UserControl
    {
        private UsersAuthServerAPIObject _usersAuthServerAPIObject;
        /// <summary>
        /// RefreshUsers replaces this reference with a sorted copy, so the ListView must be rebound
        /// afterwards.
        /// </summary>
        private IList<UIUser> _uiUsers = new List<UIUser>();

        public SelectUserControl()
        {
            InitializeComponent();
        }

        public UIUser SelectedUser
        {
            get
            {
                return usersListView.SelectedItem as UIUser;
            }
        }

        public UsersAuthServerAPIObject UsersAuthServerAPIObject
        {
            get
            {
                return _usersAuthServerAPIObject;
            }
            set
            {
                _usersAuthServerAPIObject = value;
                // RefreshUsers returns before rebinding when there is no API object or no users,
                // so this call then clears the view.
                RefreshUsers();
                SetUsersItemSource();
            }
        }

        public bool ShowEmailsColumn
        {
            get { return EMailColumn.Width > 0; }
            // Width 0 hides the column, and the getter reads visibility back from the width.
            set { EMailColumn.Width = value ? 260 : 0; }
        }

        private void SetUsersItemSource()
        {
            // Clearing first makes the ListView rebuild even when the same plain list, which
            // raises no change events, is assigned again.
            usersListView.ItemsSource = null;
            var filterText = filterTextBox.Text;
            // A blank filter shows everyone, but other text is matched untrimmed and
            // case-insensitively: " an" matches "Jo Ann" but not "Ann".
            if (filterText.Trim() == string.Empty)
                usersListView.ItemsSource = _uiUsers;
            else
            {
                IEnumerable<UIUser> list = _uiUsers.Where(user => 
                    user.FullName.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) != -1);
                usersListView.ItemsSource = list;
            }

            if (usersListView.Items.Count > 0)
            {
                usersListView.SelectedItem = usersListView.Items[0];
                usersListView.ScrollIntoView(usersListView.Items[0]);
            }
        }

        public void RefreshUsers()
        {
            try
            {
                _uiUsers.Clear();
                if (_usersAuthServerAPIObject == null)
                    return;
                ObservableCollection<User> users = _usersAuthServerAPIObject.Users;
                if (users == null)
                    return;
                foreach (User u in users)
                    _uiUsers.Add(new UIUser(u));
                _uiUsers = _uiUsers.OrderBy(a => a.FullName).ToList();

                SetUsersItemSource();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private void filterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetUsersItemSource();
        }

        private void usersListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (UsersListDoubleClick != null)
                UsersListDoubleClick(sender, e); 
        }

        public event MouseButtonEventHandler UsersListDoubleClick;
        public event EventHandler UserViewCardEdited;  

        private void userCardMenuItem_Click(object sender, RoutedEventArgs e)
        {
            UIUser uiUser = usersListView.SelectedItem as UIUser;
            if (uiUser == null)
                return;

            User user = uiUser.User;
            bool result;

            // On success ViewUserCard deep-copies the saved user into this same User object, so
            // the row already holds the edits. It sets the local user to null when the user no
            // longer exists.
            result = _usersAuthServerAPIObject.ViewUserCard(ref user);
            if (result)
            {
                uiUser.NotifyPropertyChanged();
            }
            else
            {
                if (user == null)
                {
                    MessageBox.Show(Application.Current.MainWindow,
                        TranslationManager.Instance.Translate("SelectUserControl.DeletedWarning"),
                        TranslationManager.Instance.Translate("Warning"), MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                    // Removed from the backing list, which is then bound to the ListView again.
                    _uiUsers.Remove(uiUser);
                    SetUsersItemSource();
                }
            }
            // Raised on every path past the selection check, even when the edit was refused or
            // cancelled.
            if (UserViewCardEdited != null)
                UserViewCardEdited(this, null);
        }

        public UIUser FindUIUserByUser(User user)
        {
            // Matches by ID, so a User fetched separately from the server still finds its row; no
            // match gives null.
            var matchingUsers = _uiUsers.Where(u => u.User.ID == user.ID);
            return matchingUsers.Count() == 0 ? null : matchingUsers.First();
        }

        public void SelectUser(User user)
        {
            var matchingUsers = _uiUsers.Where(u => u.User.ID == user.ID);
            UIUser uiUser = matchingUsers.Count() == 0 ? null : matchingUsers.First();
            if (uiUser == null)
                return;

            usersListView.SelectedItem = uiUser;
            usersListView.ScrollIntoView(uiUser);
        }
    }
}
