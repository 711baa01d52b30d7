/*
 * Lets the user pick one directory account from a filterable list. The constructor loads every
 * object of category user from the default directory once and binds that list. Each change to the
 * filter text rebinds the view to the matching subset and selects its first row. The accept
 * command is enabled only while a row is selected, and it closes the dialog with DialogResult
 * true. A double-click runs the same command, and callers read SelectedUser after the dialog
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.DirectoryServices;
using System.Security.Principal;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
	/// <summary>
	/// Interaction logic for SelectADUserWindow.xaml
	/// </summary>
	public partial class SelectADUserWindow : Window
	{
        /// <summary>
        /// Has empty text and the name "Accept"; the constructor binds it to the window and assigns
        /// it to the accept button.
        /// </summary>
        private readonly RoutedUICommand _acceptCommand = new RoutedUICommand(String.Empty, "Accept", typeof(SelectADUserWindow));

		public SelectADUserWindow()
		{
			this.InitializeComponent();

		    // The user list must be filled before SetUsersItemSource binds it; otherwise the view
		    // would start out empty.
		    RefreshUsers();

		    SetUsersItemSource();

            this.CommandBindings.Add(new CommandBinding(_acceptCommand, AcceptCommandExecute, AcceptCommandCanExecute));
            acceptButton.Command = _acceptCommand;
		}

        public ADUser SelectedUser
        {
            get
            {
                return usersListView.SelectedItem as ADUser;
            }
        }

        private void AcceptCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF queries this again whenever input changes; an empty filtered list leaves nothing
            // selected, which disables the button.
            e.CanExecute = (usersListView.SelectedItem != null);
        }

        private void AcceptCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void SetUsersItemSource()
        {
            usersListView.ItemsSource = null;

            string filterText = filterTextBox.Text;

            // A filter of only spaces counts as empty, but a non-blank filter is matched
            // untrimmed, so "ann " needs a trailing space in the name.
            if (filterText.Trim() == String.Empty)
            {
                usersListView.ItemsSource = _ADUsers;
            }
            else
            {
                // Case-insensitive substring match on DisplayName: the filter "iv" matches "Ivan
                // Petrov" at index 0. The query is lazy, so the list view evaluates it against
                // _ADUsers.
                IEnumerable<ADUser> users = _ADUsers.Where(user => user.DisplayName.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) != -1);
                usersListView.ItemsSource = users;
            }

            // Selecting the first match after every filter change keeps the accept command enabled
            // whenever any row is shown.
            if (usersListView.Items.Count > 0)
            {
                usersListView.SelectedItem = usersListView.Items[0];
                usersListView.ScrollIntoView(usersListView.Items[0]);
            }
        }

        public static String GetProperty(SearchResult searchResult, String PropertyName)
        {
            // Returns the first value of a possibly multi-valued attribute, or an empty string
            // when the result lacks it; callers treat an empty string as missing.
            if (searchResult.Properties.Contains(PropertyName))
            {
                return searchResult.Properties[PropertyName][0].ToString();
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Filled once by RefreshUsers; each filter pass reads from this list and never changes it.
        /// </summary>
        private readonly IList<ADUser> _ADUsers = new List<ADUser>();

	    private void RefreshUsers()
	    {
            try
            {
                // Cursor
                Mouse.OverrideCursor = Cursors.Wait;

                _ADUsers.Clear();
                
                // An empty path binds to the default domain of the current user's logon.
                DirectoryEntry directoryEntry = new DirectoryEntry(String.Empty);

                DirectorySearcher directorySearcher = new DirectorySearcher(directoryEntry);
                // Subtree scope searches the whole tree below the root, and only the five
                // attributes added below come back in each result.
                directorySearcher.Filter = "(objectcategory=user)";
                directorySearcher.SearchScope = SearchScope.Subtree;

                directorySearcher.PropertiesToLoad.Add("cn");
                directorySearcher.PropertiesToLoad.Add("displayname");
                directorySearcher.PropertiesToLoad.Add("mail");
                directorySearcher.PropertiesToLoad.Add("description");
                directorySearcher.PropertiesToLoad.Add("objectsid");

                SearchResultCollection searchResultCollection = directorySearcher.FindAll();

                foreach (SearchResult searchResult in searchResultCollection)
                {
                    // SID
                    Object SID = searchResult.Properties["objectsid"][0];
                    // objectSid is stored as binary; SecurityIdentifier parses it from offset 0,
                    // and ToString gives the textual S-1-... form. Any exception here or elsewhere
                    // stops the loop, keeps the users already added and shows the message.
                    String SIDString = (new SecurityIdentifier(SID as Byte[], 0)).ToString();

                    // DisplayName
                    String DisplayName = GetProperty(searchResult, "displayname");

                    // Accounts without a display name fall back to their cn, so the filter always
                    // has a name to match against.
                    if (DisplayName == String.Empty)
                        DisplayName = GetProperty(searchResult, "cn");


                    _ADUsers.Add(new ADUser(DisplayName, GetProperty(searchResult, "mail"), GetProperty(searchResult, "description"),
                                               SIDString));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            Mouse.OverrideCursor = null;
	    }

        private void Window_Loaded(object sender, RoutedEventArgs e) { this.HideMinimizeAndMaximizeButtons(); }
        private void filterTextBox_TextChanged(object sender, TextChangedEventArgs e) { SetUsersItemSource(); }
        private void usersListView_MouseDoubleClick(object sender, MouseButtonEventArgs e) { _acceptCommand.Execute(null, this); }
    }
}
