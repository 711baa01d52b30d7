using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.MSGViewerPlugin
{
    /// <summary>
    /// Shows a mail message: its subject, sender, recipients and text, and its header in
    /// MessageHeaderWindow.
    /// </summary>
    public partial class MSGViewerPlugin : UserControl, IViewerPlugin
    {
        private readonly IManagersCoordinator _managersCoordinator;
        private ISearchDocument _document;

        public MSGViewerPlugin(IManagersCoordinator managersCoordinator)
        {
            InitializeComponent();

            _managersCoordinator = managersCoordinator;
            toolBarControl.ViewDocumentInNativeFormatButtonVisible = false;
            // The coordinator is dereferenced here, so it must not be null.
            toolBarControl.SetCommandsManager(_managersCoordinator.CommandsManager);
            parentLineControl.SetCommandsManager(_managersCoordinator.CommandsManager);
        }

        public string AcceptedFormat
        {
            get { return MSGViewerPluginFactory.AcceptedFormat + ","; }
        }

        public bool IsDocumentSet
        {
            get { return _document != null; }
        }

        public void SetDocument(ISearchDocument document)
        {
            // The document must not be null, because it is read below. After this, IsDocumentSet
            // is true.
            _document = document;
            toolBarControl.SetDocument(_document);
            parentLineControl.SetDocument(_document);
            interceptDateControl.SetDocument(_document);
            userInformationUserControl.ResolveUserInformationsByDocument(_document);

            subjectTextBlock.Text = _document.FieldValue("subject");
            fromTextBlock.Text = TranslationManager.Instance.Translate("Client.SearchDocument.ElementFrom") + ": " + _document.FieldValue("from");
            toTextBlock.Text = TranslationManager.Instance.Translate("Client.SearchDocument.ElementTo") + ": " + _document.FieldValue("to");
            // The text of the message is its extracted content.
            string textFileName = _document.FileName(WithContentTypes.Extracted);
            // A missing extracted file leaves the text empty instead of throwing.
            messageTextBox.Text = File.Exists(textFileName) ? File.ReadAllText(textFileName) : string.Empty;
        }

        /// <summary>
        /// Below the top level the toolbar is dimmed and the other panels are hidden.
        /// </summary>
        public void SetDeepLevel(int deepLevel)
        {
            // At level 0 only the new-tab button is hidden. Nothing here restores what a later
            // non-zero call hides.
            if (deepLevel == 0)
            {
                toolBarControl.OpenAtNewTabButtonVisible = false;
                return;
            }

            // Any level other than 0, negatives included, takes this path.
            toolBarControl.ToolBarOpacity = FormatViewerPluginsParameters.ToolBarOpacityForNonZeroLevel;
            toolBarControl.ShowButtonCaptions = false;
            parentLineControl.Visible = false;
            userInformationUserControl.Visibility = Visibility.Collapsed;
            interceptDateControl.Visibility = Visibility.Collapsed;
        }

        public void SetParameters(IViewerParameters parameters)
        {
        }

        public UserControl Viewer()
        {
            return this;
        }

        public void Dispose()
        {
            // Only the user information control is disposed here.
            userInformationUserControl.Dispose();
        }

        /// <summary>
        /// The header is the field message_header, else the lines of the original message before
        /// its first empty line.
        /// </summary>
        private void messageHeaderHyperlink_Click(object sender, RoutedEventArgs e)
        {
            // SetDocument must have been called first, or _document is null here.
            string messageHeader = _document.FieldValue("message_header");
            string originalFileName = _document.FileName(WithContentTypes.Original);
            // The original file is read only when the field is exactly empty.
            if (messageHeader == string.Empty && File.Exists(originalFileName))
            {
                string message = File.ReadAllText(originalFileName);
                // CRLF is tried first, so "A: 1\r\nB: 2\r\n\r\nbody" gives headerEnd 10 and the
                // header "A: 1\r\nB: 2". A bare "\n\n" counts only when there is no CRLF blank
                // line.
                int headerEnd = message.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headerEnd < 0)
                    headerEnd = message.IndexOf("\n\n", StringComparison.Ordinal);
                // With no blank line at all, the whole message is shown as the header.
                messageHeader = headerEnd < 0 ? message : message.Substring(0, headerEnd);
            }

            // The owner keeps the modal dialog over the viewer's window. ShowDialog blocks until
            // the dialog closes.
            new MessageHeaderWindow(messageHeader) { Owner = Window.GetWindow(this) }.ShowDialog();
        }
    }
}
