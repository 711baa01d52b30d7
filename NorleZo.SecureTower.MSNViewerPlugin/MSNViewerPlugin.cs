using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using NorleZo.SecureTower.ISFViewerPlugin;
using NorleZo.SecureTower.InterfaceDeclarations;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using viewer = NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.MSNViewerPlugin {

    /// <summary>Просмотрщик сообщений MSN.</summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling"), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public partial class MSNViewerPlugin : UserControl, viewer.IViewerPlugin, IDisposable {
        /// <summary>Конструктор.</summary>
        public MSNViewerPlugin(viewer.IManagersCoordinator managersCoordinator) {
            InitializeComponent();
            _managersCoordinator = managersCoordinator;
            this._users = new List<UserInfo>();

            toolBarControl.ViewDocumentInNativeFormatButtonVisible = false;

            // Command, toolbar button and saved state are wired only when the toggle resource
            // exists. LoadSettings and the command handler dereference the button, so they must
            // stay inside this check.
            this.showInformationButton = mainGrid.FindResource("showInformationButton") as ToggleButton;
            if (this.showInformationButton != null) {
                this.CommandBindings.Add(new CommandBinding(this._showUserInformationCommand, this.ExecutedShowUserInformationCommand));
                this.showInformationButton.Command = this._showUserInformationCommand;
                this.showInformationButton.CommandTarget = this.conversationRichTextBox;

                this.toolBarControl.AddButton(this.showInformationButton, 1);

                LoadSettings();
            }

            toolBarControl.SetCommandsManager(_managersCoordinator.CommandsManager);
            parentLineControl.SetCommandsManager(_managersCoordinator.CommandsManager);

            // Self as DataContext serves the XAML binding to IsUserResolveManagerAvailable.
            this.DataContext = this;

            // The singleton's event keeps a reference to this control until Dispose removes the
            // handler.
            TranslationManager.Instance.LanguageChanged += this.LanguageChanged;
        }

        private readonly RoutedUICommand _showUserInformationCommand = new RoutedUICommand(string.Empty, "showUserInformation", typeof(MSNViewerPlugin));
        private readonly viewer.IManagersCoordinator _managersCoordinator;
        private readonly ToggleButton showInformationButton;
        private readonly List<UserInfo> _users;
        private readonly IList<MSNMessage> _messages = new List<MSNMessage>();
        private ISearchDocument _document;
        private int _deepLevel;
        private int _hour;

        /// <summary>Показывает документ.</summary>
        private void ViewDocument() {
            BuildDocument();
        }

        /// <summary>Построение документа просмотра.</summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void BuildDocument() {
            this._users.Clear();

            string docFileName = this._document.FileName(WithContentTypes.Original);
            var messages = new XmlDocument();
            // With no resolver, DTDs or external entities referenced by the file are not fetched.
            messages.XmlResolver = null;
            messages.Load(docFileName);

            if (messages.DocumentElement == null) {
                return;
            }

            XmlNode docNode = messages.DocumentElement.SelectSingleNode("body");
            if (docNode == null) {
                return;
            }

            XmlNodeList docNodeList = docNode.SelectNodes("div");
            if (docNodeList == null) {
                return;
            }

            // A case-insensitive "yes" in msn_group switches how the sender of each div is read.
            bool messagesInGroup = 0 == string.Compare(this._document.FieldValue("msn_group"), "yes", true);

            this._messages.Clear();
            foreach (XmlNode item in docNodeList) {
                var message = new MSNMessage();

                string hostIp = string.Empty;
                XmlAttribute remoteUserAttribute;
                // In group chats the sender comes from "from", and IsReceived stays false.
                // Otherwise a div without "received" is skipped and is neither shown nor counted.
                if (messagesInGroup) {
                    remoteUserAttribute = item.Attributes["from"];
                } else {
                    XmlAttribute directionAttribute = item.Attributes["received"];
                    if (directionAttribute == null) {
                        continue;
                    }

                    string messageDirection = directionAttribute.Value;
                    if (0 == string.Compare(messageDirection, "true", true)) {
                        remoteUserAttribute = item.Attributes["remote_user"];
                        message.IsReceived = true;
                    } else if (item.Attributes["local_user"] != null) {
                        remoteUserAttribute = item.Attributes["local_user"];
                    } else {
                        remoteUserAttribute = null;
                        // With neither a received flag nor a local user, the message is attributed
                        // to a dotted address joined from local_ip3 down to local_ip0, in that
                        // order.
                        hostIp = string.Format("{0}.{1}.{2}.{3}", this._document.FieldValue("local_ip3"), this._document.FieldValue("local_ip2"), this._document.FieldValue("local_ip1"), this._document.FieldValue("local_ip0"));
                    }
                }

                message.User = remoteUserAttribute != null
                    ? remoteUserAttribute.Value 
                    : hostIp;

                // Users are matched case-insensitively. A user's first message creates the entry
                // with count 1, and later messages increment it. Messages with an empty user are
                // still shown but not listed.
                if (message.User != string.Empty) {
                    IEnumerable<UserInfo> users = this._users.Where(a => 0 == string.Compare(a.UserName, message.User, true));
                    UserInfo usr = users.Count() > 0 ? users.First() : null;
                    if (usr == null) {
                        this._users.Add(new UserInfo(message.User));
                    } else {
                        usr.MessageCount += 1;
                    }
                }

                message.Text = item.InnerText;

                XmlAttribute ink = item.Attributes["ink"];
                if (ink != null) {
                    message.Ink = ink.Value;
                }

                XmlAttribute dateTimeAttribute = item.Attributes["datetime"];
                string dateTimeString = dateTimeAttribute != null
                                            ? dateTimeAttribute.Value
                                            : "unknown";
                // A missing or unparseable datetime leaves DateTime at its default, whose hour is
                // 0, so such messages are highlighted when hour 0 is selected. The "unknown"
                // fallback never parses.
                try {
                    DateTime dt = DateTime.Parse(dateTimeString);
                    // A parsed value of unspecified kind is treated as UTC by ToLocalTime.
                    message.DateTime = dt.ToLocalTime();
                } catch (Exception) {
                }

                this._messages.Add(message);
            }

            this.usersListView.ItemsSource = this._users;
            
            // Renders the messages and the header through the same path used when the language
            // changes.
            this.LanguageChanged(null, null);
        }

        private FlowDocument BuildFlowDocument(IList<MSNMessage> messages) {
            var flowDocument = new FlowDocument();

            bool isSelectedFound = false;
            Paragraph paragraph = null;
            int pageWidth = 0;
            foreach (var message in messages) {
                // Once a selected-hour paragraph has been seen, each message from another hour
                // gives the paragraph before it side and bottom borders. This closes the frame
                // drawn around the selected hour's messages.
                if (isSelectedFound && message.DateTime.Hour != this._hour) {
                    paragraph.BorderThickness = new Thickness(1, paragraph.BorderThickness.Top, 1, 1);
                }

                paragraph = new Paragraph {
                    Margin = new Thickness(0),
                    Padding = new Thickness(4)
                };

                if (message.DateTime.Hour == this._hour) {
                    paragraph.Background = Brushes.AliceBlue;
                    // Paragraphs in the selected hour share one frame. Only the first one gets a
                    // top border, and none gets a bottom border until a later message closes the
                    // frame.
                    paragraph.BorderThickness = new Thickness(1, isSelectedFound ? 0 : 1, 1, 0);
                    paragraph.BorderBrush = Brushes.DarkRed;

                    isSelectedFound = true;
                }

                var avatar = new Image {
                    Width = 16,
                    Height = 16,
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/NorleZo.SecureTower.MSNViewerPlugin;component/Images/16/MSNChat.png", UriKind.RelativeOrAbsolute))
                };
                paragraph.Inlines.Add(avatar);

                // This counts the 16-pixel avatar. The measured header width is added to it, while
                // the message text or ink width replaces the total only when it is wider.
                int currentParagraphWidth = 16;

                var embeddedText = 
                    new Bold(
                        new Run(" " + message.DisplayName + "\r\n"));
                paragraph.Inlines.Add(embeddedText);

                currentParagraphWidth += (int)GetSampleSize(" " + message.DisplayName + "\r\n", embeddedText.FontSize, embeddedText.FontFamily, embeddedText.FontStyle, embeddedText.FontWeight, embeddedText.FontStretch).Width;

                if (message.Ink != string.Empty) {
                    // Invalid Base64 throws FormatException, and this method does not catch it. If
                    // the converter yields no bitmap, the message shows only its header line.
                    byte[] data = Convert.FromBase64String(message.Ink);
                    var convertor = new ISFToPNG();
                    convertor.OpenInkAsISFFromString(data);
                    ImageSource bitmap = convertor.ConvertInkAsBitmap(null);
                    if (bitmap != null) {
                        var inkImage = new Image {
                            Width = bitmap.Width,
                            Height = bitmap.Height,
                            Source = bitmap
                        };
                        paragraph.Inlines.Add(inkImage);

                        var emptyLine = 
                            new Run("\r\n\r\n") { 
                                FontSize = 12 };
                        paragraph.Inlines.Add(emptyLine);

                        if (currentParagraphWidth < bitmap.Width) {
                            currentParagraphWidth = (int)bitmap.Width;
                        }
                    }
                } else {
                    var text = 
                        new Run("  " + message.Text + "\r\n") { 
                            FontSize = 12 };
                    int sampleSizeWidth = (int)GetSampleSize(text.Text, text.FontSize, text.FontFamily, text.FontStyle, text.FontWeight, text.FontStretch).Width;
                    if (currentParagraphWidth < sampleSizeWidth) {
                        currentParagraphWidth = sampleSizeWidth;
                    }
                    paragraph.Inlines.Add(text);
                }

                if (pageWidth < currentParagraphWidth) {
                    pageWidth = currentParagraphWidth;
                }

                flowDocument.Blocks.Add(paragraph);
            }

            // When the conversation ends inside the selected hour, no later message closes the
            // frame, so the last paragraph gets its bottom border here.
            if (isSelectedFound && messages.Count() > 0 && messages[messages.Count() - 1].DateTime.Hour == this._hour) {
                paragraph.BorderThickness = new Thickness(1, paragraph.BorderThickness.Top, 1, 1);
            }

            flowDocument.ColumnGap = 0;
            // Page width is the widest estimated paragraph plus 50. For example, avatar 16 plus
            // header 180 gives 196, and text 310 raises that paragraph to 310, so PageWidth
            // becomes 360 if no paragraph is wider.
            flowDocument.PageWidth = pageWidth + 50;

            return flowDocument;
        }

        private static Size GetSampleSize(string str, double fontSize, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch) {
            var typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
            var text = new FormattedText(str, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.RightToLeft, typeface, fontSize, Brushes.Black);
            return new Size(text.Width, text.Height);
        }

        /// <summary>Доступен или нет сервер авторизации пользователей.</summary>
        public virtual Visibility IsUserResolveManagerAvailable {
            get {
                // The class raises no change notification, so the binding reads this value only
                // when it is evaluated.
                if (!_managersCoordinator.IsUsersAuthServerConnected) {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>Возвращает формат который принимает данный просмотрщик.</summary>
        public string AcceptedFormat {
            get {
                return MSNViewerPluginFactory.AcceptedFormat;
            }
        }

        /// <summary>Связывает просмотрщик с документом.</summary>
        /// <param name="document">Документ.</param>
        public void SetDocument(ISearchDocument document) {
            this._document = document;
            this.toolBarControl.SetDocument(this._document);
            this.parentLineControl.SetDocument(this._document);
            this.interceptDateControl.SetDocument(this._document);
            this.userInformationUserControl.ResolveUserInformationsByDocument(this._document);

            // Loads and renders the file at once.
            ViewDocument();
        }

        /// <summary>Задает уровень вложенности.</summary>
        /// <param name="deepLevel">Уровень вложенности.</param>
        public void SetDeepLevel(int deepLevel) {
            this._deepLevel = deepLevel;
            // A nested viewer (non-zero level) dims the toolbar, drops captions and hides the
            // parent line, user information and intercept date. Only level 0 hides the
            // open-at-new-tab button.
            if (this._deepLevel != 0) {
                this.toolBarControl.ToolBarOpacity = viewer.FormatViewerPluginsParameters.ToolBarOpacityForNonZeroLevel;
                this.toolBarControl.ShowButtonCaptions = false;

                this.parentLineControl.Visible = false;
                this.userInformationUserControl.Visibility = Visibility.Collapsed;
                this.interceptDateControl.Visibility = Visibility.Collapsed;
            } else {
                this.toolBarControl.OpenAtNewTabButtonVisible = false;
            }
        }

        /// <summary>
        /// Init plugins.
        /// </summary>
        /// <param name="parameters">
        /// plugin parameters.
        /// </param>
        public void SetParameters(viewer.IViewerParameters parameters) {
            if (parameters == null) {
                return;
            }

            // The hour is read only during rendering, so setting it after SetDocument shows only
            // at the next SetDocument or language change.
            for (int i = 0; i < parameters.ParamCount; i++) {
                if (0 == string.Compare(viewer.ViewerParameters.SelectedHourParameter, parameters.ParamName(i), true)) {
                    object value = parameters.ParamValue(i);
                    // The first SelectedHour with an int value wins, and non-int values are
                    // skipped. Without one, the hour stays 0.
                    if (value is int) {
                        this._hour = (int)value;
                        return;
                    }
                }
            }
        }

        /// <summary>Возвращает элемент управления просмотрщика.</summary>
        public UserControl Viewer() {
            return this;
        }

        /// <summary>Возвращает значение указывающее был ли уже задан документ или нет.</summary>
        public bool IsDocumentSet {
            get {
                return this._document != null;
            }
        }

        private void SaveSettings() {
            ISettings userSettings = this._managersCoordinator.SettingsManager;
            ISettingsNode pluginsNode = userSettings["Plugins"];
            ISettingsNode viewerPluginNode = pluginsNode["MSNViewerPlugin"];

            viewerPluginNode.SetAttribute("Show_user_information", this.showInformationButton.IsChecked.Value ? "1" : "0");
        }

        private void LoadSettings() {
            ISettings userSettings = this._managersCoordinator.SettingsManager;
            ISettingsNode pluginsNode = userSettings["Plugins"];
            ISettingsNode viewerPluginNode = pluginsNode["MSNViewerPlugin"];

            string showInformation = viewerPluginNode.GetStringAttribute("Show_user_information");
            // Only "0" hides the panel. A missing or different value keeps the checked default
            // from XAML.
            if (showInformation != "0") {
                return;
            }

            this.showInformationButton.IsChecked = false;
            // Setting IsChecked does not execute the command, so the handler is called directly.
            // It also writes "0" back.
            this.ExecutedShowUserInformationCommand(null, null);
        }

        private void ExecutedShowUserInformationCommand(object sender, ExecutedRoutedEventArgs e) {
            if (this.showInformationButton.IsChecked.Value) {
                this.usersGroupBox.Visibility = Visibility.Visible;
                this.usersSplitter.Visibility = Visibility.Visible;
            } else {
                this.usersGroupBox.Visibility = Visibility.Collapsed;
                this.usersSplitter.Visibility = Visibility.Collapsed;
            }

            // Every toggle saves its state at once.
            this.SaveSettings();
        }

        public void Dispose() {
            TranslationManager.Instance.LanguageChanged -= this.LanguageChanged;
            userInformationUserControl.Dispose();
        }

        private void LanguageChanged(object sender, EventArgs e) {
            // Rebuilt on every language change because the headers contain translated text.
            this.conversationRichTextBox.Document = BuildFlowDocument(this._messages);
            this.conversationRichTextBox.IsReadOnly = true;
            // Resetting ItemsSource makes the list re-read MessageCountString, since neither the
            // List nor that property raises change notifications.
            this.usersListView.ItemsSource = null;
            this.usersListView.ItemsSource = this._users;

            // A count of 1 uses the singular format, and any other count, including 0, uses the
            // plural format.
            this.conversationContentGroupBox.Header = " " + TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.ConversationContent") + " (" + (this._messages.Count == 1 ? string.Format(TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.SingleMessage"), this._messages.Count) : string.Format(TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.MultyMessages"), this._messages.Count)) + ")";
        }
    }

    public class UserInfo : INotifyPropertyChanged {
        public UserInfo(string userName) {
            this.UserName = userName;
            this.Avatar = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/NorleZo.SecureTower.MSNViewerPlugin;component/Images/48/MSNUser.png", UriKind.RelativeOrAbsolute));
            // Starts at 1 because the entry is created for the user's first message.
            this.MessageCount = 1;
        }

        public string UserName { get; private set; }

        public ImageSource Avatar { get; private set; }

        public int MessageCount { get; set; }

        /// <summary>
        /// Not raised through PropertyChanged. The list refreshes by resetting ItemsSource.
        /// </summary>
        public string MessageCountString {
            get {
                return "(" + (this.MessageCount == 1 ? string.Format(TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.SingleMessage"), this.MessageCount) : string.Format(TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.MultyMessages"), this.MessageCount)) + ")";
            }
        }

        private bool isSelected;

        public bool IsSelected {
            get {
                return this.isSelected;
            }
            set {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private void OnPropertyChanged(String property) {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(property));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class MSNMessage 
    {
        public MSNMessage() {
            // The empty defaults are what BuildDocument and BuildFlowDocument compare against to
            // detect a missing user or ink.
            this.User = string.Empty;
            this.Text = string.Empty;
            this.Ink = string.Empty;
        }

        public DateTime DateTime { get; set; }

        public string User { get; set; }

        public string Text { get; set; }

        public string Ink { get; set; }

        public bool IsReceived { get; set; }

        public virtual string DisplayName {
            get {
                // The timestamp is formatted with the current culture.
                return this.User + " (" + this.DateTime + ")";
            }
        }
    }
}
