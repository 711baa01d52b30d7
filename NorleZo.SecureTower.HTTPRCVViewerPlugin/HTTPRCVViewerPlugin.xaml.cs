using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UIComponents;
using NorleZo.SecureTower.Wpf.Controls;

namespace NorleZo.SecureTower.HTTPRCVViewerPlugin
{
    /// <summary>
    /// Содержит визуальный компонент плагина просмотра сообщений перехваченного web-трафика
    /// </summary>
    public partial class HTTPRCVViewerPlugin : UserControl, ViewerPluginInterface.IViewerPlugin, IDisposable
    {
        /// <summary>
        /// Built once and reused, so each call to ViewDocument replaces the previously loaded
        /// content.
        /// </summary>
        private readonly ViewerPluginInterface.IManagersCoordinator _managersCoordinator;
        private SearchServerAPI.ISearchDocument _document;
        private int _deepLevel;
        /// <summary>
        /// Message count above which the load warning is shown. Stays 1000 unless the
        /// Show_load_warning_url_count setting parses as an integer.
        /// </summary>
        int _urlCount = 1000;

        readonly XmlDocument _xmlDocument = new XmlDocument();
        XmlNodeList _messages;
        private int _hour;

        /// <summary>конструктор
        /// Выполняет инициализацию компонентов
        /// </summary>
        public HTTPRCVViewerPlugin(ViewerPluginInterface.IManagersCoordinator managersCoordinator)
        {
            // Must run before any named control (toolBarControl, waitMessageBox and others) is
            // touched below.
            InitializeComponent();

            _managersCoordinator = managersCoordinator;

            // В прсмотрщик содержимого сообщений WEB-переписки не выводим кнопку
            // ViewDocumentInNativeFormatButton, потому что он редко используется
            toolBarControl.ViewDocumentInNativeFormatButtonVisible = false;

            toolBarControl.SetCommandsManager(_managersCoordinator.CommandsManager);
            parentLineControl.SetCommandsManager(_managersCoordinator.CommandsManager);

            waitMessageBox.OnButtonClick += waitMessageBox_OnButtonClick;
            // XAML bindings such as IsUserResolveManagerAvailable resolve against this control.
            DataContext = this;
            // Загружаем настройки плагина
            LoadSettings();

            // Устанавливаем подписку на собитыие - изменения языка интерфейса
            TranslationManager.Instance.LanguageChanged += LanguageChanged;
        }

        /// <summary>
        /// True means the open button was pressed and false means cancel. The checkbox state is
        /// saved in both cases.
        /// </summary>
        void waitMessageBox_OnButtonClick(bool value)
        {
            SaveSettings();

            // A negative z-index puts the hidden overlay behind the content, so it no longer takes
            // input.
            disableBlock.Visibility = Visibility.Hidden;
            Panel.SetZIndex(disableBlock, -10);

            waitMessageBox.Visibility = Visibility.Hidden;
            Panel.SetZIndex(disableBlock, -10);
            // On cancel no hour tabs are built.
            if (value)
            {
                ViewDocumentInternal();
            }
        }

        /// <summary>
        /// Requires _messages to be set by ViewDocument. Every hour scans the whole list, so 1000
        /// messages cost 24 000 node reads and parses.
        /// </summary>
        private void ViewDocumentInternal()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Each hour takes its messages from the whole list, so messages out of order or
                // across midnight are shown too.
                for (var hour = 0; hour < 24; hour++)
                {
                    var tabParagraph = new Paragraph();
                    var hourUrlCount = 0;
                    for (var currentIndex = 0; currentIndex < _messages.Count; currentIndex++)
                    {
                        // получить дату возникновения сообщения
                        var messageNode = _messages[currentIndex];
                        // A missing attribute gives "unknown", which fails to parse. The message
                        // then lands in the catch block and is listed under hour 0.
                        var attribute = messageNode.Attributes["datetime"];
                        var dateTimeStr = attribute != null ? attribute.Value : "unknown";
                        // This label is kept only when parsing fails.
                        string dateTime = TranslationManager.Instance.Translate("Client.OSCARViewerPlugin.Unknown");
                        DateTime dt;
                        try
                        {
                            dt = DateTime.Parse(dateTimeStr);
                            // A time parsed without a zone has Unspecified kind, and ToLocalTime
                            // treats it as UTC. Tabs are therefore grouped by local hour.
                            dt = dt.ToLocalTime();
                            if (hour != dt.Hour)
                            {
                                continue;
                            }
                            // Formatted with the current culture.
                            dateTime = dt.ToString();
                        }
                        catch (Exception)
                        {
                            // A message without a readable time is shown once, with the first hour.
                            if (hour != 0)
                            {
                                continue;
                            }
                        }

                        // получить текст сообщения
                        var urlText = messageNode.InnerText;
                        AddUrl(tabParagraph, dateTime, urlText);
                        hourUrlCount++;                        
                    }

                    // Hours without messages get no tab.
                    if (hourUrlCount == 0)
                    {
                        continue;
                    }

                    var tabItem = new Wpf.Controls.TabItem();
                    var richTextBox = new RichTextBox();
                    tabItem.Content = richTextBox;
                    // The wide page keeps long addresses on one line instead of wrapping them.
                    var flowDocument = new FlowDocument {PageWidth = 10000};
                    flowDocument.Blocks.Add(tabParagraph);                    
                    richTextBox.Document = flowDocument;
                    richTextBox.IsReadOnly = true;
                    // Home, End, PageUp and PageDown scroll the view.
                    richTextBox.PreviewKeyDown += urlsRichTextBox_PreviewKeyDown;
                    richTextBox.Margin = new Thickness(3);
                    richTextBox.Padding = new Thickness(4);
                    // False makes the box scroll by pixels rather than by whole blocks.
                    ScrollViewer.SetCanContentScroll(richTextBox, false);                    
                    ScrollViewer.SetVerticalScrollBarVisibility(richTextBox, ScrollBarVisibility.Visible);
                    var header = new TextBlock
                                     {
                                         Text = hour + "-" + (hour + 1),
                                         ToolTip = hourUrlCount == 1
                                                       ? string.Format(TranslationManager.Instance.Translate("Client.HTTPRCVViewerPlugin.SingleUrl"),
                                                         hourUrlCount)
                                                       : string.Format(TranslationManager.Instance.Translate("Client.HTTPRCVViewerPlugin.MultyUrls"),
                                                         hourUrlCount)
                                     };
                    tabItem.Header = header;
                    tabItem.AllowDelete = false;
                    // SetSelectedHour casts this tag to int to find the tab for _hour.
                    tabItem.Tag = hour;
                    tabControl.Items.Add(tabItem);
                }
                // Fills the group box header with the total message count now that _messages is
                // set.
                LanguageChanged(null, null);
                // Uses the hour from SetParameters, so that call must come before SetDocument to
                // take effect. If no tab matches, the selection is left unchanged.
                SetSelectedHour();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Prefers the extracted content over the original file. XmlDocument.Load throws on a
        /// missing or malformed file, and the exception reaches the SetDocument caller.
        /// </summary>
        private void ViewDocument()
        {
            // Обеспечить отображение содержимого документа
            // Загрузить документ
            string fileName = _document.IsHasExtractedContent
                                ? _document.FileName(SearchServerAPI.WithContentTypes.Extracted)
                                : _document.FileName(SearchServerAPI.WithContentTypes.Original);

            _xmlDocument.Load(fileName);

            // Убеждаемся, что документ загружен и данные, отображаемые тегом /body, присутствуют

            if (_xmlDocument.DocumentElement == null)
            {
                return;
            }

            XmlNode bodyNode = _xmlDocument.DocumentElement.SelectSingleNode("body");
            if (bodyNode == null)
            {
                return;
            }

            // Отображенные сообщения; кажое сообщени - элемент, дата-время сообщения
            // представлена атрибутом datetime, а текст сообщения - содержимым
            // элемента
            _messages = bodyNode.SelectNodes("div");
            //выводим url
            if (_messages == null)
            {
                return;
            }
            // Exactly _urlCount messages still render directly. With the default, 1001 messages
            // trigger the prompt.
            if (_messages.Count > _urlCount)
            {
                // With the checkbox cleared, large documents render without asking.
                if (waitMessageBox.showWarningCheckBox.IsChecked == true)
                {
                    disableBlock.Visibility = Visibility.Visible;
                    // The overlay sits at 10 and the message box at 15, so the box stays clickable
                    // above the overlay.
                    Panel.SetZIndex(disableBlock, 10);

                    waitMessageBox.Visibility = Visibility.Visible;
                    Panel.SetZIndex(waitMessageBox, 15);

                    // Rendering continues in waitMessageBox_OnButtonClick once the user answers.
                    return;
                }
            }
            
            ViewDocumentInternal();

        }

        private static void AddUrl(Paragraph paragraph, string dateTime, string urlText)
        {
            // Картинка ссылки
            paragraph.Inlines.Add(new Image
                                      {
                                          Width = 16,
                                          Height = 16,
                                          Source = new BitmapImage(Images.Image16_Http)
                                      });
            // Метка время
            paragraph.Inlines.Add(new Run(" (" + dateTime + "): ")
                                      {
                                          Foreground = Brushes.Gray,
                                      });

            // Ссылка; an address that is not a valid absolute URI gets no target
            Uri navigateUri;
            // On failure navigateUri is null, and the click handler then ignores the link.
            Uri.TryCreate(urlText, UriKind.Absolute, out navigateUri);
            // The trailing line break separates entries, because all entries of one hour share a
            // single paragraph.
            var hyperlink = new Hyperlink(new Run("  " + urlText + "\r\n")
                                              {
                                                  FontSize = 12,
                                                  Foreground = SystemColors.HotTrackBrush,
                                                  Cursor = Cursors.Hand
                                              })
                                {
                                    NavigateUri = navigateUri
                                };
            hyperlink.MouseLeftButtonDown += hyperlink_MouseLeftButtonDown;
            paragraph.Inlines.Add(hyperlink);
        }

        // Позволяет получить разрешение видимости плагина для пресдтавления информации об определении атрибутирования
        // пользователей по перехваченной информации
        public virtual Visibility IsUserResolveManagerAvailable
        {
            get
            {
                // Recomputed on every read, so it reflects the auth server connection at binding
                // time.
                return _managersCoordinator.IsUsersAuthServerConnected ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private static void hyperlink_MouseLeftButtonDown(
            object sender, MouseButtonEventArgs e)
        {
            var hyperlink = sender as Hyperlink;
            if (hyperlink == null || hyperlink.NavigateUri == null)
            {
                return;
            }

            // OriginalString passes the address exactly as it appeared in the message.
            ProcessEx.StartEx(hyperlink.NavigateUri.OriginalString);
        }

        /// <summary>Допустимые форматы просматриваеаемых документов
        /// [только для чтения]
        /// </summary>
        public string AcceptedFormat
        {
            get
            {
                return HTTPRCVViewerPluginFactory.AcceptedFormat + ",";
            }
        }

        /// <summary>Устанвливает просматриваемый документ
        /// Одновременно включает обработку данных 
        /// </summary>
        /// <param name="document">Просматриваемый документ</param>
        public void SetDocument(SearchServerAPI.ISearchDocument document)
        {
            _document = document;
            // Передаем информацию о документе ассоцированным элементам
            toolBarControl.SetDocument(_document);
            parentLineControl.SetDocument(_document);
            interceptDateControl.SetDocument(_document);
            // Order matters: SetDeepLevel adjusts the buttons for extracted content only once a
            // document is set.
            userInformationUserControl.ResolveUserInformationsByDocument(_document);

            ViewDocument();
        }

        /// <summary>Устанавливает уровень глубины вилки
        /// Используется плагином для настройки поведения
        /// </summary>
        public void SetDeepLevel(int deepLevel)
        {
            _deepLevel = deepLevel;

            // В паннель навигации не выводим кнопку "Отркыть в новой вкладке", если панель расположена не на
            // основном окне
            if (_deepLevel == 0)
            {
                // Не выполняем больше ничего; Мы остаемся в исходном состоянии паннели навигации
                toolBarControl.OpenAtNewTabButtonVisible = false;
            }
            else
            {
                parentLineControl.Visible = false;
                userInformationUserControl.Visibility = Visibility.Hidden;
                interceptDateControl.Visibility = Visibility.Hidden;
                toolBarControl.ToolBarOpacity = ViewerPluginInterface.FormatViewerPluginsParameters.ToolBarOpacityForNonZeroLevel;
                toolBarControl.ShowButtonCaptions = false;

                // Called before SetDocument, the button adjustments below are skipped.
                if (_document == null)
                {
                    return;
                }

                if (_document.IsHasExtractedContent)
                {
                    // Если мы находимся не на главном окне - мы должны закрыть окно просмотра + 
                    // кнопку открытия исходной формы не недоступна (исходники не
                    // сохраняются)
                    toolBarControl.OpenAtNewTabButtonVisible = false;
                    toolBarControl.OpenExternalButtonVisible = false;
                }
            }
        }

        /// <summary>Установка дополнительных особых праметров просмотра
        /// </summary>
        /// <param name="parameters">Набор параметров просмотра</param>
        public void SetParameters(ViewerPluginInterface.IViewerParameters parameters)
        {
            // Обработка отсутствующего набора параметров
            if (parameters == null)
            {
                return;
            }

            // Обработка особых значений
            for (int i = 0; i < parameters.ParamCount; i++)
            {
                // Names match case-insensitively. The first matching parameter with an int value
                // wins, and non-int values are skipped.
                if (string.Compare(ViewerPluginInterface.ViewerParameters.SelectedHourParameter, parameters.ParamName(i), true) == 0)
                {
                    object value = parameters.ParamValue(i);
                    if (value is int)
                    {
                        _hour = (int) value;
                        return;
                    }
                }
            }
        }

        /// <summary>Визуальный интерфейс плагина
        /// </summary>
        public UserControl Viewer()
        {
            return this;
        }

        /// <summary>Признак устновки документа
        /// </summary>
        public bool IsDocumentSet
        {
            get
            {
                return _document != null;
            }
        }

        private static void urlsRichTextBox_PreviewKeyDown(
            object sender, KeyEventArgs e)
        {
            var richTextBox = sender as System.Windows.Controls.RichTextBox;
            if (richTextBox == null)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Home:
                    richTextBox.ScrollToHome();
                    e.Handled = true;
                    break;
                case Key.End:
                    richTextBox.ScrollToEnd();
                    e.Handled = true;
                    break;
                case Key.PageUp:
                    richTextBox.PageUp();
                    e.Handled = true;
                    break;
                case Key.PageDown:
                    richTextBox.PageDown();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>Освободить ранее выделенные ресурсы
        /// </summary>
        public void Dispose()
        {
            // The singleton manager would otherwise keep this control reachable through the
            // handler.
            TranslationManager.Instance.LanguageChanged -= LanguageChanged;
            userInformationUserControl.Dispose();
        }

        private void SetSelectedHour()
        {
            // Each hour has at most one tab, so at most one item matches.
            foreach (Wpf.Controls.TabItem tabItem in tabControl.Items.OfType<Wpf.Controls.TabItem>().Where(tabItem => (int) tabItem.Tag == _hour))
            {
                tabControl.SelectedItem = tabItem;
            }
        }

        private void SaveSettings()
        {
            var setMgr = _managersCoordinator.SettingsManager;
            var plugins = setMgr["Plugins"];
            var html = plugins["HTTPRCVViewerPlugin"];

            // Stored as "1" or "0". LoadSettings reacts only to "0".
            html.SetAttribute("Show_load_warning", waitMessageBox.showWarningCheckBox.IsChecked.Value ? "1" : "0");

        }

        private void LoadSettings()
        {
            var setMgr = _managersCoordinator.SettingsManager;
            var plugins = setMgr["Plugins"];
            var html = plugins["HTTPRCVViewerPlugin"];
            try
            {
                // A missing or non-numeric value keeps the current threshold.
                _urlCount = int.Parse(html.GetStringAttribute("Show_load_warning_url_count"));
            }
            catch (Exception)
            {
            }
            // Any value other than "0", including a missing one, leaves the checkbox at its XAML
            // default.
            if (html.GetStringAttribute("Show_load_warning") == "0")
            {
                waitMessageBox.showWarningCheckBox.IsChecked = false;
            }
        }
        /// <summary>Обработка события изменения языка интерфейса
        /// </summary>
        private void LanguageChanged(object sender, EventArgs e)
        {
            // Before a document with messages is loaded, the header is left unchanged.
            // ViewDocumentInternal also calls this with null arguments.
            if (_messages == null)
            {
                return;
            }

            // Counts every div under body, including messages that are shown under hour 0 for lack
            // of a readable time.
            urlsGroupBox.Header = " " + TranslationManager.Instance.Translate("Client.HTTPRCVViewerPlugin.VisitedUrls") + " (" +

                (_messages.Count == 1
                            ? string.Format(TranslationManager.Instance.Translate("Client.HTTPRCVViewerPlugin.SingleUrl"),
                                      _messages.Count)
                            : string.Format(TranslationManager.Instance.Translate("Client.HTTPRCVViewerPlugin.MultyUrls"),
                                      _messages.Count)) + ")";
        }
    }
}
