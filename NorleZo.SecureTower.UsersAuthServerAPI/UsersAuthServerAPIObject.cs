/*
 * Holds one connection to the users and authentication server and a cached user list for the UI.
 * Connect asks UsersAuthServerActivator for a remote interface and clears the cache, and Users
 * loads all users lazily on first read while connected. ViewUserCard runs the edit of one user end
 * to end: permission check, fresh fetch, dialog, save, group membership and commit, then copying
 * the result back into the caller's object.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    public class UsersAuthServerAPIObject : System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Null means not loaded. Connect and Disconnect reset it so that the next read of Users
        /// loads from the current connection.
        /// </summary>
        private ObservableCollection<User> _users;
        #endregion

        #region Constructors

        public UsersAuthServerAPIObject() { }

        public UsersAuthServerAPIObject(string serverName, int port)
        {
            Connect(serverName, port);
        }
        #endregion

        #region Properties

        public bool Connect(string serverName, int port)
        {
            // A failed connect replaces the existing connection with null; the users of an earlier
            // connection are loaded again from the new one.
            _users = null;
            UsersAuthServerAPI = UsersAuthServerActivator.GetAuthServerInterface(serverName, port);
            return (UsersAuthServerAPI != null);
        }

        public void Disconnect()
        {
            _users = null;
            UsersAuthServerAPI = null;
        }

        public IUsersAuthServerAPI UsersAuthServerAPI { get; private set; }

        public bool IsConnected 
        {
            get 
            {
                try
                {
                    // Asks the server on every read and treats any exception as disconnected.
                    return (UsersAuthServerAPI != null) && (UsersAuthServerAPI.IsConnected());
                }
                catch (System.Exception)
                {
                    return false;
                }
            } 
        }

        public ObservableCollection<User> Users 
        {
            get 
            {
                if (!IsConnected)
                    return null;
                if (_users == null)
                {
                    try
                    {
                        _users = UsersAuthServerAPI.Users.AllUsers();
                    }
                    catch (System.Exception)
                    {
                        // A failed load leaves the cache null, so the next read of Users tries
                        // again.
                        _users = null;
                    }
                }
                return _users; 
            }
        }

        public void RefreshUsers()
        {
            if (!IsConnected)
                return;

            // Reloads even when a list is cached; exceptions from the server reach the caller.
            _users = UsersAuthServerAPI.Users.AllUsers();
        }

        /// <summary>
        /// Edytuje kartę użytkownika
        /// </summary>
        /// <param name="user">referencja do kopi obiektu user w bazie danych</param>
        public bool ViewUserCard(ref User user)
        {
            // Precondition: the object must be connected, since UsersAuthServerAPI is dereferenced
            // directly.
            if (!UsersAuthServerAPI.Users.IsEditAvailable(user))
            {
                MessageBox.Show(Application.Current.MainWindow,
                    (string)MultiLanguage.TranslationManager.Instance.Translate("UserAuthServerAPIObject.ModifyWarning"),
                    (string)MultiLanguage.TranslationManager.Instance.Translate("Warning"), MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return false;
            }

            // The edit starts from a fresh server copy. A null result means the user was deleted,
            // which is reported to the caller by setting user to null.
            User userReal = UsersAuthServerAPI.Users.User(user.ID);
            if (userReal == null)
            {
                user = null;
                return false;
            }

            var addEditUserWindow = new AddEditUserWindow(true, this)
            {
                Owner = Application.Current.MainWindow
            };
            addEditUserWindow.GetUserData(userReal);
            if (addEditUserWindow.ShowDialog() != true)
                return false;

            // The form is written into the server copy first; the caller's User changes only at
            // the DeepCopyFrom call after the commit.
            addEditUserWindow.SetUserData(userReal);
            UsersAuthServerAPI.Users.ModifyUser(userReal);
            UserCardGroups = addEditUserWindow.GetUserGroups();
            UsersAuthServerAPI.Groups.SetUserMembership(userReal, UserCardGroups);
            UsersAuthServerAPI.CommitChanges();
            user.DeepCopyFrom(userReal);
            return true;
        }

        /// <summary>
        /// Group list chosen in the last accepted user card; it stays set until the next accepted
        /// edit.
        /// </summary>
        public System.Collections.Generic.List<Group> UserCardGroups { get; private set; } 
        #endregion

        #region INotifyPropertyChanged Members

        private void OnPropertyChanged(string fieldName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(fieldName));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged()
        {
            // IsConnected is computed, so bindings to it update only when this is called.
            OnPropertyChanged("IsConnected");
        }
        #endregion
    }
}
