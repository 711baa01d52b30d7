using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NorleZo.SecureTower.InterfaceDeclarations;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UIComponents.PropertyGrid;
using NorleZo.SecureTower.UIComponents;
using NorleZo.SecureTower.UserResolveManager;
using NorleZo.SecureTower.ViewerParentLinePart;
using NorleZo.SecureTower.ViewerPluginInterface;
using NorleZo.SecureTower.ViewerToolBarPart;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.SkypeViewerPlugin;
using ProjectCommonInformation = NorleZo.SecureTower.CommonInformation.ProjectCommonInformation;
using System.Windows.Data;

namespace NorleZo.SecureTower.SkypeViewerPlugin
{
    /// <summary>
    /// Плагин для просмотра в Viewer'e форматов Skype
    /// </summary>
    public partial class SkypeViewerPlugin : UserControl, IViewerPlugin, IDisposable
    {
        #region Поля

        private readonly IManagersCoordinator _managersCoordinator;

        private ISearchDocument _document;

        private int _deepLevel;

        private int _hour;

        private bool _isAudioAlreadySet;

        private readonly RoutedUICommand _showUsersConversationsCommand =
            new RoutedUICommand(string.Empty, "showUserConversations", typeof(SkypeViewerPlugin));

        private readonly System.Windows.Controls.Primitives.ToggleButton showUserConversationsButton;

        private readonly RoutedUICommand _showBothUsersConversationsCommand =
            new RoutedUICommand(string.Empty, "showBothUserConversations", typeof(SkypeViewerPlugin));

        private readonly RoutedUICommand _showLocalUsersConversationsCommand =
            new RoutedUICommand(string.Empty, "showLocalUserConversations", typeof(SkypeViewerPlugin));

        private readonly RoutedUICommand _showRemoteUsersConversationsCommand =
            new RoutedUICommand(string.Empty, "showRemoteUserConversations", typeof(SkypeViewerPlugin));

        private readonly List<PropertyData> _localUserPropertyDictionary = new List<PropertyData>();

        private readonly List<PropertyData> _remoteUserPropertyDictionary = new List<PropertyData>();

        private readonly List<PropertyData> _commonPropertyDictionary = new List<PropertyData>();

        private string _mimeType = string.Empty;

        private readonly IList<Message> _messages = new List<Message>();

        #endregion Поля

        #region Конструктор

        public SkypeViewerPlugin(IManagersCoordinator managersCoordinator)
        {
            InitializeComponent();

            _managersCoordinator = managersCoordinator;

            toolBarControl.ViewDocumentInNativeFormatButtonVisible = false;
            toolBarControl.OpenExternalButtonVisible = false;
            toolBarControl.SaveButtonVisible = false;
            

            // The button lives in the grid's resources and is added to the toolbar here, after the
            // grid exists.
            showUserConversationsButton = mainGrid.FindResource("showUsersConversationsButton") as System.Windows.Controls.Primitives.ToggleButton;

            if (showUserConversationsButton != null)
            {
                // Bound on this viewer like the menu's commands, so a disposed viewer is not kept
                // alive by a class binding; the command is routed up from the rich text box.
                CommandBindings.Add(new CommandBinding(_showUsersConversationsCommand,
                                                       ExecutedShowUsersConversationsCommand));
                showUserConversationsButton.Command = _showUsersConversationsCommand;
                showUserConversationsButton.CommandTarget = richTextBox;

                toolBarControl.AddButton(showUserConversationsButton, 2);

                // The toggle's checked state mirrors whether the conversations menu is open.
                var isOpenBinding = new Binding("IsOpen"){Source = conversationsMenu};
                showUserConversationsButton.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, isOpenBinding);

                CommandBindings.Add(new CommandBinding(_showBothUsersConversationsCommand,
                                                       ExecutedShowBothUsersConversationsCommand));
                allConversationsMenuItem.Command = _showBothUsersConversationsCommand;
                allConversationsMenuItem.CommandTarget = richTextBox;

                CommandBindings.Add(new CommandBinding(_showLocalUsersConversationsCommand,
                                                       ExecutedShowLocalUsersConversationsCommand));
                localConversationsMenuItem.Command = _showLocalUsersConversationsCommand;
                localConversationsMenuItem.CommandTarget = richTextBox;

                CommandBindings.Add(new CommandBinding(_showRemoteUsersConversationsCommand,
                                                       ExecutedShowRemoteUsersConversationsCommand));
                remoteConversationsMenuItem.Command = _showRemoteUsersConversationsCommand;
                remoteConversationsMenuItem.CommandTarget = richTextBox;
            }

            toolBarControl.SetCommandsManager(_managersCoordinator.CommandsManager);
            parentLineControl.SetCommandsManager(_managersCoordinator.CommandsManager);

            // Removing the group box's context menu means the conversations menu opens only from
            // the toolbar button.
            localUserInformationGroupBox.ContextMenu = null;

            // The XAML binds IsUserResolveManagerAvailable against this control.
            DataContext = this;

            // Language changes rebuild all captions and content. The handler is removed in
            // Dispose.
            TranslationManager.Instance.LanguageChanged += LanguageChanged;
        }

        #endregion Конструктор

        #region Свойства

        public string LocalUser
        {
            get { return _document.DocumentFieldValue("local_user"); }
        }

        public string LocalIPAddress
        {
            get
            {
                // Octets are read from local_ip3 down to local_ip0, so local_ip3 is the leftmost
                // part of the dotted address.
                return string.Format("{0}.{1}.{2}.{3}", _document.FieldValue("local_ip3"),
                                     _document.FieldValue("local_ip2"), _document.FieldValue("local_ip1"),
                                     _document.FieldValue("local_ip0"));
            }
        }

        public List<String> RemoteUsers
        {
            get
            {
                var remoteUsers = new List<string>();
                string users;

                // An opened document carries the full participant list, one per line. Otherwise
                // only the summary field is available, and it is comma-separated.
                if (_document.IsOpened)
                {
                    users = _document.FieldValue("skype_sul");
                    string[] usersArray = users.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    remoteUsers.AddRange(usersArray);
                }
                else
                {
                    users = _document.FieldValue("skype_ssul");
                    string[] usersArray = users.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
                    remoteUsers.AddRange(usersArray);

                    // The summary list may end with a "... (" entry that marks truncation rather
                    // than naming a user, so that entry is dropped.
                    if (remoteUsers.Count != 0 && remoteUsers[remoteUsers.Count - 1].StartsWith("... ("))
                    {
                        remoteUsers.RemoveAt(remoteUsers.Count - 1);
                    }
                }

                string remoteUser = _document.FieldValue("remote_user");

                // remote_user is added only when it is non-empty and not already listed, so it is
                // never duplicated.
                if (remoteUser != string.Empty && !remoteUsers.Contains(remoteUser))
                {
                    remoteUsers.Add(remoteUser);
                }

                users = _document.FieldValue("remote_users");

                if (users != string.Empty)
                {
                    string[] usersArray = users.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);

                    remoteUsers.AddRange(usersArray);
                    // Duplicates are removed only on this path, after the two sources have been
                    // concatenated.
                    remoteUsers = remoteUsers.Distinct().ToList();
                }

                // The local user is excluded, so the capturing account never appears among the
                // remote participants.
                return remoteUsers.Except(new[] { LocalUser }).ToList();
            }
        }

        public int MessageCount
        {
            get
            {
                int messageCount;
                // A missing or non-numeric value leaves messageCount at 0, which LanguageChanged
                // treats as "no count to show".
                int.TryParse(_document.FieldValue("message_count"), out messageCount);
                return messageCount;
            }
        }

        public string Received
        {
            get { return _document.FieldValue("received"); }
        }

        public virtual int CallDuration
        {
            get
            {
                try
                {
                    // Any parse failure yields 0, and callers treat 0 as "no call duration".
                    return int.Parse(_document.FieldValue("call_duration"));
                } catch (Exception)
                {
                    return 0;
                }
            }
        }

        public int CallRate
        {
            get
            {
                try
                {
                    // The rate is in thousandths of a currency unit (see LanguageChanged); 0 means
                    // unknown.
                    return int.Parse(_document.FieldValue("call_rate"));
                } catch (Exception)
                {
                    return 0;
                }
            }
        }

        public string CallRateCurrency
        {
            get { return _document.FieldValue("call_rate_currency"); }
        }

        public string OriginalFilename
        {
            get { return _document.FieldValue("original_filename"); }
        }

        /// <summary>
        /// This is bound from XAML through DataContext = this, and hides both resolved-user views
        /// when the auth server is not connected.
        /// </summary>
        public virtual Visibility IsUserResolveManagerAvailable
        {
            get
            {
                if (!_managersCoordinator.IsUsersAuthServerConnected)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        #endregion Свойства

        #region Методы

        /// <summary>
        /// Выводит содержимое документа в формате text/skype
        /// </summary>
        private void ViewDocumentText()
        {
            string fileName = _document.FileName(WithContentTypes.Original);
            var xmlDocument = new XmlDocument();
            // With no resolver, DTDs and external entities referenced by the captured file are not
            // fetched while loading.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(fileName);

            if (xmlDocument.DocumentElement == null)
                return;

            XmlNode bodyNode = xmlDocument.DocumentElement.SelectSingleNode("body");

            if (bodyNode == null)
                return;

            XmlNodeList xmlNodeList = bodyNode.SelectNodes("div");

            if (xmlNodeList == null)
                return;

            _messages.Clear();
            foreach (XmlNode node in xmlNodeList)
            {
                var message = new Message();
                XmlAttribute senderUserAttribute = node.Attributes["sender_user"];

                // A div without sender_user is skipped entirely, including any edits nested in it.
                if (senderUserAttribute != null)
                {
                    // A message counts as received whenever its sender differs from the local
                    // user. When LocalUser is empty, every message is received.
                    message.IsReceived = LocalUser != senderUserAttribute.Value;
                    message.Text = node.FirstChild != null ? node.FirstChild.InnerText : string.Empty;

                    XmlAttribute dateTimeAttribute = node.Attributes["datetime"];
                    string dateTime = dateTimeAttribute != null
                                          ? dateTimeAttribute.Value
                                          : TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.Unknown");

                    // An unparseable or missing time stays default(DateTime), whose Hour is 0.
                    // Such messages fall into the highlighted block when the selected hour is 0.
                    DateTime time = default(DateTime);
                    try
                    {
                        time = DateTime.Parse(dateTime);
                        time = time.ToLocalTime();
                    }
                    catch (Exception)
                    {
                    }
                    message.DateTime = time;

                    XmlAttribute messageTypeAttribute = node.Attributes["message_type"];
                    // A missing attribute maps to -1. A present but non-numeric value makes
                    // int.Parse throw, and nothing here catches it.
                    message.MessageType = (SkypeMessageType) (messageTypeAttribute != null
                                                               ? int.Parse(messageTypeAttribute.Value)
                                                               : -1);

                    message.User = senderUserAttribute != null
                                       ? senderUserAttribute.Value
                                       : TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.Unknown");

                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        // Only nested div elements are edit records. The message text itself comes
                        // from the node's first child.
                        if (!(childNode is XmlNode) || childNode.Name.ToLower() != "div")
                            continue;
                        
                        var editedInfo = new EditedInfo();

                        XmlAttribute editedByUserAttribute = childNode.Attributes["editedby_user"];
                        editedInfo.EditByUser = editedByUserAttribute != null
                                                    ? editedByUserAttribute.Value
                                                    : TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.Unknown");
                    
                        XmlAttribute dateTimeAttribute2 = childNode.Attributes["datetime"];
                        string dateTime2 = dateTimeAttribute2 != null
                                               ? dateTimeAttribute2.Value
                                               : TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.Unknown");

                        try
                        {
                            time = DateTime.Parse(dateTime2);
                            // If parsing fails, the raw attribute text (or the "Unknown" caption)
                            // is shown as is.
                            dateTime2 = time.ToLocalTime().ToString();
                        }
                        catch (Exception)
                        {
                        }
                        editedInfo.DateTime = dateTime2;

                        editedInfo.Text = childNode.FirstChild != null ? childNode.FirstChild.InnerText : string.Empty;

                        // The list is created only when an edit exists. BuildFlowDocument relies
                        // on null meaning "no edits".
                        if (message.EditedInfoList == null)
                        {
                            message.EditedInfoList = new List<EditedInfo>();
                        }

                        message.EditedInfoList.Add(editedInfo);
                    }

                    _messages.Add(message);
                }
            }

            richTextBox.Document = BuildFlowDocument(_messages);
        }

        /// <summary>
        /// Выводит содержимое документа в формате sms/skype
        /// </summary>
        private void ViewDocumentSms()
        {
            string fileName = _document.FileName(WithContentTypes.Original);

            var document = new FlowDocument();
            var paragraph = new Paragraph {Margin = new Thickness(0)};
            // The SMS body is read as UTF-8 and shown verbatim in one paragraph.
            string text = File.ReadAllText(fileName, Encoding.UTF8);

            paragraph.Inlines.Add(text);
            document.Blocks.Add(paragraph);

            richTextBox.Document = document;
        }

        /// <summary>
        /// Builds one paragraph per message. Consecutive messages in the selected hour form one
        /// bordered, shaded block: the first gets a top border, and the block is closed with a
        /// bottom border when it ends. Example: hours 9,10,10,11 with _hour = 10 gives the second
        /// paragraph top = 1, the third top = 0, and the third gets bottom = 1 when the 11 o'clock
        /// message arrives.
        /// </summary>
        private FlowDocument BuildFlowDocument(IList<Message> messages)
        {
            var document = new FlowDocument();

            bool isFirst = true;
            bool isHourBegins = false;
            Paragraph paragraph = null;

            foreach (Message message in messages)
            {
                // This closes the bottom border of the previous paragraph once its hour run has
                // ended.
                if (isHourBegins && message.DateTime.Hour != _hour)
                {
                    paragraph.BorderThickness = new Thickness(1, paragraph.BorderThickness.Top, 1, 1);
                    isHourBegins = false;
                }

                paragraph = new Paragraph {Margin = new Thickness(0), Padding = new Thickness(4)};

                if (message.DateTime.Hour == _hour)
                {
                    paragraph.Background = Brushes.AliceBlue;
                    // Only the first paragraph of a run gets a top border, so the block reads as
                    // one box.
                    paragraph.BorderThickness = new Thickness(1, isHourBegins ? 0 : 1, 1, 0);
                    paragraph.BorderBrush = Brushes.DarkRed;

                    isHourBegins = true;
                }

                string text = message.DisplayName;

                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    // A line break precedes every name except the first, separating messages.
                    text = Environment.NewLine + text;
                }

                var user = new Run(text)
                               {
                                   FontWeight = FontWeights.Bold,
                                   Foreground = message.IsReceived ? Brushes.Gray : Brushes.Blue
                               };
                var body = new Run(message.Text);

                // Non-"Said" types are shown in italics and prefixed with the type's description.
                if (message.MessageType != SkypeMessageType.Said)
                {
                    user.FontStyle = body.FontStyle = FontStyles.Italic;

                    body.Text = message.MessageType.GetDescription() + ": " + body.Text;
                }

                paragraph.Inlines.Add(user);
                paragraph.Inlines.Add(Environment.NewLine);
                paragraph.Inlines.Add(body);

                if (message.EditedInfoList != null)
                {
                    paragraph.Inlines.Add(Environment.NewLine);

                    int i = 0;
                    foreach (var editedInfo in message.EditedInfoList)
                    {
                        var editByUser =
                            new Run("   " + TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.EditedBy") + " " +
                                    editedInfo.EditByUser + " (" + editedInfo.DateTime + "): ")
                                {                                    
                                    FontWeight = FontWeights.Bold,
                                    Foreground = (message.IsReceived && (editedInfo.EditByUser == message.User)) ? 
                                      Brushes.Gray
                                      :
                                      Brushes.Blue,
                                    Background = Brushes.Lavender
                                };

                        paragraph.Inlines.Add(editByUser);
                        paragraph.Inlines.Add(editedInfo.Text);

                        // Line breaks go between edits, never after the last one.
                        if (message.EditedInfoList.Count > ++i)
                        {
                            paragraph.Inlines.Add(Environment.NewLine);
                        }
                    }
                }                

                document.Blocks.Add(paragraph);
            }
                        
            // If the list ends inside the highlighted run, no later message closed it, so it is
            // closed here.
            if  (isHourBegins && messages.Count() > 0 && messages[messages.Count() - 1].DateTime.Hour == _hour) 
            {
                paragraph.BorderThickness = new Thickness(1, paragraph.BorderThickness.Top, 1, 1);
            }

            document.ColumnGap = 0;

            return document;
        }
                
        #endregion Методы

        #region Команды

        private void ExecutedShowUsersConversationsCommand(object sender, ExecutedRoutedEventArgs e)
        {
            conversationsMenu.PlacementTarget = showUserConversationsButton;
            conversationsMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            conversationsMenu.IsOpen = true;
        }

        private void ExecutedShowBothUsersConversationsCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Without a local user the search is less specific, so the reviewer must confirm
            // before it runs.
            if (LocalUser == string.Empty)
            {
                if (MessageBox.Show(Application.Current.MainWindow,
                                TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.ConversationWarning") + "\r\n" +
                                TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.WantContinue"),
                                TranslationManager.Instance.Translate("Confirmation"),
                                MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return;
            }

            IViewerCommandsManager commandsManager = _managersCoordinator.CommandsManager;
            IViewerCommand executeSearchCommand = commandsManager.CommandByID(ViewerCommands.ExecuteSearch);

            // If no search command is registered, nothing happens.
            if (executeSearchCommand == null)
                return;

            var skypeSearchRequest = new SkypeSearchRequestGenerator
                                     {
                                         QueryString = string.Empty,
                                         LocalUserIPAddress = LocalIPAddress,
                                         LocalUser = LocalUser,
                                         RemoteUsers = RemoteUsers,
                                         Type = SearchRequestType.BothUsers,
                                         SearchInMessengers = true,
                                         ResultCount = 1000
                                     };

            executeSearchCommand.Execute(executeSearchCommand, skypeSearchRequest);
        }

        private void ExecutedShowLocalUsersConversationsCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (LocalUser == string.Empty)
            {
                if (MessageBox.Show(Application.Current.MainWindow,
                                TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.ConversationWarning") + "\r\n" +
                                TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.WantContinue"),
                                TranslationManager.Instance.Translate("Confirmation"),
                                MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return;
            }

            IViewerCommandsManager commandsManager = _managersCoordinator.CommandsManager;
            IViewerCommand executeSearchCommand = commandsManager.CommandByID(ViewerCommands.ExecuteSearch);

            if (executeSearchCommand == null)
                return;

            var skypeSearchRequest = new SkypeSearchRequestGenerator
                                     {
                                         QueryString = string.Empty,
                                         LocalUserIPAddress = LocalIPAddress,
                                         LocalUser = LocalUser,
                                         Type = SearchRequestType.LocalUser,
                                         SearchInMessengers = true,
                                         ResultCount = 1000
                                     };
            
            executeSearchCommand.Execute(executeSearchCommand, skypeSearchRequest);
        }

        private void ExecutedShowRemoteUsersConversationsCommand(object sender, ExecutedRoutedEventArgs e)
        {
            IViewerCommandsManager commandsManager = _managersCoordinator.CommandsManager;
            IViewerCommand executeSearchCommand = commandsManager.CommandByID(ViewerCommands.ExecuteSearch);

            if (executeSearchCommand == null)
                return;

            var skypeSearchRequest = new SkypeSearchRequestGenerator
                                     {
                                         QueryString = string.Empty,
                                         RemoteUsers = RemoteUsers,
                                         Type = SearchRequestType.RemoteUser,
                                         SearchInMessengers = true,
                                         ResultCount = 1000
                                     };

            executeSearchCommand.Execute(executeSearchCommand, skypeSearchRequest);
        }

        #endregion Команды

        #region Implementation of IViewerPlugin

        #region Properties

        public string AcceptedFormat
        {
            // The list of accepted formats ends with a trailing comma.
            get { return SkypeViewerPluginFactory.AcceptedFormats + ","; }
        }

        #endregion Properties

        #region Methods

        public void SetDocument(ISearchDocument document)
        {
            _document = document;
            _mimeType = _document.MimeType(WithContentTypes.Original);

            toolBarControl.SetDocument(_document);
            parentLineControl.SetDocument(_document);
            interceptDateControl.SetDocument(_document);

            localUserResolvedInformation.UserInformation.ResolveLocalUserInformationByDocument(_document);
            remoteUserResolvedInformation.UserInformation.ResolveRemoteUserInformationByDocument(_document);

            // The same routine that handles language changes builds the initial view.
            LanguageChanged(null, null);
        }

        private void toolBarControl_OnSaveDocument(object sender, RoutedEventArgs e)
        {
            ISearchDocumentChildren children = _document.Children;

            // Saving merges exactly two child audio documents. With any other count, nothing is
            // saved.
            if (children.Count == 2)
            {
                try
                {
                    var saveFileDialog = new Microsoft.Win32.SaveFileDialog
                                         {
                                             Filter = TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.AudioFiles")
                                         };

                    // Cancelling the dialog leaves without touching any files.
                    if (saveFileDialog.ShowDialog() != true)
                        return;

                    string fileName1 = children.Child(0).Document.FileName(WithContentTypes.Original);
                    string fileName2 = children.Child(1).Document.FileName(WithContentTypes.Original);

                    // The current user's data path is passed to the merge along with the two
                    // children.
                    WAVFile.MergeAudioFiles(new[] {fileName1, fileName2}, saveFileDialog.FileName,
                                            ProjectCommonInformation.CurrentUserDataPath);
                }
                catch (Exception ex)
                {
                    NorleZo.SecureTower.CommonInformation.Log.MainLog.Error(
                        TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.CanNotSave"), ex);

                    MessageBox.Show(Application.Current.MainWindow,
                                    TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.CanNotSave") +
                                    " " + Environment.NewLine + ex.Message, TranslationManager.Instance.Translate("Warning"), MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                }
            }
        }

        public void SetDeepLevel(int deepLevel)
        {
            _deepLevel = deepLevel;

            // Level 0 is the top viewer. Nested viewers get a dimmed toolbar without captions,
            // parent line or intercept date.
            if (_deepLevel == 0)
                toolBarControl.OpenAtNewTabButtonVisible = false;
            else
            {
                toolBarControl.ToolBarOpacity = FormatViewerPluginsParameters.ToolBarOpacityForNonZeroLevel;
                toolBarControl.ShowButtonCaptions = false;
                parentLineControl.Visible = false;
                interceptDateControl.Visibility = Visibility.Collapsed;
            }
        }

        public void SetParameters(IViewerParameters parameters)
        {
            if (parameters == null)
                return;

            for (int i = 0; i < parameters.ParamCount; i++)
            {
                // The name match ignores case. The first Int32 value wins, and non-integer values
                // are skipped.
                if (string.Compare(ViewerParameters.SelectedHourParameter, parameters.ParamName(i), true) == 0)
                {
                    object paramValue = parameters.ParamValue(i);

                    if (paramValue is Int32)
                    {
                        _hour = (int) paramValue;
                        return;
                    }
                }
            }
        }

        public UserControl Viewer()
        {
            return this;
        }

        public bool IsDocumentSet
        {
            get { return _document != null; }
        }

        #endregion Methods

        #endregion Implementation of IViewerPlugin

        private void SaveSettings()
        {
            ISettings settingsManager = _managersCoordinator.SettingsManager;
            ISettingsNode pluginsNode = settingsManager["Plugins"];
            ISettingsNode plugin =
                pluginsNode["SkypeViewerPlugin"];
        }       

        private void LoadSettings()
        {
            ISettings settingsManager = _managersCoordinator.SettingsManager;
            ISettingsNode pluginsNode = settingsManager["Plugins"];
            ISettingsNode plugin =
                pluginsNode["SkypeViewerPlugin"];

            bool showUserInformation = plugin.GetStringAttribute("Show_user_information") != "0";
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The unsubscribe mirrors the constructor's subscription, so a disposed viewer no
            // longer rebuilds on language change.
            TranslationManager.Instance.LanguageChanged -= LanguageChanged;

            localUserResolvedInformation.UserInformation.Dispose();
            remoteUserResolvedInformation.UserInformation.Dispose();

            player.Close();
        }

        #endregion

        private void LanguageChanged(object sender, EventArgs e)
        {
            if (showUserConversationsButton != null)
                showUserConversationsButton.ToolTip = _showUsersConversationsCommand.Text = TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.UsersConversations");
            allConversationsMenuItem.Header = _showBothUsersConversationsCommand.Text = TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.BothUsersConversations");
            localConversationsMenuItem.Header = _showLocalUsersConversationsCommand.Text = TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.LocalUserConversations");
            remoteConversationsMenuItem.Header = _showRemoteUsersConversationsCommand.Text = TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.RemoteUsersConversations");

            _localUserPropertyDictionary.Clear();
            _remoteUserPropertyDictionary.Clear();
            _commonPropertyDictionary.Clear();

            // With no local_ip fields the address is only its three dots.
            if (!string.IsNullOrEmpty(LocalIPAddress.Trim('.')))
            {
                _localUserPropertyDictionary.Add(new IPAddressPropertyData
                {
                    Caption = TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.IPAddress"),
                    Value = LocalIPAddress
                });
            }

            if (!string.IsNullOrEmpty(LocalUser))
            {
                _localUserPropertyDictionary.Add(new PropertyData
                {
                    Caption = TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.User"),
                    Value = LocalUser
                });
            }

            // RemoteUsers is never null, so this row is always added, with an empty value when
            // there are no remote users.
            if (RemoteUsers != null)
            {
                _remoteUserPropertyDictionary.Add(new PropertyData
                {
                    Caption =
                        RemoteUsers.Count == 1
                            ? TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.User")
                            : TranslationManager.Instance.Translate("Client.MSNViewerPlugin.Users"),
                    Value = string.Join(", ", RemoteUsers.ToArray())
                });
            }


            if (MessageCount != 0)
            {
                // The header shows the singular or plural form depending on the message count.
                conversationContentGroupBox.Header = " " + TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.ConversationContent") +
                                                    " (" +
                                                    (MessageCount == 1
                                                         ? string.Format(
                                                               TranslationManager.Instance.Translate(
                                                                   "Client.OSCARViewerPlugin.SingleMessage"),
                                                               MessageCount)
                                                         : string.Format(
                                                               TranslationManager.Instance.Translate(
                                                                   "Client.OSCARViewerPlugin.MultyMessages"),
                                                               MessageCount)) + ")";
            }

            if (CallDuration != 0)
            {
                _commonPropertyDictionary.Add(new PropertyData
                {
                    Caption = TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.CallDuration"),
                    Value = TimeSpan.FromSeconds(CallDuration).ToString()
                });
            }

            if (CallRate != 0 && CallRateCurrency != string.Empty)
            {
                // The stored rate is in thousandths per minute. For example, 1250 is shown as
                // 1.25.
                double ratePerMinute = System.Math.Round((double)CallRate / 1000, 4);

                string ratePerMinuteString = string.Format(TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.RateIn"), ratePerMinute, CallRateCurrency);

                _commonPropertyDictionary.Add(new PropertyData
                {
                    Caption = TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.CallRate"),
                    Value = ratePerMinuteString
                });

                if (CallDuration != 0)
                {
                    // Cost is rate per minute × minutes. For example, 1250 and 90 s give 1.25 ×
                    // 1.5 = 1.875.
                    double callCost = (double)CallRate / 1000 * CallDuration / 60;
                    callCost = System.Math.Round(callCost, 4);

                    string priceString = string.Format("≈{0} {1}", callCost, CallRateCurrency);

                    _commonPropertyDictionary.Add(new PropertyData
                    {
                        Caption = TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.CallCost"),
                        Value = priceString
                    });
                }              
            }

            if (string.Compare(_mimeType, MimeTypes.SkypeText, true) == 0)
            {
                ViewDocumentText();
                richTextBox.Visibility = Visibility.Visible;
            }
            else if (string.Compare(_mimeType, MimeTypes.SkypeSms, true) == 0)
            {
                ViewDocumentSms();
                richTextBox.Visibility = Visibility.Visible;
            }
            else
            {
                conversationContentGroupBox.Header = TranslationManager.Instance.Translate("Client.SkypeViewerPlugin.AudioContent");

                // Every language change calls this routine, so the player and the save handler are
                // set up only once, and the save handler is subscribed only once.
                if (!_isAudioAlreadySet)
                {
                    player.SetDocument(_document);
                    _isAudioAlreadySet = true;
                    player.Visibility = Visibility.Visible;
                    toolBarControl.SaveButtonVisible = true;
                    toolBarControl.OnSaveDocument += toolBarControl_OnSaveDocument;
                }
            }

            // The same list instances are reassigned. Clearing first forces the grid to pick up
            // the new contents.
            localUserPropertyGrid.Properties = null;
            localUserPropertyGrid.Properties = _localUserPropertyDictionary;

            remoteUserPropertyGrid.Properties = null;
            remoteUserPropertyGrid.Properties = _remoteUserPropertyDictionary;

            if (_commonPropertyDictionary.Count != 0)
            {
                commonPropertyGrid.Properties = null;
                commonPropertyGrid.Properties = _commonPropertyDictionary;

            }
            else
            {
                // With no call data the whole common group is hidden.
                commonPropertyGroup.Visibility = Visibility.Collapsed;
            }
        }
    }
}
