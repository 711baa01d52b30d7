/*
 * Runs the client's main window, which connects to the security center, users-auth and search
 * servers and shows each activity as a closable tab: start page, searches, results, user activity,
 * security-center management and document viewers. Menu items, toolbar buttons, key gestures,
 * viewer-plugin commands and a custom window message lead into the Add...Page methods, which build
 * a tab, add it to tabControl and select it when asked or when it is the only tab. Connecting goes
 * through a ProgressWindow that calls ConnectToServer, which marshals tab changes onto the
 * dispatcher and then opens any document link held in NeedShowDocumentAtStartup. Preferences are
 * read in the constructor and LoadSettings and written by SaveSettings on closing and on menu
 * toggles. Each opened document is moved to the front of a recent-documents list that is capped
 * and rebuilt into a menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.IO;
using System.Reflection;
using System.Threading;
using System.ComponentModel;

using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.SecurityCenterServerAPI;
using NorleZo.SecureTower.UICommonParts;
using NorleZo.SecureTower.Wpf.Controls;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.PriteTec;
using NorleZo.SecureTower.UIComponents;
using NorleZo.SecureTower.ViewerPluginInterface;
using NorleZo.SecureTower.UsersAuthServerAPI;
using NorleZo.SecureTower.InterfaceDeclarations;
using NorleZo.SecureTower.UserResolveManager;
using NorleZo.SecureTower.MultiLanguage;

using TabItem = NorleZo.SecureTower.Wpf.Controls.TabItem;

namespace NorleZo.SecureTower.SearchClient
{
	/// <summary>
	/// Interaction logic for ClientMainWindow.xaml
	/// </summary>
	public partial class ClientMainWindow : Window, INotifyPropertyChanged
	{
		/// <summary>
		/// Cap on the recent-documents list; after a new entry is inserted at the front,
		/// AddResultPage removes everything from this index on, so with 11 entries RemoveRange(10,
		/// 1) drops the oldest one.
		/// </summary>
		private const int _maxRecentDocuments = 10;
		#region Private fields
		/// <summary>
		/// Stored in the Tag of a document-viewer tab. AddResultPage matches DocumentID to find a
		/// tab that already shows the document, and tabControl_TabItemClosed disposes ViewerPlugin
		/// and, when it owns a search session, SearchDocument. Other tabs carry no such Tag, so the
		/// "as" casts on them yield null.
		/// </summary>
		private class TabInformationStorage
		{
			public IViewerPlugin ViewerPlugin
			{
				get;
				set;
			}

			public string DocumentID
			{
				get;
				set;
			}

			public ISearchDocument SearchDocument
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Routed commands for menus, toolbar buttons and gestures; the constructor adds their key
		/// gestures and binds them at class level for every UIElement.
		/// </summary>
		private readonly RoutedUICommand _newSearchWindowCommand = new RoutedUICommand(string.Empty, "searchCommand", typeof(ClientMainWindow));
		private readonly RoutedUICommand _newAdvancedSearchWindowCommand = new RoutedUICommand(string.Empty, "advancedSearchCommand", typeof(ClientMainWindow));
		private readonly RoutedUICommand _newUserActivityWindowCommand = new RoutedUICommand(string.Empty, "userActivityCommand", typeof(ClientMainWindow));
		private readonly RoutedUICommand _newManageSecurityCenterWindowCommand = new RoutedUICommand(string.Empty, "manageSecurityCenterCommand", typeof(ClientMainWindow));
		/// <summary>
		/// Created in the constructor rather than inline; the readonly field can still be assigned
		/// there.
		/// </summary>
		private readonly RoutedUICommand _connectToServerCommand;
		private readonly RoutedUICommand _optionsCommand = new RoutedUICommand(string.Empty, "optionsCommand", typeof(ClientMainWindow));
		private readonly RoutedUICommand _exitCommand;
		private readonly RoutedUICommand _helpCommand = new RoutedUICommand(string.Empty, "helpCommand", typeof(ClientMainWindow));
		private readonly RoutedUICommand _showAboutWindowCommand = new RoutedUICommand(string.Empty, "showAboutWindowCommand", typeof(ClientMainWindow));

		/// <summary>
		/// Created once in the constructor and never replaced; reconnecting calls Connect on this
		/// same instance, so controls whose DataContext is set to it keep working.
		/// </summary>
		private readonly SearchServerAPIClass _searchServer;
		/// <summary>
		/// Null while no security center connection exists; ConnectToServer sets it to null before
		/// each attempt, and IsConnectedToSecurityCenter plus the manage-security-center command
		/// read it.
		/// </summary>
		private ISecurityCenterServerAPI _securityCenterServerAPI = null;
		/// <summary>
		/// Backing field for IsAuthServerNotAvailableTextVisible; set true only after a connection
		/// in which the users-auth server could not be reached.
		/// </summary>
		private bool _isAuthServerNotAvailableTextVisible = false;
		/// <summary>
		/// Named mutex created owned when the window loads and closed when it unloads; its name
		/// comes from ProjectCommonInformation.
		/// </summary>
		private Mutex _startApplicationMutex = null;

		/// <summary>
		/// Most recent first; replaced from preferences in the constructor and kept in sync with
		/// the recent-documents menu and stored preferences by AddResultPage.
		/// </summary>
		private List<RecentDocument> _recentDocuments = new List<RecentDocument>();

		/// <summary>
		/// Commands registered with the plugin command manager in CreateViewerCommands; the fields
		/// keep the instances whose events point back to this window.
		/// </summary>
		private OpenDocumentViewerCommand _openDocumentCommand;
		private ExecuteSearchViewerCommand _executeSearchCommand;
		private CopyLinkToDocumentToClipboardCommand _copyLinkToDocumentToClipboardCommand;
		#endregion

		#region Public fields, properties
		/// <summary>
		/// Used as the window title and as the caption of every message box this window shows.
		/// </summary>
		public static string TitleString
		{
			get
			{
				return "NorleZo SecureTower Search Client";
			}
		}
		/// <summary>
		/// Document link to open once a connection completes. Window_Loaded and
		/// ExecutedConnectToServerCommand take the server name from it, ConnectToServer opens it
		/// and then resets it to null in its finally block, whether or not the connection
		/// succeeded.
		/// </summary>
		public static string NeedShowDocumentAtStartup
		{
			get;
			set;
		}

		/// <summary>
		/// Read-only access to the single search server client, used by pages and for the index
		/// list of new search requests.
		/// </summary>
		public SearchServerAPIClass SearchServer
		{
			get
			{
				return _searchServer;
			}
		}

		/// <summary>
		/// Replaced with a fresh instance on every ConnectToServer call, so callers should not keep
		/// an old reference across reconnects.
		/// </summary>
		public UsersAuthServerAPIObject UsersAuthServerAPIObject
		{
			get;
			private set;
		}

        //Current active server name
        public static string CurrentServerName
		{
			// Kept in preferences, not in a field; ConnectToServer first sets it empty and then to
			// the server name after each successful connection step, so it stays empty when none
			// of the steps succeed.
			get
			{
				return UserPreferences.Preferences["CurrentServer"].GetStringAttribute("Name");
			}
			set
			{
				UserPreferences.Preferences["CurrentServer"].SetAttribute("Name", value);
			}
		}

        //Last server names
        public IList<string> RecentServers
		{
			get
			{
                //Server names are stored in attributes with name 'ServerN'.
                var recentServers = new List<string>();
				// Names are read from attributes Server1 to Server5 of the RecentServers node, in
				// that order.
				ISettingsNode settingsNode = UserPreferences.Preferences["RecentServers"];

                const int maxServersCount = 5;
                // Reading stops at the first empty attribute: with Server1 "a", Server2 "b" and
                // Server3 empty, the result is ["a", "b"] and Server4 and Server5 are not read.
                for (int id = 1; id <= maxServersCount; ++id)
                {
                    string serverName = settingsNode.GetStringAttribute("Server" + id);
                    if (serverName == string.Empty)
                        break;
                    recentServers.Add(serverName);
                }

                return recentServers;
            }
            set
            {
                var storeToSettings = UserPreferences.Preferences["RecentServers"];

                // Writes value[0] to Server1, value[1] to Server2 and so on, at most five entries;
                // a longer list has its tail dropped.
                int recordsCount = Math.Min(value.Count, 5);
                for (int id = 1; id <= recordsCount; ++id)
                {
                    storeToSettings.SetAttribute("Server" + id, value[id-1]);
                }
            }
		}

		/// <summary>
		/// Raises PropertyChanged only when the value actually changes; the status-bar elements
		/// bind to it, and CanExecutedNewUserActivityWindowCommand disables the user-activity
		/// command while it is true.
		/// </summary>
		public bool IsAuthServerNotAvailableTextVisible
		{
			get
			{
				return _isAuthServerNotAvailableTextVisible;
			}
			set
			{
				if (this._isAuthServerNotAvailableTextVisible != value)
				{
					this._isAuthServerNotAvailableTextVisible = value;
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs("IsAuthServerNotAvailableTextVisible"));
				}
			}
		}

		/// <summary>
		/// Derived from the security center API field; ConnectToServer raises PropertyChanged for
		/// this name in its finally block so bindings refresh after each attempt.
		/// </summary>
		public bool IsConnectedToSecurityCenter
		{
			get
			{
				return (_securityCenterServerAPI != null);
			}
		}

		/// <summary>
		/// Static reference set by the constructor, so This returns the most recently constructed
		/// main window, or null before one exists.
		/// </summary>
		private static ClientMainWindow _this = null;
		public static ClientMainWindow This
		{
			get
			{
				return _this;
			}
		}
		#endregion

		/// <summary>
		/// Wires the window up: creates the search server, binds controls to it, registers every
		/// routed command with its gesture and handler, restores preferences and recent documents,
		/// and builds the language menu.
		/// </summary>
		public ClientMainWindow()
		{
			_this = this;
			_searchServer = new SearchServerAPIClass();

			InitializeComponent();

			// The named controls exist only after InitializeComponent, so their DataContext can be
			// set only here; these five read their values from the search server object.
			serverNameText.DataContext = _searchServer;
			serverText.DataContext = _searchServer;
			serverImage.DataContext = _searchServer;
			searchComboBox.DataContext = _searchServer;
			quickSearchButton.DataContext = _searchServer;

			// Ctrl+N. Registering the binding on UIElement makes the command handled from any
			// element, including controls inside tab pages; CommandTarget is set to the element
			// itself so CanExecute is evaluated from there.
			_newSearchWindowCommand.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
			CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(_newSearchWindowCommand, this.ExecutedNewSearchWindowCommand, this.CanExecutedNewSearchWindowCommand));
			this.newSearchWindowMenuItem.Command = _newSearchWindowCommand;
			this.newSearchWindowMenuItem.CommandTarget = this.newSearchWindowMenuItem;
			this.newSearchWindowButton.Command = _newSearchWindowCommand;
			this.newSearchWindowButton.CommandTarget = this.newSearchWindowButton;

			_newAdvancedSearchWindowCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control));
			// Ctrl+D. Reuses the new-search CanExecute handler, so advanced search is enabled
			// under the same rule: a connected search server.
			CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(_newAdvancedSearchWindowCommand, this.ExecutedNewAdvancedSearchWindowCommand, this.CanExecutedNewSearchWindowCommand));
			this.newAdvancedSearchWindowMenuItem.Command = _newAdvancedSearchWindowCommand;
			this.newAdvancedSearchWindowButton.Command = _newAdvancedSearchWindowCommand;

			_newUserActivityWindowCommand.InputGestures.Add(new KeyGesture(Key.U, ModifierKeys.Control));
			// Ctrl+U. Its CanExecute also needs the users-auth server to be available, tracked
			// through IsAuthServerNotAvailableTextVisible.
			CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(_newUserActivityWindowCommand, this.ExecutedNewUserActivityWindowCommand, this.CanExecutedNewUserActivityWindowCommand));
			this.userActivityWindowMenuItem.Command = _newUserActivityWindowCommand;
			this.userActivityWindowButton.Command = _newUserActivityWindowCommand;

			// No key gesture; enabled only while a security center API object exists.
			CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(_newManageSecurityCenterWindowCommand, this.ExecutedNewManageSecurityCenterWindowCommand, this.CanExecutedNewManageSecurityCenterWindowCommand));
			this.manageSecurityCenterMenuItem.Command = _newManageSecurityCenterWindowCommand;
			this.manageSecurityCenterWindowButton.Command = _newManageSecurityCenterWindowCommand;

			// Bound without a CanExecute handler; Window_Loaded also calls Execute on this command
			// directly when no automatic connection is started.
			_connectToServerCommand = new RoutedUICommand(string.Empty, "ConnectToServer", typeof(ClientMainWindow));
			CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(_connectToServerCommand, this.ExecutedConnectToServerCommand));
			this.connectToServerMenuItem.Command = _connectToServerCommand;
			this.connectServerButton.Command = _connectToServerCommand;

			// Alt+X closes the window, which runs Window_Closing and saves settings.
			_exitCommand = new RoutedUICommand("Exit", "Exit", typeof(ClientMainWindow));
			_exitCommand.InputGestures.Add(new KeyGesture(Key.X, ModifierKeys.Alt));
			CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(_exitCommand, this.ExecutedExitCommand));
			this.exitMenuItem.Command = _exitCommand;

			// F1 opens the help file; the handler is static because it uses no window state.
			_helpCommand.InputGestures.Add(new KeyGesture(Key.F1));
			CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(_helpCommand, ExecutedHelpCommand));
			this.helpMenuItem.Command = _helpCommand;

			CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(_showAboutWindowCommand, this.ExecutedShowAboutWindowCommand));
			this.showAboutWindowMenuItem.Command = _showAboutWindowCommand;

			// Ctrl+O opens the options dialog through ExecutedOpenCommand.
			_optionsCommand.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
			CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(_optionsCommand, this.ExecutedOpenCommand));
			this.optionsMenuItem.Command = _optionsCommand;

			this.Title = ClientMainWindow.TitleString;

			// These status-bar elements bind to IsAuthServerNotAvailableTextVisible on the window,
			// not to the search server.
			usersAuthServerNotAvailable.DataContext = this;
			usersAuthServerNotAvailableSeparator.DataContext = this;

			// Runs after the commands are wired so the restored toolbar and preview choices apply
			// to existing menu items.
			LoadSettings();

			// Recent documents are loaded before the menu is built; the list is later edited in
			// place by AddResultPage.
			_recentDocuments = UserPreferences.LoadRecentDocuments();
			FillMenuRecentDocuments(_recentDocuments);

			// Language choice falls back in order: the stored UILanguage preference, then the
			// setup language, then "English"; the match against available languages is
			// case-insensitive.
			string languageInEnglish = UserPreferences.Preferences["UILanguage"].GetStringAttribute("Language");
			if (languageInEnglish == string.Empty)
			{
				languageInEnglish = GlobalParameters.SetupLanguage;
				if (languageInEnglish == string.Empty)
					languageInEnglish = "English";
			}
			foreach (ITranslationLanguage language in TranslationManager.Instance.Languages)
			{
				// Each language becomes a checkable menu item whose Tag holds the English name;
				// LanguageMenuItemClick reads that Tag to switch language.
				MenuItem menuItem = new MenuItem{ IsCheckable = true};
				menuItem.Click += new RoutedEventHandler(LanguageMenuItemClick);

				StackPanel headerPanel = new StackPanel{ Orientation = Orientation.Horizontal};
				// An icon is added only when the language has an image path; it is shown at 16 by
				// 16 pixels before the language name.
				if (language.Image != string.Empty)
				{
					headerPanel.Children.Add(new Image{ Source = new BitmapImage(new Uri(language.Image, UriKind.RelativeOrAbsolute)), Width = 16, Height = 16 });
				}
				headerPanel.Children.Add(new TextBlock{ Text = language.Language, Margin = new Thickness(4, 0, 4, 0) });
				menuItem.Header = headerPanel;
				menuItem.Tag = language.LanguageInEnglish;
				// The matching language is checked and made current; when no language matches, no
				// item is checked and CurrentLanguage is not set here.
				if (string.Compare(language.LanguageInEnglish, languageInEnglish, true) == 0)
				{
					menuItem.IsChecked = true;
					TranslationManager.Instance.CurrentLanguage = language.LanguageInEnglish;
				}

				languagesMenuItem.Items.Add(menuItem);
			}
			TranslationManager.Instance.LanguageChanged += this.LanguageChanged;

			// The demo menu item is collapsed unless the build is a demo version.
			demoVersionMenuItem.Visibility = GlobalParameters.IsDemoVersion ? Visibility.Visible : Visibility.Collapsed;
		}

		#region Load & Save setting
		/// <summary>
		/// Startup sequence: create the mutex, add the start page, register viewer commands, switch
		/// rendering, then connect. A startup document link or a stored ConnectOnNextStartup of
		/// "True" leads to a direct connection through a progress window; otherwise the connect
		/// command opens the server dialog.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			_startApplicationMutex = new Mutex(true, ProjectCommonInformation.ClientApplicationStartMutexName);

			AddStartPage(true);
            CreateViewerCommands();

			// Sets software-only rendering for this window's HWND target; the source is null when
			// the window has no HWND yet.
			System.Windows.Interop.HwndSource source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
			if (source != null)
			{
				System.Windows.Interop.HwndTarget hwndTarget = source.CompositionTarget;
				hwndTarget.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
			}

			bool isConnectAutomatically = false;
			string serverNameToConnectAutomatically = string.Empty;
			try
			{
				// Any exception while reading the flag is logged and leaves automatic connection
				// off.
				isConnectAutomatically = (string.Compare(UserPreferences.Preferences["CurrentServer"].GetStringAttribute("ConnectOnNextStartup"), "True", true) == 0);
				if (isConnectAutomatically)
					serverNameToConnectAutomatically = UserPreferences.Preferences["CurrentServer"].GetStringAttribute("Name");
			}
			catch (Exception ex)
			{
				Log.MainLog.Warn("Can't get flag ConnectOnNextStartup:", ex);
			}

			// The demo build connects to localhost regardless of stored preferences.
			if (GlobalParameters.IsDemoVersion)
			{
				serverNameToConnectAutomatically = "localhost";
				isConnectAutomatically = true;
			}

			bool isConnectionStarted = false;
			// Example: with a startup link but ConnectOnNextStartup false, the server name stays
			// empty, no progress window starts, and the connect command is run instead, which
			// takes the server from the link in its own else branch.
			if (!string.IsNullOrEmpty(NeedShowDocumentAtStartup) || isConnectAutomatically)
			{
				if (!string.IsNullOrEmpty(serverNameToConnectAutomatically))
				{
					string server = serverNameToConnectAutomatically;
					if (!string.IsNullOrEmpty(NeedShowDocumentAtStartup))
					{
						try
						{
							string indexID;
							string documentID;
							// Overwrites server with the first part of the link; a malformed link
							// shows its message and returns, skipping the connection and, in the
							// demo build, the nag screen.
							ParseOpenDocumentID(NeedShowDocumentAtStartup, out server, out indexID, out documentID);
						}
						catch (ApplicationException ex)
						{
							MessageBox.Show(this, ex.Message, ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
							return;
						}
					}

					// ConnectToServerAsync receives the server name as its first parameter when
					// the progress window runs it.
					ProgressWindow progressWindow = new ProgressWindow(new ProgressWindow.WorkDelegate(this.ConnectToServerAsync), server);
					progressWindow.Owner = this;
					progressWindow.InformationText = string.Format(TranslationManager.Instance.Translate("Client.MainWindow.MessageConnectingToTheServer"), server);
					progressWindow.Start();
					isConnectionStarted = true;
				}
			}

			// Without a started connection, the connect command runs with this window as its
			// target.
			if (!isConnectionStarted)
				this._connectToServerCommand.Execute(sender, this);

			if (GlobalParameters.IsDemoVersion)
			{
				// Shown modally after the connection has been started.
				NagScreenWindow window = new NagScreenWindow{ Owner = this, Title = ClientMainWindow.TitleString };
				window.ShowDialog();
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Preferences are written on every close, including closes triggered by the Exit
			// command.
			this.SaveSettings();
		}

		private void MainClientWindow_Unloaded(object sender, RoutedEventArgs e)
		{
			// Releases the mutex handle created in Window_Loaded.
			_startApplicationMutex.Close();
		}
		#endregion

		/// <summary>
		/// The options window loads its own settings before showing; they are saved only when the
		/// dialog returns true, and a cancel or null result leaves them as they were.
		/// </summary>
		private void ExecutedOpenCommand(object sender, ExecutedRoutedEventArgs e)
		{
			OptionsWindow window = new OptionsWindow{ Owner = this};
			window.LoadSettings();
			if (!window.ShowDialog().GetValueOrDefault())
				return;

			window.SaveSettings();
		}

		private static void ExecutedHelpCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// The help PDF is expected next to the entry assembly and is opened through
			// ProcessEx.StartEx.
			string helpFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "NorleZo SecureTower Client.pdf");
			ProcessEx.StartEx(helpFilePath);
		}

		private void CanExecutedNewSearchWindowCommand(object sender, CanExecuteRoutedEventArgs e)
		{
			// New search and advanced search are enabled only while the search server reports a
			// connection.
			e.CanExecute = (_searchServer != null) && _searchServer.IsConnected;
		}

		private void CanExecutedNewUserActivityWindowCommand(object sender, CanExecuteRoutedEventArgs e)
		{
			// User activity needs both the search server connection and a reachable users-auth
			// server.
			e.CanExecute = (_searchServer != null) && _searchServer.IsConnected && !IsAuthServerNotAvailableTextVisible;
		}

		private void CanExecutedNewManageSecurityCenterWindowCommand(object sender, CanExecuteRoutedEventArgs e)
		{
			// Managing the security center is enabled only while a security center API object
			// exists.
			e.CanExecute = (_securityCenterServerAPI != null);
		}

		/// <summary>
		/// Restores window placement, query history, toolbar visibility and preview settings;
		/// SaveSettings writes the same keys with the same codes.
		/// </summary>
		private void LoadSettings()
		{
			UserPreferences.Preferences.RestoreWindowState(this);
			SearchQueryCollection.Instance.Clear();
			string searchQueryCollection = UserPreferences.Preferences["SearchQueryCollection"].GetAttribute("SearchQueryCollection") as string;
			if (searchQueryCollection != null)
			{
				// The history is stored as one string joined by "|||"; empty pieces are dropped,
				// so "a||||||b" reloads as ["a", "b"].
				string[] split = searchQueryCollection.Split(new string[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);
				split.ToList().ForEach(delegate(string n) { SearchQueryCollection.Instance.Add(n); });
			}

			ISettingsNode settingsNode = UserPreferences.Preferences["UserSettings"];
			string s = settingsNode.GetStringAttribute("IsStandardToolBarVisible");
			// A toolbar is shown unless its stored value is exactly "0", so a missing attribute
			// means visible.
			if (string.IsNullOrEmpty(s) || s != "0")
			{
				standardToolbarMenuItem.IsChecked = true;
			}
			else
			{
				standardToolbarMenuItem.IsChecked = false;
			}
			s = settingsNode.GetStringAttribute("IsQuickSearchToolBarVisible");
			if (string.IsNullOrEmpty(s) || s != "0")
			{
				quickSearchToolBarMenuItem.IsChecked = true;
			}
			else
			{
				quickSearchToolBarMenuItem.IsChecked = false;
			}
			settingsNode = UserPreferences.Preferences["ResultsList"];
			s = settingsNode.GetStringAttribute("PreviewPosition");
			// Preview codes: missing or "1" checks the right-side item, "2" the bottom item,
			// anything else the disabled item; only the matching item is changed here.
			if (string.IsNullOrEmpty(s) || s == "1")
			{
				previewOnRightMenuItem.IsChecked = true;
			}
			else if (s == "2")
			{
				previewOnBottomMenuItem.IsChecked = true;
			}
			else
			{
				previewDisabledMenuItem.IsChecked = true;
			}
			s = settingsNode.GetStringAttribute("PreviewAlertsPosition");
			// Alert previews are enabled when the value is missing or "1"; any other value checks
			// the disabled item, and the pair is always set together.
			if (string.IsNullOrEmpty(s) || s == "1")
			{
				previewAlertsEnabledMenuItem.IsChecked = true;
				previewAlertsDisabledMenuItem.IsChecked = false;
			}
			else
			{
				previewAlertsEnabledMenuItem.IsChecked = false;
				previewAlertsDisabledMenuItem.IsChecked = true;
			}
		}

		/// <summary>
		/// Called on closing and by the toolbar, preview and alerts menu handlers; the final Save
		/// persists all nodes.
		/// </summary>
		private void SaveSettings()
		{
			UserPreferences.Preferences.SaveWindowState(this);
			// Joined with the same "|||" separator that LoadSettings splits on; for queries "a"
			// and "b" the stored value is "a|||b".
			string searchQueryCollection = string.Join("|||", SearchQueryCollection.Instance.ToArray());
			UserPreferences.Preferences["SearchQueryCollection"].SetAttribute("SearchQueryCollection", searchQueryCollection);
			ISettingsNode settingsNode = UserPreferences.Preferences["UserSettings"];
			settingsNode.SetAttribute("IsStandardToolBarVisible", standardToolbarMenuItem.IsChecked ? "1" : "0");
			settingsNode.SetAttribute("IsQuickSearchToolBarVisible", quickSearchToolBarMenuItem.IsChecked ? "1" : "0");
			settingsNode = UserPreferences.Preferences["ResultsList"];
			// Right maps to "1", bottom to "2" and neither to "0"; if both were checked, right
			// wins.
			settingsNode.SetAttribute("PreviewPosition", previewOnRightMenuItem.IsChecked ? "1" : previewOnBottomMenuItem.IsChecked ? "2" : "0");
			settingsNode.SetAttribute("PreviewAlertsPosition", previewAlertsEnabledMenuItem.IsChecked ? "1" : "0");

			UserPreferences.Preferences.Save();
		}

		#region Recent documents

		/// <summary>
		/// Rebuilds the whole menu on each call; each item's Tag holds the document link string
		/// that recentDocumentMenuItem_Click passes to AddResultPage.
		/// </summary>
		private void FillMenuRecentDocuments(IEnumerable<RecentDocument> recentDocuments)
		{
			recentDocumentsMenu.Items.Clear();
			foreach (RecentDocument recentDocument in recentDocuments)
			{
				Image image = null;
				if (recentDocument.Image != null)
				{
					// The stored bytes are PNG data written by AddResultPage; only the first
					// decoded frame becomes the icon, and entries without bytes get no icon.
					MemoryStream stream = new MemoryStream();
					stream.Write(recentDocument.Image, 0, recentDocument.Image.Length);
					stream.Position = 0;
					PngBitmapDecoder decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
					if (decoder.Frames.Count != 0)
					{
						BitmapFrame frame0 = decoder.Frames[0];
						image = new Image{ Source = frame0 };
					}
				}

				MenuItem menuItem = new MenuItem{ Header = recentDocument.Title, Tag = recentDocument.DocumentID, Icon = image };
				menuItem.Click += new RoutedEventHandler(recentDocumentMenuItem_Click);
				recentDocumentsMenu.Items.Add(menuItem);
			}
		}
		#endregion

		/// <summary>
		/// Runs a search request and shows its session, with a wait cursor that the finally block
		/// restores on every path. A null session shows a generic error; the results go into
		/// searchInPage when one is given, otherwise into a new active results tab.
		/// </summary>
		public void ExecuteSearch(SearchRequestGenerator searchRequest, ResultsPage searchInPage)
		{
			try
			{
				Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

				SearchSession searchSession = _searchServer.ExecuteSearch(searchRequest);
				if (searchSession == null)
				{
					MessageBox.Show(this, TranslationManager.Instance.Translate("Client.MainWindow.MessageSearchUnknownError"),
						ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}
				else if (!searchSession.SearchSuccessful && (searchSession.SearchReturnCode == 2))
				{
					if (MessageBox.Show(this, TranslationManager.Instance.Translate("Client.MainWindow.MessageReconnect"),
						ClientMainWindow.TitleString, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
					{
						try
						{
							// Reconnects to the same server name and port; after a successful
							// reconnect the method returns without rerunning the search.
							_searchServer.Connect(_searchServer.ServerName, _searchServer.ServerPort);
						}
						catch (ApplicationException ex)
						{
							MessageBox.Show(this, string.Format(TranslationManager.Instance.Translate("Client.MainWindow.MessageCantConnectToSearchServer"), 
								_searchServer.ServerName, ex.Message), ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
							// When reconnection fails or is declined, every tab is removed and
							// only the start page is shown.
							tabControl.Items.Clear();
							AddStartPage(true);
						}
					}
					else
					{
						tabControl.Items.Clear();
						AddStartPage(true);
					}
					return;
				}

				// Reusing an existing results page replaces its session in place instead of
				// opening another tab.
				if (searchInPage != null)
				{
					searchInPage.SetSearchSession(searchSession, false);
				}
				else
				{
					AddResultsPage(searchRequest, searchSession, true);
				}
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		/// Public entry points used by pages and other code; each forwards to the matching private
		/// Add...Page method.
		/// </summary>
		public void OpenSearch(bool makeActive)
		{
			AddSearchPage(makeActive);
		}

		public void OpenAdvancedSearch(bool makeActive)
		{
			AddAdvancedSearchPage(makeActive);
		}

		public void OpenComplexSearch(bool makeActive)
		{
			AddComplexSearchPage(makeActive);
		}

		public void OpenUserActivityPage(bool makeActive)
		{
			AddUserActivityReportPage(makeActive);
		}

		public void OpenManageSecurityCenterPage(bool makeActive)
		{
			AddManageSecurityCenterPage(makeActive);
		}

        /// <summary>
        /// Makes a tab closable, sets its header and icon and removes it from keyboard tab order. A
        /// string header has CRLF pairs replaced by spaces and is trimmed, so "Annual\r\nreport "
        /// becomes "Annual report"; other header objects are used unchanged.
        /// </summary>
        private static void AddTabHeader(TabItem tab, ImageSource image, object header)
        {
            tab.AllowDelete = true;
            if (header is string)
                tab.Header = ((string)header).Replace("\r\n", " ").Trim();
            else
                tab.Header = header;

            Image tabImage = new Image
            {
                Source = image,
                Width = 16,
                Height = 16,
                Margin = new Thickness(2, 0, 2, 0)
            };
            tab.Icon = tabImage;
            tab.IsTabStop = false; // don't include tab pages in the tab order of keyboard navigation
        }
        
        #region Add pages to tab control

        /// <summary>
        /// Adds new start tab page.
        /// If start tab page exists then it will be selected.
        /// </summary>
        private void AddStartPage(bool makeActive)
        {
            // Only one start page is kept: an existing one is selected and focused and the method
            // returns without creating another.
            foreach (object item in this.tabControl.Items)
            {
                TabItem gsItem = item as TabItem;
                if ((gsItem != null) && (gsItem.Content is StartPage))
                {
                    this.tabControl.SelectedItem = gsItem;
                    this.tabControl.Focus();
                    return;
                }
            }

            TabItem tabItem = new TabItem();
            TextBlock textBlock = new TextBlock();
            // The header text binds to the Value of a TranslationData for the key rather than
            // holding a fixed string.
            var tabHeader = new TranslationData("Client.MainWindow.TabHeaderGettingStarted");
            {
                var tabHeaderBinding = new System.Windows.Data.Binding("Value") { Source = tabHeader };
                textBlock.SetBinding(TextBlock.TextProperty, tabHeaderBinding);
            }
            AddTabHeader(tabItem, new BitmapImage(Images.Image16_GettingStarted), textBlock);

            StartPage startPage = new StartPage(this);
            tabItem.Content = startPage;
            
            this.tabControl.Items.Add(tabItem);
            // The new tab is selected when asked or when it is the only tab, so
            // AddStartPage(false) into an empty control still selects it.
            if ((makeActive) || (this.tabControl.Items.Count == 1))
            {
                this.tabControl.SelectedItem = tabItem;
            }

            this.tabControl.Focus();
        }

        private void AddSearchPage(bool makeActive)
        {
            TabItem tabItem = new TabItem();
            TextBlock textBlock = new TextBlock();
            var tabHeader = new TranslationData("Client.MainWindow.TabHeaderSearch");
            {
                var tabHeaderBinding = new System.Windows.Data.Binding("Value") { Source = tabHeader };
                textBlock.SetBinding(TextBlock.TextProperty, tabHeaderBinding);
            }
            AddTabHeader(tabItem, new BitmapImage(Images.Image16_Search), textBlock);

            SearchPage searchPage = new SearchPage(this);
            tabItem.Content = searchPage;

            this.tabControl.Items.Add(tabItem);
            if ((makeActive) || (this.tabControl.Items.Count == 1))
            {
                this.tabControl.SelectedItem = tabItem;
            }

            this.tabControl.Focus();
        }

        private void AddAdvancedSearchPage(bool makeActive)
        {
            TabItem tabItem = new TabItem();
            TextBlock textBlock = new TextBlock();
            var tabHeader = new TranslationData("Client.MainWindow.TabHeaderAdvancedSearch");
            {
                var tabHeaderBinding = new System.Windows.Data.Binding("Value") { Source = tabHeader };
                textBlock.SetBinding(TextBlock.TextProperty, tabHeaderBinding);
            }
            AddTabHeader(tabItem, new BitmapImage(Images.Image16_AdvancedSearch), textBlock);

            AdvancedSearchPage advancedSearchPage = new AdvancedSearchPage(this);
            tabItem.Content = advancedSearchPage;

            this.tabControl.Items.Add(tabItem);
            if ((makeActive) || (this.tabControl.Items.Count == 1))
            {
                this.tabControl.SelectedItem = tabItem;
            }

            this.tabControl.Focus();
        }

        private void AddComplexSearchPage(bool makeActive)
        {
            TabItem tabItem = new TabItem();
            // Unlike the other pages, this header is a fixed English string, not a translation
            // binding.
            AddTabHeader(tabItem, new BitmapImage(Images.Image16_AdvancedSearch), "Complex search");

            ComplexSearchPage complexSearchPage = new ComplexSearchPage(this);
            tabItem.Content = complexSearchPage;

            this.tabControl.Items.Add(tabItem);
            if ((makeActive) || (this.tabControl.Items.Count == 1))
            {
                this.tabControl.SelectedItem = tabItem;
            }

            this.tabControl.Focus();
        }

        /// <summary>
        /// Builds a results tab and applies the session before the tab is added; an exception from
        /// SetSearchSession is logged and the tab is still added.
        /// </summary>
        public void AddResultsPage(SearchRequestGenerator searchRequest, SearchSession searchSession, bool makeActive)
        {
            TabItem tabItem = new TabItem();
            TextBlock textBlock = new TextBlock();
            var tabHeader = new TranslationData("Client.MainWindow.TabHeaderSearchResults");
            {
                var tabHeaderBinding = new System.Windows.Data.Binding("Value") { Source = tabHeader };
                textBlock.SetBinding(TextBlock.TextProperty, tabHeaderBinding);
            }
            AddTabHeader(tabItem, new BitmapImage(new Uri(@"Images\16\Document Search.png", UriKind.Relative)), textBlock);

            ResultsPage resultsPage = new ResultsPage(this, searchRequest);
            tabItem.Content = resultsPage;

            // The wait cursor covers only the session load and is reset in finally even when
            // loading throws.
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                resultsPage.SetSearchSession(searchSession, false);
            }
            catch (Exception exception)
            {
                Log.MainLog.Error("Can't set search session: ", exception);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            this.tabControl.Items.Add(tabItem);
            if ((makeActive) || (this.tabControl.Items.Count == 1))
            {
                this.tabControl.SelectedItem = tabItem;
            }

            this.tabControl.Focus();
        }

        private void AddUserActivityReportPage(bool makeActive)
        {
            TabItem tabItem = new TabItem();
            TextBlock textBlock = new TextBlock();
            var tabHeader = new TranslationData("Client.MainWindow.TabHeaderUsersActivity");
            {
                var tabHeaderBinding = new System.Windows.Data.Binding("Value") { Source = tabHeader };
                textBlock.SetBinding(TextBlock.TextProperty, tabHeaderBinding);
            }
            AddTabHeader(tabItem, new BitmapImage(Images.Image16_UserActivities), textBlock);

            UserActivityReportPage userActivityReportPage = new UserActivityReportPage(this);
            tabItem.Content = userActivityReportPage;

            this.tabControl.Items.Add(tabItem);
            if ((makeActive) || (this.tabControl.Items.Count == 1))
            {
                this.tabControl.SelectedItem = tabItem;
            }

            this.tabControl.Focus();
        }

        private void AddManageSecurityCenterPage(bool makeActive)
        {
            // Only one security-center tab is kept; an existing one is selected and focused
            // instead of creating another.
            foreach (object item in this.tabControl.Items)
            {
                TabItem tabItem = item as TabItem;
                if ((tabItem != null) && (tabItem.Content is ManageSecurityCenter))
                {
                    this.tabControl.SelectedItem = tabItem;
                    this.tabControl.Focus();
                    return;
                }
            }

            // Without a security center connection nothing is created, even after the existing-tab
            // search found nothing.
            if(_securityCenterServerAPI == null)
                return;

            TabItem securityItem = new TabItem();
            TextBlock textBlock = new TextBlock();
            var tabHeader = new TranslationData("Client.MainWindow.TabHeaderManageSecurityCenter");
            {
                var tabHeaderBinding = new System.Windows.Data.Binding("Value") { Source = tabHeader };
                textBlock.SetBinding(TextBlock.TextProperty, tabHeaderBinding);
            }
            AddTabHeader(securityItem, new BitmapImage(Images.Image16_SecurityCenter), textBlock);

            ManageSecurityCenter manageSecurityCenter = new ManageSecurityCenter(_securityCenterServerAPI);
            // The new page starts with the alerts preview state currently chosen in the menu.
            manageSecurityCenter.SetPreview(this.previewAlertsEnabledMenuItem.IsChecked);
            securityItem.Content = manageSecurityCenter;

            this.tabControl.Items.Add(securityItem);
            if ((makeActive) || (this.tabControl.Items.Count == 1))
            {
                this.tabControl.SelectedItem = securityItem;
            }

            this.tabControl.Focus();
        }

        /// <summary>
        /// Opens a document in a viewer tab: opens the document, picks a viewer by recognized
        /// format or asks the user for one, reuses an existing tab for the same ID unless the
        /// preference says otherwise, builds the viewer and records the document in the recent
        /// list. Any exception ends in a log entry and a message that includes the exception text.
        /// </summary>
        public void AddResultPage(ISearchDocument searchDocument, bool makeActive)
        {
            try
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                try
                {
                    if (!searchDocument.Open())
                    {
                        // A failed Open is reported as a bad index when the document says so,
                        // otherwise as a generic open failure.
                        if (searchDocument.BadIndex)
                        {
                            MessageBox.Show(this, TranslationManager.Instance.Translate("Client.MainWindow.MessageDocumentBadIndex"),
                                ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        else
                        {
                            MessageBox.Show(this, TranslationManager.Instance.Translate("Client.MainWindow.MessageCantOpenDocument"),
                                ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        return;
                    }

                    string clientSideFormat = SearchDocumentHelper.RecognizeDocumentFormat(searchDocument);
                    IViewerPluginFactory viewerFactory = PluginsManager.FormatViewersManager.AssociatedViewer(clientSideFormat);
                    if (viewerFactory == null)
                    {
                        // The wait cursor is cleared before the modal plugin chooser so the dialog
                        // is not shown with it.
                        Mouse.OverrideCursor = null;
                        SelectViewPluginWindow window = new SelectViewPluginWindow(clientSideFormat) { Owner = this };
                        if (window.ShowDialog().GetValueOrDefault())
                        {
                            viewerFactory = window.SelectedPlugin;
                        }
                        else
                        {
                            // When the chooser is cancelled but external opening was requested,
                            // the document's file is passed to ProcessEx.StartEx; either way no
                            // tab is created.
                            if (window.IsNeedOpenExternal)
                            {
                                searchDocument.Open();
                                string fileName = searchDocument.FileName(default(WithContentTypes));
                                ProcessEx.StartEx(fileName);
                            }
                            return;
                        }
                    }

                    string documentID = searchDocument.ID;
                    if (!UserPreferences.OpenAlreadyOpenedDocumentAtNewWindow)
                    {
                        foreach (object item in this.tabControl.Items)
                        {
                            if (item is TabItem)
                            {
                                TabItem gsItem = item as TabItem;
                                TabInformationStorage tabInformation = gsItem.Tag as TabInformationStorage;
                                if ((tabInformation != null) && (string.Compare(tabInformation.DocumentID, documentID, true) == 0))
                                {
                                    this.tabControl.SelectedItem = gsItem;
                                    return;
                                }
                            }
                        }
                    }

                    // The tab keeps the document in a search session of its own, so it stays usable
                    // when the results page or the viewer that it comes from closes theirs.
                    var ownDocument = searchDocument as SearchDocument;
                    if (ownDocument == null || !ownDocument.NeedCloseSearchSessionAtCloseDocument)
                    {
                        // If the server returns null, the document passed in is kept and opened
                        // again.
                        searchDocument = _searchServer.GetDocumentByID(searchDocument.IndexID, searchDocument.ID) ?? searchDocument;
                        searchDocument.Open();
                    }

                    var page = new TabItem();
                    var image = SearchDocumentHelper.DocumentUserFriendlyImage(searchDocument, false);
                    string header = searchDocument.DisplayName;
                    AddTabHeader(page, image, header);

                    // Each tab gets its own viewer instance at deep level 0; the negative left
                    // margin shifts the viewer control 5 pixels left.
                    IViewerPlugin viewPlugin = viewerFactory.CreateViewer();
                    viewPlugin.SetDocument(searchDocument);
                    viewPlugin.SetDeepLevel(0);
                    var viewerControl = viewPlugin.Viewer();
                    viewerControl.Margin = new Thickness(-5, 0, 0, 0);
                    page.Content = viewerControl;

                    // This Tag lets the duplicate check find the tab and lets
                    // tabControl_TabItemClosed dispose the viewer and document.
                    page.Tag =
                        new TabInformationStorage
                        {
                            ViewerPlugin = viewPlugin,
                            DocumentID = documentID,
                            SearchDocument = searchDocument,
                        };

                    this.tabControl.Items.Add(page);
                    if ((makeActive) || (this.tabControl.Items.Count == 1))
                    {
                        this.tabControl.SelectedItem = page;
                    }

                    this.tabControl.Focus();

                    //save recent documents
                    {
                        // Recent entries are keyed by the link from GetDocumentLink, not by the
                        // raw ID, so they can be reopened through AddResultPage(string).
                        var recentDocument = new RecentDocument
                        {
                            Title = header,
                            DocumentID = GetDocumentLink(searchDocument),
                        };
                        if (image != null)
                        {
                            try
                            {
                                using (var stream = new MemoryStream())
                                {
                                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                                    // The tab icon is PNG-encoded into bytes; if encoding fails,
                                    // for example when the image is not a BitmapSource, the
                                    // failure is logged and the entry is saved without an icon.
                                    encoder.Frames.Add(BitmapFrame.Create(image as BitmapSource));
                                    encoder.Save(stream);

                                    stream.Seek(0, SeekOrigin.Begin);
                                    recentDocument.Image = stream.ToArray();
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.MainLog.Warn("Can't get bitmap array for document '" + recentDocument.DocumentID + "': ", ex);
                            }
                        }

                        // Moves the document to the front: any entry with the same link is removed
                        // before inserting, so reopening the third entry makes it first and leaves
                        // the count unchanged.
                        _recentDocuments.RemoveAll(n => n.DocumentID == recentDocument.DocumentID);
                        _recentDocuments.Insert(0, recentDocument);
                        //if we have too much documents, let's cut back
                        if (_recentDocuments.Count > _maxRecentDocuments)
                        {
                            _recentDocuments.RemoveRange(_maxRecentDocuments, _recentDocuments.Count - _maxRecentDocuments);
                        }
                        UserPreferences.SaveRecentDocuments(_recentDocuments);
                        FillMenuRecentDocuments(_recentDocuments);
                    }
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
            catch (Exception ex)
            {
                Log.MainLog.Warn("Could not open document!", ex);
                MessageBox.Show(this, string.Format(TranslationManager.Instance.Translate("Client.MainWindow.MessageCantOpenDocument") + "\r\n{0}", ex.Message), 
                    ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Opens a document from a link string. When the link names another server than the current
        /// one, the user is asked to reconnect; on yes the link is stored and the connection opens
        /// it afterwards. Otherwise the document is looked up by index and ID and passed to the
        /// ISearchDocument overload.
        /// </summary>
        public void AddResultPage(string openDocumentID, bool makeActive)
        {
            string server, indexID, documentID;
            try
            {
                ParseOpenDocumentID(openDocumentID, out server, out indexID, out documentID);
            }
            catch (ApplicationException ex)
            {
                MessageBox.Show(this, ex.Message, ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Server names are compared case-insensitively, so "SRV1" and "srv1" count as the same
            // server.
            if (server.ToLower() != CurrentServerName.ToLower())
            {
                string message = string.Format(TranslationManager.Instance.Translate("Client.MainWindow.MessageReconnectToOpenDocument"), server);

                MessageBoxResult dialogResult = MessageBox.Show(this, message, ClientMainWindow.TitleString, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (dialogResult != MessageBoxResult.Yes)
                    return;

                // The link is stored before reconnecting; ConnectToServer opens it after
                // connecting and then clears it.
                CurrentServerName = server;
                NeedShowDocumentAtStartup = openDocumentID;

                ShowConnectToServerWindowProgress(server);
                return;
            }

            SearchDocument searchDocument = _searchServer.GetDocumentByID(indexID, documentID);
            if (searchDocument != null)
            {
                AddResultPage(searchDocument, makeActive);
                return;
            }

            MessageBox.Show(this, TranslationManager.Instance.Translate("Client.MainWindow.MessageCantOpenDocument"), ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        public static void ParseOpenDocumentID(string openDocumentID, out string server, out string indexID, out string documentID)
        {
            server = string.Empty;
            indexID = string.Empty;
            documentID = string.Empty;

            if (string.IsNullOrEmpty(openDocumentID))
            {
                Log.MainLog.Warn("Could not open document: openDocumentID is null or empty.");
                throw new ApplicationException("Could not open document: openDocumentID is null or empty.");
            }

            if (openDocumentID.StartsWith("fgst://"))
            {
                openDocumentID = openDocumentID.Substring("fgst://".Length);
            }

            string[] splits = openDocumentID.Split('|');
            // At least three pieces are needed; "host|idx" throws with the bad-format message.
            if (splits.Length < 3)
            {
                Log.MainLog.Warn("Could not open document: bad documentID format.");
                throw new ApplicationException("Could not open document: bad documentID format.");
            }

            server = splits[0];
            indexID = splits[1];
            // Parts after the index are joined again with their separator, so a "|" inside the
            // document part is kept.
            documentID = string.Join("|", splits.Skip(2).ToArray());
            if (documentID.IndexOf("ds://") != 0)
            {
                documentID = "ds://" + documentID;
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Command handlers open a new page of the matching kind and make it active.
        /// </summary>
        private void ExecutedNewSearchWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.AddSearchPage(true);
        }

        private void ExecutedNewAdvancedSearchWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.AddAdvancedSearchPage(true);
        }

        private void ExecutedNewManageSecurityCenterWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.AddManageSecurityCenterPage(true);
        }

        private void ExecutedNewUserActivityWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.AddUserActivityReportPage(true);
        }

        private void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The tabs inside a viewer raise the same commands; only this window's tabs are closed.
            TabItem item = e.Parameter as TabItem;
            if (item != null && tabControl.Items.Contains(item))
            {
                item.Close();
            }
        }

        /// <summary>
        /// Acts only when the parameter is a tab of this control; every other tab is removed
        /// through RemoveTabItem, compared by reference.
        /// </summary>
        private void CloseAllButThisCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!tabControl.Items.Contains(e.Parameter))
                return;
            var allButThis = (from item in tabControl.Items.Cast<TabItem>()
                              where item != e.Parameter
                              select item);

            allButThis.ToList().ForEach(item => tabControl.RemoveTabItem(item));
        }

        private void CloseAllCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Same membership check as the close-all-but-this command before removing every tab.
            if (!tabControl.Items.Contains(e.Parameter))
                return;
            tabControl.RemoveAllTabItems();
        }

        /// <summary>
        /// Picks a server and connects. The demo build shows a notice and connects to localhost;
        /// with no startup link the server dialog is shown and a cancel ends the method; with a
        /// startup link the server comes from it. Afterwards the server is added to the recent list
        /// and the ConnectOnNextStartup choice is stored.
        /// </summary>
        private void ExecutedConnectToServerCommand(object sender, ExecutedRoutedEventArgs e)
		{
			string serverName = "localhost";
			bool connectOnNextStartup = true;
			List<string> recentServers = new List<string>(this.RecentServers);
			if (GlobalParameters.IsDemoVersion)
			{
				MessageBox.Show(this, TranslationManager.Instance.Translate("Client.MainWindow.MessageDemoVersionConnection"), ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Information);
			}
			else if (string.IsNullOrEmpty(NeedShowDocumentAtStartup))
			{
				var connectToServerWindow = new ConnectToServerWindow { Owner = this };
				connectToServerWindow.FillRecentServers(recentServers);
				connectToServerWindow.ServerName = CurrentServerName;
				// The checkbox starts ticked unless the stored value is "False", compared
				// case-insensitively, so a missing attribute means ticked.
				connectToServerWindow.ConnectOnNextStartup = string.Compare(UserPreferences.Preferences["CurrentServer"].GetStringAttribute("ConnectOnNextStartup"), "False", true) != 0;
				bool? result = connectToServerWindow.ShowDialog();
				if (!result.Value)
					return;

                serverName = connectToServerWindow.ServerName;
				connectOnNextStartup = connectToServerWindow.ConnectOnNextStartup;
			}
			else
			{
				try
				{
					string indexID;
					string documentID;
					ParseOpenDocumentID(NeedShowDocumentAtStartup, out serverName, out indexID, out documentID);
				}
				catch (ApplicationException ex)
				{
					MessageBox.Show(this, ex.Message, ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}
			}

            ShowConnectToServerWindowProgress(serverName);

            //save connection settings
            if (recentServers.IndexOf(serverName) == -1)
            {
                recentServers.Insert(0, serverName);
            }
			this.RecentServers = recentServers;
			UserPreferences.Preferences["CurrentServer"].SetAttribute("ConnectOnNextStartup", connectOnNextStartup);
		}

        /// <summary>
        /// Shared by the connect command and by cross-server document links; the progress window
        /// runs ConnectToServerAsync with the server name.
        /// </summary>
        private void ShowConnectToServerWindowProgress(string serverName)
        {
            ProgressWindow progressWindow = new ProgressWindow(new ProgressWindow.WorkDelegate(this.ConnectToServerAsync), serverName);
            progressWindow.Owner = this;
            progressWindow.InformationText = string.Format(TranslationManager.Instance.Translate("Client.MainWindow.MessageConnectingToTheServer"), serverName);
            progressWindow.Start();
        }

		/// <summary>
		/// Adapter with the progress window's delegate signature: the first parameter must be the
		/// server name, and the last is used as the ProgressWindow when it is one; it returns null
		/// in every case.
		/// </summary>
		private object ConnectToServerAsync(params object[] parameters)
		{
			string serverName = parameters[0] as string;
			if (serverName == null)
				return null;

			ProgressWindow progressWindow = parameters[parameters.Length - 1] as ProgressWindow;

			ConnectToServer(serverName, progressWindow);

			return null;
		}

		/// <summary>
		/// Connects to the three servers in order and may run off the UI thread. State is reset and
		/// the tabs cleared to the start page; the security center and users-auth steps log or
		/// record failures and go on; a search server failure shows a message and returns. On
		/// success the auth result and any pending document are handled on the UI thread, and the
		/// finally block clears the pending link and refreshes command state.
		/// </summary>
		private void ConnectToServer(string serverName, ProgressWindow progressWindow)
		{
			CurrentServerName = string.Empty;
			try
			{
				this.IsAuthServerNotAvailableTextVisible = false;
				PluginsManager.Coordinator.IsUsersAuthServerConnected = false;

				System.Action processAction = delegate
				{
					// Tab changes must run on the UI thread, so the action is invoked
					// synchronously through the dispatcher when this runs elsewhere.
					tabControl.Items.Clear();
					AddStartPage(true);
				};
				if (!this.Dispatcher.CheckAccess())
				{
					this.Dispatcher.Invoke(processAction, System.Windows.Threading.DispatcherPriority.SystemIdle);
				}
				else
				{
					processAction();
				}

				try
				{
					_securityCenterServerAPI = null;
					if (!GlobalParameters.IsDemoVersion)
					{
						UInt16 securityCenterPort;
						// A missing or unparsable port falls back to the default; "70000" does not
						// fit UInt16, so the default is used.
						securityCenterPort = UInt16.TryParse(UserPreferences.Preferences["SecurityCenterConnection"].GetStringAttribute("Port"), out securityCenterPort)
												? securityCenterPort : ProjectCommonInformation.SecurityCenterServerDefaultPort;
						_securityCenterServerAPI = SecurityCenterServerRemotingActivator.ConnectToServer(serverName, securityCenterPort);
					}
					// In the demo build this is reached without a security center connection, so
					// the name is recorded with the API left null.
					CurrentServerName = serverName;
				}
				catch (Exception ex)
				{
					Log.MainLog.Error("Can't connect to SecurityCenter Server: ", ex);
				}

				// The resolver is cleared before the new auth object is created, so it holds no
				// object from an earlier connection while this one connects.
				UserResolverManager.Instance.UsersAuthServerAPIObject = null;
				UsersAuthServerAPIObject = new UsersAuthServerAPIObject();
				int authServerPort;
				authServerPort = int.TryParse(UserPreferences.Preferences["AuthServerConnection"].GetStringAttribute("Port"), out authServerPort)
										? authServerPort : ProjectCommonInformation.AuthServerDefaultPort;
				// Only a successful auth connection publishes the object to the user resolver and
				// records the server name; a failure is reported later on the UI thread.
				if (UsersAuthServerAPIObject.Connect(serverName, authServerPort))
				{
					var authRetrieve = UsersAuthServerAPIObject.Users;
					UsersAuthServerAPIObject.NotifyPropertyChanged();
					UserResolverManager.Instance.UsersAuthServerAPIObject = UsersAuthServerAPIObject;
					CurrentServerName = serverName;
				}

				int searchServerPort;
				searchServerPort = int.TryParse(UserPreferences.Preferences["SearchServerConnection"].GetStringAttribute("Port"), out searchServerPort)
										? searchServerPort : ProjectCommonInformation.SearchServerDefaultPort;
				try
				{
					// This is the only connection step whose failure ends the method; the other
					// two steps are allowed to fail.
					_searchServer.Connect(serverName, searchServerPort);
					CurrentServerName = serverName;
				}
				catch (ApplicationException ex)
				{
					// The progress window is hidden before the error message is shown; the finally
					// block still clears the pending document link.
					if (progressWindow != null)
					{
						progressWindow.HideProgress();
					}
					System.Windows.MessageBox.Show(string.Format(TranslationManager.Instance.Translate("Client.MainWindow.MessageCantConnectToSearchServer"), serverName, ex.Message),
						ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}

                processAction = delegate
                {
                    // The coordinator flag and the status-bar text follow the auth connection
                    // result; a failure also shows a message with the main window's title.
                    if (UsersAuthServerAPIObject.IsConnected)
                    {
                        PluginsManager.Coordinator.IsUsersAuthServerConnected = true;
                    }
                    else
                    {
                        PluginsManager.Coordinator.IsUsersAuthServerConnected = false;
                        this.IsAuthServerNotAvailableTextVisible = true;
                        System.Windows.MessageBox.Show(this, TranslationManager.Instance.Translate("Client.MainWindow.MessageCantConnectToUsersServer"),
                          System.Windows.Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }

                    // The pending link is opened after connecting; CurrentServerName now holds
                    // this server, so the link's server matches unless it differs from the name
                    // used here.
                    if (!string.IsNullOrEmpty(NeedShowDocumentAtStartup))
                    {
                        AddResultPage(NeedShowDocumentAtStartup, true);
                    }
                };
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(processAction, System.Windows.Threading.DispatcherPriority.SystemIdle);
                }
                else
                {
                    processAction();
                }
			}
			finally
			{
				// Runs on every path, including the early return after a search server failure, so
				// a pending link is tried at most once.
				NeedShowDocumentAtStartup = null;

				if (this.PropertyChanged != null)
					this.PropertyChanged(this, new PropertyChangedEventArgs("IsConnectedToSecurityCenter"));
				// Asks WPF to re-evaluate CanExecute so buttons and menus reflect the new
				// connection state.
				CommandManager.InvalidateRequerySuggested();
			}
		}

		private void ExecutedExitCommand(object sender, ExecutedRoutedEventArgs e)
		{
			this.Close();
		}

		private void ExecutedShowAboutWindowCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// The about window shows the client splash image and is modal to this window.
			var aboutWindow = new AboutWindow
				{
					Owner = this,
					Image = new BitmapImage(Images.ImageSplashes_ClientSplash),
				};
			aboutWindow.ShowDialog();
		}
		#endregion

		/// <summary>
		/// Register command for open document and command for execute search.
		/// </summary>
		private void CreateViewerCommands()
		{
			// Registers three commands with the plugin command manager so viewer plugins can open
			// documents, run searches and copy links through this window; each handler returns
			// false for a null or wrongly typed parameter.
			_openDocumentCommand = new OpenDocumentViewerCommand();
			_openDocumentCommand.onExecuteEvent += this.OpenDocumentViewerCommandExecute;
            PluginsManager.CommandsManager.RegisterCommand(_openDocumentCommand);

            _executeSearchCommand = new ExecuteSearchViewerCommand();
            _executeSearchCommand.onExecuteEvent += this.ExecuteSearchViewerCommandExecute;
            PluginsManager.CommandsManager.RegisterCommand(_executeSearchCommand);

            _copyLinkToDocumentToClipboardCommand = new CopyLinkToDocumentToClipboardCommand();
            _copyLinkToDocumentToClipboardCommand.onExecuteEvent += this.CopyLinkToDocumentToClipboardCommandExecute;
            PluginsManager.CommandsManager.RegisterCommand(_copyLinkToDocumentToClipboardCommand);
		}

        private bool OpenDocumentViewerCommandExecute(object sender, object param)
        {
            if (param == null)
                return false;

            ISearchDocument document = param as ISearchDocument;
            if (document == null)
                return false;

            // Opens the document in a new active viewer tab and reports the command as handled.
            AddResultPage(document, true);
            return true;
		}

        private bool ExecuteSearchViewerCommandExecute(object sender, object param)
        {
            if (param == null)
                return false;

            SearchRequestGenerator searchRequest = param as SearchRequestGenerator;
            if (searchRequest == null)
                return false;

            // The request is given the server's current index list before running, and its results
            // go into a new active results tab.
            searchRequest.AvailableIndexes = this.SearchServer.Indexes;
            this.ExecuteSearch(searchRequest, null);
            return true;
        }

        public static string GetDocumentLink(ISearchDocument searchDocument)
        {
            string server = ClientMainWindow.CurrentServerName;
            string indexID = searchDocument.IndexID;
            string documentID = searchDocument.ID;
            if (documentID.StartsWith("ds://"))
            {
                documentID = documentID.Substring("ds://".Length);
            }
            return Utilities.CreateDocumentUrlLink(server, indexID, documentID);
        }

        private bool CopyLinkToDocumentToClipboardCommandExecute(object sender, object param)
        {
            if (param == null)
                return false;

            ISearchDocument document = param as ISearchDocument;
            if (document == null)
                return false;

            string documentLink = GetDocumentLink(document);
            // Places the link text on the clipboard for pasting elsewhere.
            Clipboard.SetDataObject(documentLink);
            return true;
        }

		private void searchComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Only the Enter key triggers the quick search; other keys reach the combo box as
			// usual.
			if (e.Key != Key.Return) 
				return;

			QuickSearchButton_OnClick(null, null);
		}

		private void QuickSearchButton_OnClick(object sender, RoutedEventArgs e)
		{
			// Empty or whitespace-only text is ignored.
			if (searchComboBox.Text.Trim() == string.Empty) 
				return;

			// Quick search covers files, mail, messengers and web across every index the server
			// reports; the trimmed text is added to the query history that SaveSettings persists.
			var searchRequest = new AdvancedSearchRequestGenerator(this.SearchServer.Indexes)
			{
				SearchInFiles = true,
				SearchInMail = true,
				SearchInMessengers = true,
				SearchInWeb = true,
				QueryString = searchComboBox.Text.Trim(),
			};
			SearchQueryCollection.Instance.AddQuery(searchComboBox.Text.Trim());
			ExecuteSearch(searchRequest, null);
		}

		private void mainToolBar_Loaded(object sender, RoutedEventArgs e)
		{
			// Removes the overflow button from the standard toolbar once it is loaded.
			ToolBarFunctions.HideOverflowButton(standardToolBar);
		}

		private void ToolBar_Loaded(object sender, RoutedEventArgs e)
		{
			ToolBarFunctions.HideOverflowButton(quickSearchToolBar);
		}

		private void tabControl_TabItemClosing(object sender, TabItemCancelEventArgs e)
		{
			// Keeps the control from becoming empty: closing the last tab is cancelled when it is
			// the start page, and closing another last tab first adds the start page. With only a
			// results tab open, the start page is added and selected, then the results tab closes.
			var itemsCount = tabControl.Items.Count;
			if (itemsCount == 1)
			{
				if (e.TabItem.Content is StartPage)
				{
					e.Cancel = true;
					return;
				}
				AddStartPage(true);
			}
		}

		/// <summary>
		/// Releases what a closed tab holds: the viewer plugin and an own-session document from its
		/// Tag, then its content when that content is IDisposable.
		/// </summary>
		private void tabControl_TabItemClosed(object sender, TabItemEventArgs e)
		{
			TabInformationStorage tabInformation = e.TabItem.Tag as TabInformationStorage;
			if (tabInformation != null)
			{
				IViewerPlugin plugin = tabInformation.ViewerPlugin;
				if (plugin != null)
				{
					plugin.Dispose();
				}

				// A document that holds a search session of its own closes it with its tab; one that
				// a results page still shows is left to that page.
				var searchDocument = tabInformation.SearchDocument as SearchDocument;
				if (searchDocument != null && searchDocument.NeedCloseSearchSessionAtCloseDocument)
				{
					searchDocument.Dispose();
				}
			}

			IDisposable itemIDisposable = e.TabItem.Content as IDisposable;
			if (itemIDisposable != null)
			{
				itemIDisposable.Dispose();
			}
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised for IsAuthServerNotAvailableTextVisible and IsConnectedToSecurityCenter.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		private void standardToolbarMenuItemClick(object sender, RoutedEventArgs e)
		{
			// Toolbar visibility changes are saved immediately instead of waiting for the window
			// to close.
			SaveSettings();
		}

		private void previewAreaMenuItemClick(object sender, RoutedEventArgs e)
		{
			// The three preview items act as one choice: if the other two are unchecked, the
			// clicked item is set checked so one of the three stays checked; otherwise the other
			// two are cleared. Position uses the stored codes 1 for right, 2 for bottom and 0 for
			// disabled.
			int position = 0;
			if (sender == previewOnRightMenuItem)
			{
				if (previewOnBottomMenuItem.IsChecked == false && this.previewDisabledMenuItem.IsChecked == false)
				{
					this.previewOnRightMenuItem.IsChecked = true;
				}
				else
				{
					this.previewOnBottomMenuItem.IsChecked = false;
					this.previewDisabledMenuItem.IsChecked = false;
				}
				position = 1;
			}
			if (sender == previewOnBottomMenuItem)
			{
				if (previewOnRightMenuItem.IsChecked == false && this.previewDisabledMenuItem.IsChecked == false)
				{
					this.previewOnBottomMenuItem.IsChecked = true;
				}
				else
				{
					this.previewOnRightMenuItem.IsChecked = false;
					this.previewDisabledMenuItem.IsChecked = false;
				}
				position = 2;
			}
			if (sender == previewDisabledMenuItem)
			{
				if (previewOnRightMenuItem.IsChecked == false && this.previewOnBottomMenuItem.IsChecked == false)
				{
					this.previewDisabledMenuItem.IsChecked = true;
				}
				else
				{
					this.previewOnRightMenuItem.IsChecked = false;
					this.previewOnBottomMenuItem.IsChecked = false;
				}
				position = 0;
			}
			SaveSettings();

			var resultSettings = UserPreferences.Preferences["ResultsList"];
			int value;
			// Panel sizes come from preferences with defaults of 500 by 400; a missing or
			// non-numeric width such as "" stays 500, while "620" gives 620.
			int w = 500;
			if (int.TryParse(resultSettings.GetStringAttribute("PreviewPanelWidth"), out value))
			{
				w = value;
			}
			int h = 400;
			if (int.TryParse(resultSettings.GetStringAttribute("PreviewPanelHeight"), out value))
			{
				h = value;
			}

			// The new position and size are applied to every open results tab.
			foreach (object item in this.tabControl.Items)
			{
				if (item is TabItem)
				{
					TabItem gsItem = item as TabItem;
                    var searchPage = gsItem.Content as ResultsPage;
                    if (searchPage != null)
                    {
                        searchPage.SetPreviewPosition(position, w, h);
                    }
                }
			}
		}

		private void previewAlertsMenuItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem == null)
				return;

			// The two alert items work as a pair: the disabled item checks itself and clears the
			// other, any other sender does the opposite.
			if (menuItem == previewAlertsDisabledMenuItem)
			{
				previewAlertsEnabledMenuItem.IsChecked = false;
				previewAlertsDisabledMenuItem.IsChecked = true;
			}
			else
			{
				previewAlertsEnabledMenuItem.IsChecked = true;
				previewAlertsDisabledMenuItem.IsChecked = false;
			}

			bool isPreview = previewAlertsEnabledMenuItem.IsChecked;
			SaveSettings();

			// The new state is saved and pushed to every open security-center tab.
			foreach (object item in this.tabControl.Items)
			{
				if (item is TabItem)
				{
					TabItem gsItem = item as TabItem;
					var manageSecurityCenterPage = gsItem.Content as ManageSecurityCenter;
					if (manageSecurityCenterPage != null)
					{
						manageSecurityCenterPage.SetPreview(isPreview);
					}
				}
			}
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			// The hook can be added only after the window has an HWND, which exists once the
			// source is initialized.
			base.OnSourceInitialized(e);

			System.Windows.Interop.HwndSource source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
			if (source != null)
				source.AddHook(WndProc);
		}

		/// <summary>
		/// Handles one custom message, WM_USER + 3, whose wParam is a global atom holding a
		/// document link. The atom's name is read into a 1000-character buffer, the atom is
		/// deleted, and the link is opened in a new active tab. The message is marked handled even
		/// when opening fails; all others pass through untouched.
		/// </summary>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			const int WM_USER = 0x0400;
			const int WM_FG_ST_CLIENT_OPEN_QUERY = WM_USER + 3;

			//open query
			if (msg == WM_FG_ST_CLIENT_OPEN_QUERY)
			{
				try
				{
					var atomNameBuffer = new StringBuilder(1000);
					WindowActivator.GlobalGetAtomName((ushort)wParam, atomNameBuffer, 1000);
					// The global atom is deleted once its name is read, so the same link is not
					// left in the system atom table.
					WindowActivator.GlobalDeleteAtom((ushort)wParam);

					AddResultPage(atomNameBuffer.ToString(), true);
				}
				catch (SystemException ex)
				{
					Log.MainLog.Error("Can't show query result: ", ex);
				}
				
				handled = true;
			}
			return IntPtr.Zero;
		}

		private void newAdvancedSearchWindowButton_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A right click on the advanced search button opens the complex search page instead.
			this.AddComplexSearchPage(true);
		}

		private void gotoDocumentsMenuItem_Click(object sender, RoutedEventArgs e)
		{
			var dialog = new EnterDocumentIDWindow();
			dialog.Owner = this;
			// The entered text is treated as a document link and parsed by AddResultPage(string).
			if (dialog.ShowDialog().GetValueOrDefault())
			{
				this.AddResultPage(dialog.DocumentID, true);
			}
		}

		private void recentDocumentMenuItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem == null)
				return;
			// The Tag holds the link stored by FillMenuRecentDocuments; an item without a string
			// Tag is ignored.
			if (menuItem.Tag != null && menuItem.Tag is string)
			{
				string documentID = (string)menuItem.Tag;

				AddResultPage(documentID, true);
			}
		}

		private void LanguageMenuItemClick(object sender, EventArgs e)
		{
			MenuItem menuItemTarget = sender as MenuItem;
			if (menuItemTarget == null)
				return;

			// The Tag holds the language's English name; it is made current and stored as the
			// UILanguage preference.
			TranslationManager.Instance.CurrentLanguage = (string)menuItemTarget.Tag;
			UserPreferences.Preferences["UILanguage"].SetAttribute("Language", TranslationManager.Instance.CurrentLanguage);
			// Only the clicked item stays checked; the cast in the loop holds because the
			// constructor adds nothing but MenuItems to this menu.
			foreach (MenuItem menuItem in this.languagesMenuItem.Items)
			{
				menuItem.IsChecked = (menuItem == menuItemTarget);
			}
		}

		private void LanguageChanged(object sender, EventArgs e)
		{
		}

		private void getTrialMenuItem_Click(object sender, RoutedEventArgs e)
		{
			// Opens the trial link through the nag screen window's static helper.
			NagScreenWindow.OpenGetTrialLink();
		}

	}
}
