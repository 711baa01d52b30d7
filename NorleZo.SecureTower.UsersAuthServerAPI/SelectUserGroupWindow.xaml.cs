/*
 * Dialog that lets the caller pick one group from the server. The constructor loads every group
 * into UIGroup wrappers once, binds them and wires the accept command. The OK button and a
 * double-click both run that command, which closes the dialog with a true result so the caller can
 * read SelectedGroup.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    /// <summary>
    /// Interaction logic for SelectUserGroupWindow.xaml
    /// </summary>
    public partial class SelectUserGroupWindow : Window
    {
        private readonly IUsersAuthServerAPI _usersAuthServerAPI;
        /// <summary>
        /// Carries no display text. It is bound to this window's CommandBindings and to the accept
        /// button, whose enabled state follows AcceptCommandCanExecute.
        /// </summary>
        private readonly RoutedUICommand _acceptCommand = new RoutedUICommand(string.Empty, "Accept", typeof(SelectUserGroupWindow));

        private readonly IList<UIGroup> _userGroups = new List<UIGroup>();
        public SelectUserGroupWindow(IUsersAuthServerAPI usersAuthServerAPI)
        {
            InitializeComponent();

            _usersAuthServerAPI = usersAuthServerAPI;
            // Groups are loaded once here and, unlike the user list, are kept in server order
            // rather than sorted.
            RefreshGroups();
            SetGroupsItemSource();

            CommandBindings.Add(new CommandBinding(_acceptCommand, AcceptCommandExecute, AcceptCommandCanExecute));
            acceptButton.Command = _acceptCommand;
        }

        public UIGroup SelectedGroup
        {
            get
            {
                return groupsListView.SelectedItem as UIGroup;
            }
        }

        private void AcceptCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = groupsListView.SelectedItem != null;
        }

        private void AcceptCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.HideMinimizeAndMaximizeButtons();
        }

        private void SetGroupsItemSource()
        {
            groupsListView.ItemsSource = null;

            var filterText = filterTextBox.Text;
            // Whitespace-only text shows all groups; other text matches any part of the name,
            // ignoring case but without trimming.
            if (filterText.Trim() == string.Empty)
                groupsListView.ItemsSource = _userGroups;
            else
            {
                var list = _userGroups.Where(userGroup => userGroup.Name.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) != -1);
                groupsListView.ItemsSource = list;
            }

            if (groupsListView.Items.Count > 0)
            {
                groupsListView.SelectedItem = groupsListView.Items[0];
                groupsListView.ScrollIntoView(groupsListView.Items[0]);
            }
        }

        private void RefreshGroups()
        {
            try
            {
                _userGroups.Clear();
                ObservableCollection<Group> groups = _usersAuthServerAPI.Groups.AllGroups();
                if (groups == null)
                    return;

                foreach (var g in groups)
                    _userGroups.Add(new UIGroup(g));
            }
            catch (Exception e)
            {
                // Any failure while loading, including a null API, is shown as a message and
                // leaves the list empty or partly filled.
                MessageBox.Show(e.Message);
            }
        }

        private void filterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetGroupsItemSource();
        }

        private void groupsListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _acceptCommand.Execute(null, this);
        }
    }
}
