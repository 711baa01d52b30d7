using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.InterfaceDeclarations;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.SecurityCenterServerAPI;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// The documents that a search (or the alerts of a security rule) found, each in the view of
    /// its kind, with the preview of the selected one.
    /// </summary>
    public partial class ResultsPage : UserControl, IDisposable
    {
        private readonly ClientMainWindow _mainWindow;
        private readonly SearchRequestGenerator _searchRequest;
        private SearchSession _searchSession;
        private List<SearchDocumentView> _documentViews = new List<SearchDocumentView>();
        private PreviewPosition _previewPosition;

        /// <summary>
        /// The preview is placed and sized as the ResultsList settings say, the way ClientMainWindow
        /// reads them: right when nothing is stored, 500 x 400.
        /// </summary>
        public ResultsPage()
        {
            InitializeComponent();

            ISettingsNode settingsNode = UserPreferences.Preferences["ResultsList"];
            string s = settingsNode.GetStringAttribute("PreviewPosition");
            int w, h;
            if (!int.TryParse(settingsNode.GetStringAttribute("PreviewPanelWidth"), out w))
                w = 500;
            if (!int.TryParse(settingsNode.GetStringAttribute("PreviewPanelHeight"), out h))
                h = 400;
            SetPreviewPosition(string.IsNullOrEmpty(s) || s == "1" ? PreviewPosition.PreviewRight : s == "2" ? PreviewPosition.PreviewBottom : PreviewPosition.PreviewNone, w, h);
        }

        public ResultsPage(ClientMainWindow mainWindow, SearchRequestGenerator searchRequest)
            : this()
        {
            _mainWindow = mainWindow;
            _searchRequest = searchRequest;
        }

        /// <summary>
        /// The security rule of every alert, by the rule's ID, for the alerts shown.
        /// </summary>
        public static Dictionary<int, SearchRuleBase> DictionarySearchRuleBase { get; set; }

        /// <summary>
        /// The alerts whose documents the next session holds, in the same order.
        /// </summary>
        public List<AlertResultBase> SearchAlerts { get; set; }

        public bool ShowHideSearchButtonVisibility
        {
            get { return searchButton.Visibility == Visibility.Visible; }
            set { searchButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Shows the documents of the session; with isAlerts each document shows the security rule
        /// of its alert from SearchAlerts.
        /// </summary>
        public void SetSearchSession(SearchSession searchSession, bool isAlerts)
        {
            SetEmptyView();
            _searchSession = searchSession;

            List<SearchDocument> documents = searchSession.GetDocuments();
            for (int i = 0; i < documents.Count; i++)
            {
                if (isAlerts && SearchAlerts != null && i < SearchAlerts.Count)
                {
                    SearchRuleBase rule;
                    if (DictionarySearchRuleBase != null && DictionarySearchRuleBase.TryGetValue(SearchAlerts[i].SearchRuleNodeID, out rule))
                        documents[i].Tag = rule;
                }

                SearchDocumentView documentView = CreateDocumentView(documents[i], i);
                if (isAlerts && SearchAlerts != null && i < SearchAlerts.Count)
                    documentView.AlertResult = SearchAlerts[i];
                documentView.OnOpenAtNewTab += (searchDocument, makeActive) => ClientMainWindow.This.AddResultPage(searchDocument, makeActive);
                _documentViews.Add(documentView);
            }

            documentsListBox.ItemsSource = _documentViews;
            resultsCountTextBlock.Text = _documentViews.Count.ToString();
            if (_documentViews.Count > 0 && UserPreferences.AutoPreviewFirstResult && _previewPosition != PreviewPosition.PreviewNone)
                documentsListBox.SelectedIndex = 0;
        }

        public void SetEmptyView()
        {
            previewControl.CloseActiveViewer();
            documentsListBox.ItemsSource = null;
            foreach (SearchDocumentView documentView in _documentViews)
                documentView.Dispose();
            _documentViews = new List<SearchDocumentView>();
            resultsCountTextBlock.Text = string.Empty;
            if (_searchSession != null)
            {
                _searchSession.Dispose();
                _searchSession = null;
            }
        }

        public void SetPreviewPosition(int position, int previewPanelWidth, int previewPanelHeight)
        {
            SetPreviewPosition((PreviewPosition)position, previewPanelWidth, previewPanelHeight);
        }

        /// <summary>
        /// Puts the preview to the right of the list or below it, with its size, or hides it out of
        /// the list's cell. The splitter runs along the whole edge between list and preview.
        /// </summary>
        public void SetPreviewPosition(PreviewPosition position, int previewPanelWidth, int previewPanelHeight)
        {
            bool right = position == PreviewPosition.PreviewRight;
            bool bottom = position == PreviewPosition.PreviewBottom;
            _previewPosition = position;

            Grid.SetRow(previewSplitter, right ? 0 : 1);
            Grid.SetColumn(previewSplitter, bottom ? 0 : 1);
            Grid.SetRow(previewControl, right ? 0 : 2);
            Grid.SetColumn(previewControl, bottom ? 0 : 2);
            previewSplitter.ResizeDirection = right ? GridResizeDirection.Columns : GridResizeDirection.Rows;
            previewSplitter.Width = right ? 5 : double.NaN;
            previewSplitter.Height = bottom ? 5 : double.NaN;
            previewColumn.Width = new GridLength(right ? previewPanelWidth : 0);
            previewRow.Height = new GridLength(bottom ? previewPanelHeight : 0);
            previewSplitter.Visibility = previewControl.Visibility = position == PreviewPosition.PreviewNone ? Visibility.Collapsed : Visibility.Visible;
        }

        public void Dispose()
        {
            SetEmptyView();
        }

        /// <summary>
        /// Mail, messengers, HTTP and FTP each have their view; a file carried by one of them is an
        /// attachment of that kind.
        /// </summary>
        private SearchDocumentView CreateDocumentView(SearchDocument document, int numberInList)
        {
            string protocol = document.FieldValue("ProtocolName");
            string mimeType = document.FieldValue("MimeType").ToLower();
            bool isFile = document.IsParentExist;

            if (AvailableProtocols.MailProtocolNames.Any(name => string.Compare(name, protocol, true) == 0))
                return isFile ? new SearchDocumentMailAttachmentView(document, numberInList) : new SearchDocumentMailMessageView(document, numberInList);
            if (string.Compare(protocol, AvailableProtocols.OSCARProtocolName, true) == 0)
                return mimeType == MimeTypes.Oscar ? new SearchDocumentIcqConversationView(document, numberInList, _searchRequest) : new SearchDocumentIcqAttachmentView(document, numberInList);
            if (string.Compare(protocol, AvailableProtocols.MSNProtocolName, true) == 0)
                return mimeType == MimeTypes.Msn ? new SearchDocumentMsnConversationView(document, numberInList, _searchRequest) : new SearchDocumentMsnAttachmentView(document, numberInList);
            if (string.Compare(protocol, AvailableProtocols.SkypeProtocolName, true) == 0)
                return mimeType.EndsWith("/skype") ? new SearchDocumentSkypeView(document, numberInList, _searchRequest) : new SearchDocumentSkypeFileView(document, numberInList);
            if (string.Compare(protocol, AvailableProtocols.HTTPProtocolName, true) == 0)
            {
                if (mimeType == MimeTypes.HttpGet)
                    return new SearchDocumentHttpView(document, numberInList, _searchRequest, false);
                return mimeType.StartsWith("postform/") ? new SearchDocumentHttpPostView(document, numberInList) : new SearchDocumentHttpPostFileView(document, numberInList);
            }
            if (string.Compare(protocol, AvailableProtocols.FTPProtocolName, true) == 0)
                return new SearchDocumentFtpFileView(document, numberInList);
            return new SearchDocumentView(document, numberInList);
        }

        /// <summary>
        /// The selected document is shown in the preview by the viewer of its format, one level
        /// below a tab's.
        /// </summary>
        private void documentsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (SearchDocumentView documentView in e.RemovedItems.OfType<SearchDocumentView>())
                documentView.IsSelected = false;

            var selectedView = documentsListBox.SelectedItem as SearchDocumentView;
            previewControl.CloseActiveViewer();
            if (selectedView == null)
                return;
            selectedView.IsSelected = true;
            if (previewControl.Visibility != Visibility.Visible || !selectedView.SearchResult.Open())
                return;

            IViewerPluginFactory viewerFactory = PluginsManager.FormatViewersManager.AssociatedViewer(SearchDocumentHelper.RecognizeDocumentFormat(selectedView.SearchResult));
            if (viewerFactory == null)
                return;
            IViewerPlugin viewer = viewerFactory.CreateViewer();
            viewer.SetDocument(selectedView.SearchResult);
            viewer.SetDeepLevel(1);
            previewControl.SetContent(viewer);
        }

        /// <summary>
        /// The dragged size is kept for the next results pages.
        /// </summary>
        private void previewSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            ISettingsNode settingsNode = UserPreferences.Preferences["ResultsList"];
            if (_previewPosition == PreviewPosition.PreviewRight)
                settingsNode.SetAttribute("PreviewPanelWidth", (int)previewColumn.ActualWidth);
            else
                settingsNode.SetAttribute("PreviewPanelHeight", (int)previewRow.ActualHeight);
        }

        /// <summary>
        /// The words that the search found are shown in bold, without the server's highlight tags.
        /// </summary>
        private void synopsisTextBlock_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = (TextBlock)sender;
            var documentView = e.NewValue as SearchDocumentView;
            textBlock.Inlines.Clear();
            if (documentView == null)
                return;

            string[] parts = documentView.Synopsis.Split(new[] { ProjectCommonInformation.SynopsisHighlightBegin, ProjectCommonInformation.SynopsisHighlightEnd }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
                textBlock.Inlines.Add(i % 2 == 1 ? (Inline)new Bold(new Run(parts[i])) : new Run(parts[i]));
        }

        private void documentsListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var selectedView = documentsListBox.SelectedItem as SearchDocumentView;
            if (selectedView != null)
                ClientMainWindow.This.AddResultPage(selectedView.SearchResult, true);
        }

        private void searchButton_Click(object sender, RoutedEventArgs e)
        {
            if (_mainWindow != null && _searchRequest != null)
                _mainWindow.ExecuteSearch(_searchRequest, this);
        }
    }
}
