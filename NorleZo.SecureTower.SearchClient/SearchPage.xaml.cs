/*
 * Hosts the simple-search page: a query box, a set of search areas and a time-range menu whose
 * choice is kept in user preferences. Pressing Enter or the search button raises one routed
 * command. Its CanExecute handler enables it only for a connected server, non-empty text and a
 * selected area. Its Execute handler turns the page state into an advanced search request and
 * hands it to the main window. The time choice lives in _searchTimeInterval, a 1-based menu
 * position that MenuItem_Checked writes and ExecuteSearchCommand reads. Dispose detaches the page
 * from the translation manager's LanguageChanged event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    ///     Interaction logic for SearchPage.xaml
    /// </summary>
    public partial class SearchPage : IDisposable
    {
        /// <summary>
        /// The Enter key gesture and the search button share this routed command, which is bound in
        /// this page's CommandBindings, so both go through the same Execute and CanExecute
        /// handlers.
        /// </summary>
        private readonly RoutedUICommand _searchCommand;
    	private readonly ClientMainWindow _mainWindow;
        private readonly ContextMenu _selectTimeContextMenu;

        /// <summary>
        /// A 1-based index into the time context menu's items, from 1 to 5; values 1 to 4 narrow
        /// the request's dates, and 5 leaves the dates as the request generator set them.
        /// </summary>
        private int _searchTimeInterval;

        public SearchPage(ClientMainWindow mainWindow)
        {
            InitializeComponent();

            _searchCommand = new RoutedUICommand("Search", "search", typeof (SearchPage));
            _searchCommand.InputGestures.Add(new KeyGesture(Key.Enter));
            CommandBindings.Add(new CommandBinding(_searchCommand, ExecuteSearchCommand,
                                                   CanExecuteSearchCommand));

            searchButton.Command = _searchCommand;

            _mainWindow = mainWindow;
            searchComboBox.DataContext = _mainWindow.SearchServer;
            advancedSearchTextBlock.DataContext = _mainWindow.SearchServer;
            _selectTimeContextMenu = Resources["selectTimeContextMenu"] as ContextMenu;

            // Search areas are built lazily in searchComboBox_Loaded once the server is connected;
            // this flag records whether that has happened.
            IsSearchAreasChecked = false;
            TranslationManager.Instance.LanguageChanged += LanguageChanged;

            // Called once directly so the stored interval is applied and one menu item is checked
            // before any language change occurs.
            LanguageChanged(null, null);
        }

        private void LanguageChanged(object sender, EventArgs e)
        {
            if (_selectTimeContextMenu != null)
            {
                try
                {
                    // A missing preference or unparsable text lands in the catch, so any read
                    // failure falls back to 5.
                    _searchTimeInterval = int.Parse(UserPreferences.Preferences["SimpleSearch"].
                                                        GetStringAttribute("SearchInterval"));
                }
                catch (Exception)
                {
                    _searchTimeInterval = 5;
                }
                
                // Out-of-range stored values also become 5; a stored 0 gives 5 and menu index 4,
                // while a stored 3 selects index 2.
                if (_searchTimeInterval < 1 || _searchTimeInterval > 5)
                {
                    _searchTimeInterval = 5;
                }

                var item = _selectTimeContextMenu.Items[_searchTimeInterval - 1] as MenuItem;
                if (item != null)
                {
                    // Reuses the check handler so the other items are cleared and the value is
                    // written back to preferences, which replaces a bad stored value with the
                    // normalized one.
                    MenuItem_Checked(item, null);
                    searchIntervalInternalTextBlock.Text = (string)item.Header;
                }
            }
        }

        private void ExecuteSearchCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var advancedSearchRequest = new SearchServerAPI.AdvancedSearchRequestGenerator(
                _mainWindow.SearchServer.Indexes)
                           {
                               SearchInFiles = availableSearchAreas.IsFilesAreaChecked,
                               SearchInMail = availableSearchAreas.IsMailAreaChecked,
                               SearchInMessengers = availableSearchAreas.IsMessengersAreaChecked,
                               SearchInWeb = availableSearchAreas.IsWebAreaChecked,
                               QueryString = searchComboBox.Text.Trim()
                           };

            // For case 3 run on the 10th at 15:00, FromDate is the 3rd at 00:00 and ToDate is the
            // 10th at 23:59:59.999, so today is included up to its last millisecond; case 5
            // matches no branch and sets no dates.
            switch (_searchTimeInterval)
            {
                case 1:
                    advancedSearchRequest.FromDate = DateTime.Now.Date;
                    advancedSearchRequest.ToDate = DateTime.Now.Date +
                                  new TimeSpan(0, 23, 59, 59, 999);
                    break;

                case 2:
                    advancedSearchRequest.FromDate = DateTime.Now.Date.AddDays(-1);
                    advancedSearchRequest.ToDate = DateTime.Now.Date +
                                  new TimeSpan(0, 23, 59, 59, 999);
                    break;

                case 3:
                    advancedSearchRequest.FromDate = DateTime.Now.Date.AddDays(-7);
                    advancedSearchRequest.ToDate = DateTime.Now.Date +
                                  new TimeSpan(0, 23, 59, 59, 999);
                    break;

                case 4:
                    advancedSearchRequest.FromDate = DateTime.Now.Date.AddDays(-30);
                    advancedSearchRequest.ToDate = DateTime.Now.Date +
                                  new TimeSpan(0, 23, 59, 59, 999);
                    break;
            }

            // Whatever AddQuery does to the box, the untrimmed text the user typed is written back
            // afterwards.
            var text = searchComboBox.Text;
            SearchQueryCollection.Instance.AddQuery(searchComboBox.Text.Trim());
            searchComboBox.Text = text;

            // The query is recorded in history before this check, so it is kept even when no area
            // is selected and the areas are only blinked instead of searched.
            if (!advancedSearchRequest.SearchInFiles && !advancedSearchRequest.SearchInMail && !advancedSearchRequest.SearchInMessengers && !advancedSearchRequest.SearchInWeb)
            {
                availableSearchAreas.BlinkAreas();
                return;
            }

            _mainWindow.ExecuteSearch(advancedSearchRequest, null);
        }

        private void CanExecuteSearchCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_mainWindow == null)
            {
                e.CanExecute = false;
                return;
            }

            // Non-short-circuit & evaluates all three conditions; the command is enabled only when
            // the server is connected, the trimmed text is non-empty and at least one area is
            // selected.
            e.CanExecute = _mainWindow.SearchServer.IsConnected &
                           searchComboBox.Text.Trim() != string.Empty & 
                           availableSearchAreas.IsAnySearchAreaSelected; 
        }

        private void searchComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on every load, before the early returns, so the user can type at once.
            Keyboard.Focus(searchComboBox);
            searchComboBox.Focus();

            if (IsSearchAreasChecked)
            {
                return;
            }

            // When the server is not connected the flag stays false, so the next Loaded event
            // tries again.
            if (_mainWindow.SearchServer.IsConnected == false)
            {
                return;
            }

            BuildAvailableSearchAreas();
            IsSearchAreasChecked = true;
        }

        public void BuildAvailableSearchAreas()
        {
            availableSearchAreas.InitAvailableSearchAreas(_mainWindow.SearchServer.Indexes);
            availableSearchAreas.IsSearchAreaTextVisible = true;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            _mainWindow.OpenAdvancedSearch(true);
        }

        #region Time selecting

        public bool IsSearchAreasChecked { get; set; }

        private void SelectTime_Click(object sender, RoutedEventArgs e)
        {
            // The menu is looked up in resources again; if the resource is missing, the click does
            // nothing.
            var contextMenu = Resources["selectTimeContextMenu"] as ContextMenu;
            if (contextMenu == null)
            {
                return;
            }

            // Anchors the menu under the interval text block rather than at the mouse position,
            // then opens it.
            contextMenu.PlacementTarget = searchIntervalTextBlock;
            contextMenu.Placement = PlacementMode.Bottom;
            ContextMenuService.SetPlacement(searchIntervalTextBlock, PlacementMode.Bottom);
            contextMenu.IsOpen = true;
        }

        private void MenuItem_Checked(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem == null)
            {
                return;
            }

            // The clicked item is checked before the others are cleared, so if MenuItem_Unchecked
            // runs for those items it finds a checked item and leaves them unchecked.
            menuItem.IsChecked = true;

            var menu = menuItem.Parent as ContextMenu;
            if (menu == null)
            {
                return;
            }

            // foreach casts each entry to MenuItem, so the menu is expected to hold only MenuItem
            // entries.
            foreach(MenuItem item in menu.Items)
            {
                if (item != menuItem)
                {
                    item.IsChecked = false;
                }
            }

            // The item's position in the menu becomes the interval: the third item gives 3, which
            // is stored as SearchInterval and read back by LanguageChanged.
            _searchTimeInterval = menu.Items.IndexOf(menuItem) + 1;
            searchIntervalInternalTextBlock.Text = (string)menuItem.Header;

            UserPreferences.Preferences["SimpleSearch"].SetAttribute("SearchInterval", _searchTimeInterval);
        }

        #endregion
        public void Dispose()
        {
            // Removes the handler from the singleton's event, which would otherwise keep a
            // reference to this page and keep calling it.
            TranslationManager.Instance.LanguageChanged -= LanguageChanged;
        }

        private void MenuItem_Unchecked(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem == null)
            {
                return;
            }

            var menu = menuItem.Parent as ContextMenu;
            if (menu == null)
            {
                return;
            }

            bool isOtherItemChecked = false;
            foreach (MenuItem item in menu.Items)
            {
                if (item != menuItem && item.IsChecked)
                {
                    isOtherItemChecked = true;
                    break;
                }
            }

            // When no other item is checked, the item is checked again, so the menu is not left
            // without a checked time choice.
            if (!isOtherItemChecked)
            {
                menuItem.IsChecked = true;
            }
        }

        
    }
}
