/*
 * A dialog window for adding or modifying a user record: the name, contact, login, photo,
 * directory account, group and IP address lease fields. GetUserData copies a User into the
 * controls and sets up the sorted lease view, and SetUserData writes the edited controls back into
 * a User. GetUserGroups returns the edited group list. Leases and groups are edited as working
 * copies held by the window, so the User object is changed only through SetUserData. Routed
 * commands drive the group and lease buttons. acceptButton_Click validates the input before
 * setting DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.DirectoryServices;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.UIComponents;
using Microsoft.Win32;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    public partial class AddEditUserWindow : Window
    {
        /// <summary>
        /// The five routed commands belong to this window. The constructor binds each one to its
        /// handlers and attaches it to its button, so a button's enabled state follows the
        /// command's CanExecute handler where one is bound.
        /// </summary>
        readonly RoutedUICommand _addGroupCommand = new RoutedUICommand(string.Empty, "addGroup", typeof(AddEditUserWindow));
        readonly RoutedUICommand _removeGroupCommand= new RoutedUICommand(string.Empty, "removeGroup", typeof(AddEditUserWindow));
        readonly RoutedUICommand _addIPAddressLease = new RoutedUICommand(string.Empty, "addIPAddress", typeof(AddEditUserWindow));
        readonly RoutedUICommand _modifyIPAddressLease = new RoutedUICommand(string.Empty, "modifyIPAddress", typeof(AddEditUserWindow));
        readonly RoutedUICommand _deleteIPAddressLease = new RoutedUICommand(string.Empty, "deleteIPAddress", typeof(AddEditUserWindow));
        /// <summary>
        /// This is the working copy of the user's leases. The list view shows it, the lease
        /// commands edit it, and SetUserData copies it back to the user.
        /// </summary>
        readonly IPAddressLeases _ipAddressLeases = new IPAddressLeases();
        /// <summary>
        /// This may be null. In that case the groups tab is collapsed and GetUserData loads no
        /// group memberships.
        /// </summary>
        readonly UsersAuthServerAPIObject _usersAuthServerAPIObject;

        /// <summary>
        /// ModifyWindow only chooses the accept button caption and the window title. Loading an
        /// existing user is left to GetUserData.
        /// </summary>
        public AddEditUserWindow(bool ModifyWindow, UsersAuthServerAPIObject usersAuthServerAPIObject)
        {
            InitializeComponent();
            tabControl.TabIndex = 0;
            _usersAuthServerAPIObject = usersAuthServerAPIObject;
            if (_usersAuthServerAPIObject == null)
                groupsTabItem.Visibility = Visibility.Collapsed;
            // Groups must exist before groupsListBox is bound to it below and before GetUserData
            // adds memberships to it.
            Groups = new ObservableCollection<UIGroup>();
            if (ModifyWindow)
            {
                acceptButton.Content = TranslationManager.Instance.Translate("Modify");
                Title = TranslationManager.Instance.Translate("AddEditUserWindow.ModifyTitle");
            }
            else
            {
                acceptButton.Content = TranslationManager.Instance.Translate("Add");
                Title = TranslationManager.Instance.Translate("AddEditUserWindow.AddTitle");
            }
            CommandBindings.Add(new CommandBinding(_addGroupCommand, AddGroupCommandExecute));
            addGroupButton.Command = _addGroupCommand;

            // Remove is the only group command with a CanExecute handler, so deleteGroupButton
            // disables itself when nothing removable is selected.
            CommandBindings.Add(new CommandBinding(_removeGroupCommand, RemoveGroupCommandExecute, RemoveGroupCommandCanExecute));
            deleteGroupButton.Command = _removeGroupCommand;

            CommandBindings.Add(new CommandBinding(_addIPAddressLease, AddIPAddressLeaseCommandExecute));
            addIPAddressButton.Command = _addIPAddressLease;

            // Modify reuses the delete CanExecute handler, because both commands need only a
            // selected row.
            CommandBindings.Add(new CommandBinding(_modifyIPAddressLease, ModifyIPAddressLeaseCommandExecute, DeleteIPAddressLeaseCommandCanExecute));
            modifyIPAddressButton.Command = _modifyIPAddressLease;

            CommandBindings.Add(new CommandBinding(_deleteIPAddressLease, DeleteIPAddressLeaseCommandExecute, DeleteIPAddressLeaseCommandCanExecute));
            deleteIPAddressButton.Command = _deleteIPAddressLease;

            groupsListBox.ItemsSource = Groups;
            // An empty value is stored in the tag, and the setter then returns before any
            // directory lookup.
            ADAccount = "";
            ipAddressesListView.ItemsSource = _ipAddressLeases.AddressLeases;
        }

        bool CheckIPAddress(string IPAddress, DateTime? fromDate, DateTime? toDate)
        {
            var sameAddressLeases = from lease in _ipAddressLeases.AddressLeases
                                    where string.Compare(lease.IPAddress, IPAddress, true) == 0
                                    select lease;
            return sameAddressLeases.Count() == 0;
        }

        /// <summary>
        /// Edits the selected lease in place. The dialog is prefilled with the lease's values, and
        /// they are written back only if the dialog returns true.
        /// </summary>
        void ModifyIPAddressLeaseCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var ipAddressLease = ipAddressesListView.SelectedItem as IPAddressLease;
            if (ipAddressLease == null)
                return;
            var dlg = new AddEditUserIPAddressWindow
            {
                Title = TranslationManager.Instance.Translate("AddEditUserIPAddressUsageWindow.ModifyTitle"),
                acceptButton = { Content = TranslationManager.Instance.Translate("Modify") },
                Owner = this,
                IPAddress = ipAddressLease.IPAddress,
                FromDate = ipAddressLease.FromDate,
                ToDate = ipAddressLease.ToDate
            };
            // ShowDialog returns bool?, so both false and null are treated as a cancel.
            if (dlg.ShowDialog() != true)
                return;
            ipAddressLease.IPAddress = dlg.IPAddress;
            ipAddressLease.FromDate = dlg.FromDate;
            ipAddressLease.ToDate = dlg.ToDate;
        }

        void DeleteIPAddressLeaseCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ipAddressesListView.SelectedItem != null;
        }

        void DeleteIPAddressLeaseCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Confirmation is asked first; if no lease is selected by then, the method simply
            // returns.
            if (MessageBox.Show(this, TranslationManager.Instance.Translate("AddEditUserWindow.DeleteIPAddressUsageConfirmation"), TranslationManager.Instance.Translate("Confirmation"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            var ipAddressLease = ipAddressesListView.SelectedItem as IPAddressLease;
            if (ipAddressLease == null)
                return;
            // DeleteIPAddressLease itself ignores a null lease or one that is not in the list.
            _ipAddressLeases.DeleteIPAddressLease(ipAddressLease);
        }

        void AddIPAddressLeaseCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var dlg = new AddEditUserIPAddressWindow
            {
                Title = TranslationManager.Instance.Translate("AddEditUserIPAddressUsageWindow.AddTitle"),
                acceptButton = { Content = TranslationManager.Instance.Translate("Add") },
                Owner = this
            };
            // Subscribing the duplicate check lets the dialog reject an address that is already
            // leased.
            dlg.OnCheckIPAddress += CheckIPAddress;

            if (dlg.ShowDialog() != true)
                return;

            // A new lease object is appended to the working list only after the dialog is
            // accepted.
            var ipAddressLease = new IPAddressLease
            {
                IPAddress = dlg.IPAddress,
                FromDate = dlg.FromDate,
                ToDate = dlg.ToDate
            };

            _ipAddressLeases.Add(ipAddressLease);
        }

        /// <summary>
        /// Fills the controls from user. Multi-value fields are joined one entry per line, which
        /// SetUserData can split back on newlines.
        /// </summary>
        public void GetUserData(User user)
        {
            firstNameTextBox.Text = user.FirstName;
            lastNameTextBox.Text = user.LastName;
            middleNameTextBox.Text = user.MiddleName;
            organizationComboBox.Text = user.Organization;
            departmentComboBox.Text = user.Department;
            jobPositionComboBox.Text = user.JobPosition;
            addressTextBox.Text = user.Address;
            commentsTextBox.Text = user.Comments;
            commentsTextBox.Text = user.Comments;
            phonesTextBox.Text = string.Join(Environment.NewLine, user.Phones.ToArray());
            emailsTextBox.Text = string.Join(Environment.NewLine, user.EMails.ToArray());
            icqUINsTextBox.Text = string.Join(Environment.NewLine, user.ICQUINs.ToArray());
            msnTextBox.Text = string.Join(Environment.NewLine, user.MSNLogins.ToArray());
            skypeTextBox.Text = string.Join(Environment.NewLine, user.SkypeAccounts.ToArray());

            // Assigning ADAccount stores the SID and tries to show the account's directory name in
            // the text box.
            ADAccount = user.ADAccount;

            userNameTextBox.Text = user.UserName;
            // Both password boxes get the stored password, so the equality check on accept passes
            // unless one box is edited.
            passwordTextBox.Password = user.Password;
            rePasswordTextBox.Password = user.Password;
            
            // An empty Photo string means the user has no picture. When a photo is loaded,
            // SetPhoto sets IsImageChanged to true, so SetUserData re-encodes that photo from the
            // image control.
            if (user.Photo != string.Empty)
            {
                var image = PhotoImageHelper.ConvertDataToImage(user.Photo);
                SetPhoto(image);
            }

            // These fields are locked for system users. RemoveGroupCommandCanExecute later reads
            // userNameTextBox.IsEnabled to tell whether the user is a system user.
            if (user.IsSystemUser)
            {
                firstNameTextBox.IsEnabled = false;
                lastNameTextBox.IsEnabled = false;
                middleNameTextBox.IsEnabled = false;
                userNameTextBox.IsEnabled = false;
            }

            if (_usersAuthServerAPIObject != null)
            {
                var groups = _usersAuthServerAPIObject.UsersAuthServerAPI.Groups.GetUserMembership(user);
                foreach (var g in groups)
                    Groups.Add(new UIGroup(g));
            }

            // The leases are copied so that edits in the window do not reach user.IPAddressLeases
            // until SetUserData.
            foreach (var lease in user.IPAddressLeases.AddressLeases)
            {
                var ipAddressLease = new IPAddressLease
                {
                    FromDate = lease.FromDate,
                    ToDate = lease.ToDate,
                    IPAddress = lease.IPAddress
                };
                _ipAddressLeases.Add(ipAddressLease);
            }

            ipAddressesListView.ItemsSource = _ipAddressLeases.AddressLeases;
            // The default view of the bound collection is a ListCollectionView. Setting CustomSort
            // orders it by IPAddressLeaseSorter, and Refresh reapplies that order to the list.
            var lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(ipAddressesListView.ItemsSource);
            lcv.CustomSort = new IPAddressLeaseSorter();
            ipAddressesListView.Items.Refresh();
        }

        public void SetUserData(User user)
        {
            user.FirstName = firstNameTextBox.Text;
            user.LastName = lastNameTextBox.Text;
            user.MiddleName = middleNameTextBox.Text;
            user.Organization = organizationComboBox.Text;
            user.Department = departmentComboBox.Text;
            user.JobPosition = jobPositionComboBox.Text;
            user.Address = addressTextBox.Text;
            user.Comments = commentsTextBox.Text;
            // Photo is overwritten only when an image was loaded or picked. Otherwise the stored
            // string stays as it was.
            if (IsImageChanged)
                user.Photo = PhotoImageHelper.ConvertImageToData(photoImage.Source);
            user.ADAccount = ADAccount;
            user.UserName = userNameTextBox.Text;
            user.Password = passwordTextBox.Password;
            var entries = phonesTextBox.Text.Split(new [] { " ", ",", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Each list is cleared first, so the text box fully replaces the previous entries
            // instead of merging with them.
            user.Phones.Clear();
            foreach (var entry in entries)
                if (user.Phones.IndexOf(entry.ToLower()) == -1)
                    user.Phones.Add(entry.ToLower());

            entries = emailsTextBox.Text.Split(new[] { " ", ",", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            user.EMails.Clear();
            foreach (var entry in entries)
                if (user.EMails.IndexOf(entry.ToLower()) == -1)
                    user.EMails.Add(entry.ToLower());

            entries = icqUINsTextBox.Text.Split(new[] { " ", ",", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            user.ICQUINs.Clear();
            foreach (var entry in entries)
                if (user.ICQUINs.IndexOf(entry.ToLower()) == -1)
                    user.ICQUINs.Add(entry);

            entries = skypeTextBox.Text.Split(new[] { " ", ",", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            user.SkypeAccounts.Clear();
            foreach (var entry in entries)
                if (user.SkypeAccounts.IndexOf(entry.ToLower()) == -1)
                    user.SkypeAccounts.Add(entry.ToLower());

            entries = msnTextBox.Text.Split(new[] { " ", ",", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            user.MSNLogins.Clear();
            foreach (var entry in entries)
                if (user.MSNLogins.IndexOf(entry.ToLower()) == -1)
                    user.MSNLogins.Add(entry.ToLower());

            // The user's lease list is replaced with fresh copies of the working list, so later
            // edits in the window don't alias the user's objects.
            user.IPAddressLeases.AddressLeases.Clear();
            foreach (var lease in _ipAddressLeases.AddressLeases)
            {
                var ipAddressLease = new IPAddressLease
                {
                    FromDate = lease.FromDate,
                    ToDate = lease.ToDate,
                    IPAddress = lease.IPAddress
                };
                user.IPAddressLeases.AddressLeases.Add(ipAddressLease);
            }
        }

        /// <summary>
        /// Returns a new list of the Group behind each UIGroup, in the order shown in the list box.
        /// </summary>
        public List<Group> GetUserGroups()
        {
            return Groups.Select(a => a.Group).ToList();
        }
        
        /// <summary>
        /// SetPhoto and Button_Click set this flag, and SetUserData reads it to decide whether to
        /// re-encode the photo.
        /// </summary>
        public bool IsImageChanged { get; private set; }

        /// <summary>
        /// The flag is reset first, so a null image leaves it false and leaves the previous picture
        /// shown. A non-null image fills both image controls and enables the photo tooltip.
        /// </summary>
        void SetPhoto(ImageSource image)
        {
            IsImageChanged = false;
            if (image == null)
                return;
            photoImage.Source = image;
            largePhotoImage.Source = image;
            ToolTipService.SetIsEnabled(photoImage, true);
            IsImageChanged = true;
        }

        void RemoveGroupCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (groupsListBox.SelectedItem == null)
            {
                e.CanExecute = false;
                return;
            }
            var selectedGroup = groupsListBox.SelectedItem as UIGroup;
            if (selectedGroup == null)
            {
                e.CanExecute = false;
                return;
            }
            // Removal is blocked only when all three hold: the group is a system group, its ID is
            // the administrators group, and the user name box is disabled (a system user). For
            // example, a system user cannot leave the administrators group but can leave any other
            // group.
            e.CanExecute = !selectedGroup.Group.IsSystemGroup || selectedGroup.Group.ID != UsersAuthServerOptions.Group_Administrators || userNameTextBox.IsEnabled;
        }

        void RemoveGroupCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (MessageBox.Show(this, TranslationManager.Instance.Translate("AddEditUserWindow.DeleteUserFromGroupConfirmation"), TranslationManager.Instance.Translate("Confirmation"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            // The removal uses whatever is selected when the user confirms.
            var selectedGroup = groupsListBox.SelectedItem as UIGroup;
            Groups.Remove(selectedGroup);
        }

        /// <summary>
        /// Uses _usersAuthServerAPIObject without a null test. It is reached through the groups
        /// tab, which the constructor collapses when that object is null.
        /// </summary>
        void AddGroupCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var dlg = new SelectUserGroupWindow(_usersAuthServerAPIObject.UsersAuthServerAPI) {Owner = this};
            if (dlg.ShowDialog() != true)
                return;
            var selectedGroup = dlg.SelectedGroup;
            if (selectedGroup == null)
                return;
            // Groups are matched by ID. If the chosen group is already listed, its entry is
            // selected instead of adding a duplicate.
            var sameGroups = from userGroup in Groups
                             where userGroup.Group.ID == selectedGroup.Group.ID
                             select userGroup;
            if (sameGroups.Count() > 0)
            {
                groupsListBox.SelectedItem = sameGroups.First();
                return;
            }
            Groups.Add(selectedGroup);
            groupsListBox.SelectedItem = selectedGroup;
        }

        /// <summary>
        /// Lets the user pick a picture file. The translated "AddEditUserWindow.Pictures" string is
        /// used as the file type filter.
        /// </summary>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Filter = TranslationManager.Instance.Translate("AddEditUserWindow.Pictures")
            };
            if (dlg.ShowDialog() != true)
                return;

            // The picked file is shown in both image controls, and IsImageChanged is set, so
            // SetUserData encodes the new picture into user.Photo.
            photoImage.Source = BitmapFrame.Create(new Uri(dlg.FileName));
            largePhotoImage.Source = photoImage.Source;
            ToolTipService.SetIsEnabled(photoImage, true);
            IsImageChanged = true;
        }

        /// <summary>
        /// Accepting needs a non-blank first or last name and matching passwords. Setting
        /// DialogResult to true closes the modal dialog with success.
        /// </summary>
        void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            // Trim makes a name made only of spaces count as empty. Only one of the two names is
            // required.
            if (firstNameTextBox.Text.Trim() == string.Empty && lastNameTextBox.Text.Trim() == string.Empty)
            {
                MessageBox.Show(Application.Current.MainWindow, TranslationManager.Instance.Translate("AddEditUserWindow.FillFirstOrLast"), TranslationManager.Instance.Translate("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                tabControl.SelectedIndex = 0;
                firstNameTextBox.Focus();
                return;
            }

            if (passwordTextBox.Password != rePasswordTextBox.Password)
            {
                MessageBox.Show(Application.Current.MainWindow, TranslationManager.Instance.Translate("AddEditUserWindow.EqualPassword"), TranslationManager.Instance.Translate("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                // On a mismatch, the window switches to the second tab and clears both password
                // boxes, so both must be typed again.
                tabControl.SelectedIndex = 1;
                passwordTextBox.Password = string.Empty;
                rePasswordTextBox.Password = string.Empty;
                passwordTextBox.Focus();
                return;
            }

            DialogResult = true;
        }

        /// <summary>
        /// The getter returns the SID kept in the text box's Tag. The setter also sets the box's
        /// Text to a readable name.
        /// </summary>
        string ADAccount
        {
            get { return adAccountTextBox.Tag as string; }
            set
            {
                adAccountTextBox.Tag = value;
                // For null or empty values the Tag is updated, but Text keeps whatever it showed
                // before.
                if (string.IsNullOrEmpty(value))
                    return;

                try
                {
                    var directoryEntry = new DirectoryEntry(string.Empty);
                    // The LDAP filter matches a user object whose objectSID equals the stored
                    // value. The search covers the whole subtree under the entry.
                    var dSearch = new DirectorySearcher(directoryEntry)
                    {
                        Filter = "(&(objectcategory=user)(objectSID=" + value + "))",
                        SearchScope = SearchScope.Subtree
                    };
                    dSearch.PropertiesToLoad.Add("cn");
                    dSearch.PropertiesToLoad.Add("displayname");
                    dSearch.PropertiesToLoad.Add("objectsid");
                    var searchResult = dSearch.FindOne();
                    if (searchResult != null)
                    {
                        // The display name is preferred. If it comes back empty, the common name
                        // (cn) is used instead.
                        var name = SelectADUserWindow.GetProperty(searchResult, "displayname");
                        if (name == string.Empty)
                            name = SelectADUserWindow.GetProperty(searchResult, "cn");
                        adAccountTextBox.Text = name;
                    }
                    else
                    {
                        // If no match is found, or any exception is thrown (for example, no domain
                        // is reachable), the raw SID is shown instead.
                        adAccountTextBox.Text = value;
                    }
                }
                catch (Exception)
                {
                    adAccountTextBox.Text = value;
                }
            }
        }

        /// <summary>
        /// These are the group memberships being edited. GetUserData fills them, the group commands
        /// change them, and GetUserGroups reads them out.
        /// </summary>
        public ObservableCollection<UIGroup> Groups { get; private set; }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.HideMinimizeAndMaximizeButtons();
        }

        void selectADAccountButton_Click(object sender, RoutedEventArgs e)
        {
           // The SID of the chosen directory user is assigned through ADAccount, whose setter
           // looks up and shows the account's name.
           var dlg = new SelectADUserWindow {Owner = this};
            if (dlg.ShowDialog() != true)
                return;
            var selectedUser = dlg.SelectedUser;
            ADAccount = selectedUser.SID;
        }

        /// <summary>
        /// A double-click runs the modify command only when it can execute, that is, when a lease
        /// row is selected.
        /// </summary>
        void IpAddressesListView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_modifyIPAddressLease.CanExecute(null, this))
                _modifyIPAddressLease.Execute(null, null);
        }
    }

    #region "IPAddressLeaseSorter Class"
    /// <summary>
    /// Orders leases by FromDate, earliest first, with leases that have no FromDate placed before
    /// all dated ones. For example, null, 1 March and 5 January sort as null, 5 January, 1 March.
    /// Items that are not leases compare as equal.
    /// </summary>
    public class IPAddressLeaseSorter : System.Collections.IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            if (!(x is IPAddressLease))
                return 0;
            if (!(y is IPAddressLease))
                return 0;
            if ((x as IPAddressLease).FromDate == null && (y as IPAddressLease).FromDate == null)
                return 0;
            if ((x as IPAddressLease).FromDate == null)
                return -1;
            if ((y as IPAddressLease).FromDate == null)
                return 1;
            return DateTime.Compare((x as IPAddressLease).FromDate.Value, (y as IPAddressLease).FromDate.Value);
        }

        #endregion
    }
    #endregion

    #region "Group Class"
    /// <summary>
    /// A new group starts with ID -1, an empty name, no system flag and empty Users and Rights
    /// collections. The collections can be changed but not replaced.
    /// </summary>
    [Serializable]
    public class Group
    {
        public Group()
        {
            ID = -1;
            IsSystemGroup = false;
            Name = string.Empty;
            Users = new ObservableCollection<User>();
            Rights = new ObservableCollection<AccessRight>();
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public bool IsSystemGroup { get; set; }

        public ObservableCollection<User> Users { get; private set; }

        public ObservableCollection<AccessRight> Rights { get; private set; }

    }
    #endregion
    
    #region "IPAddressLeases Class"
    /// <summary>
    /// Wraps the observable lease collection that the lease list view binds to directly. Add always
    /// appends the lease and always returns true.
    /// </summary>
    [Serializable]
    public class IPAddressLeases
    {
        readonly ObservableCollection<IPAddressLease> _addressLeases = new ObservableCollection<IPAddressLease>();
        public ObservableCollection<IPAddressLease> AddressLeases
        {
            get { return _addressLeases; }
        }

        public bool Add(IPAddressLease ipAddressLease)
        {
            _addressLeases.Add(ipAddressLease);
            return true;
        }

        public void DeleteIPAddressLease(IPAddressLease ipAddressLeaseToDelete)
        {
            // Null leases and leases not in the collection are ignored, so a stale selection does
            // nothing.
            if (ipAddressLeaseToDelete == null)
                return;
            if (_addressLeases.IndexOf(ipAddressLeaseToDelete) == -1)
                return;
            _addressLeases.Remove(ipAddressLeaseToDelete);
        }
    }
    #endregion
}
