namespace NorleZo.SecureTower.HTMLViewerPlugin
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Navigation;
    using SecureTower.MultiLanguage;
    using ViewerPluginInterface;
    using SearchServerAPI;

    /// <summary>
    /// Plugin for view HTML format files.
    /// </summary>
    public partial class HTMLViewerPlugin : UserControl, IViewerPlugin, IDisposable
    {
        /// <summary>
        /// Does the charset present.
        /// </summary>
        private bool _isCharsetPresent;

        /// <summary>
        /// Is the document refreshed.
        /// </summary>
        private bool _isRefreshed;

        /// <summary>
        /// Managers coordinator.
        /// </summary>
        private readonly IManagersCoordinator _managersCoordinator;

        /// <summary>
        /// Search document.
        /// </summary>
        private ISearchDocument _document;

        /// <summary>
        /// Deep level.
        /// </summary>
        private int _deepLevel;

        /// <summary>
        /// Print command.
        /// </summary>
        private readonly RoutedUICommand _printCommand = new RoutedUICommand(string.Empty, "print", typeof(HTMLViewerPlugin));

        /// <summary>
        /// Initializes a new instance of the HTMLViewerPlugin class.
        /// </summary>
        /// <param name="managersCoordinator">
        /// Managers coordinator.
        /// </param>
        public HTMLViewerPlugin(IManagersCoordinator managersCoordinator)
        {
            // Creates the named child controls, so it must run before anything below touches them.
            InitializeComponent();

            _managersCoordinator = managersCoordinator;

            // The print button targets this control, so this binding handles the command wherever
            // focus is.
            CommandBindings.Add(new CommandBinding(_printCommand, PrintDocumentCommandExecuted));
            toolBarControl.PrintButtonVisible = true;
            toolBarControl.PrintButtonEnabled = true;
            toolBarControl.PrintButton.Command = _printCommand;
            toolBarControl.PrintButton.CommandTarget = this;
            toolBarControl.ViewDocumentInNativeFormatButtonVisible = false;

            toolBarControl.SetCommandsManager(_managersCoordinator.CommandsManager);
            parentLineControl.SetCommandsManager(_managersCoordinator.CommandsManager);

            // Markup bindings such as IsUserResolveManagerAvailable resolve against this instance.
            DataContext = this;
        }

        /// <summary>
        /// Gets a value indicating whether is user resolve manager available.
        /// </summary>
        public virtual Visibility IsUserResolveManagerAvailable
        {
            get
            {
                if (!_managersCoordinator.IsUsersAuthServerConnected)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// View document.
        /// </summary>
        private void ViewDocument()
        {
            // Extracted content wins over the original; htmlViewer_LoadCompleted picks the charset
            // the same way.
            var file = _document.IsHasExtractedContent
                       ? _document.FileName(WithContentTypes.Extracted)
                       : _document.FileName(WithContentTypes.Original);

            // Reset per document so an earlier file's charset does not suppress this one's
            // override.
            _isCharsetPresent = false;

            var html = System.IO.File.ReadAllText(file);

            var headEndIndex = html.IndexOf("</head>", StringComparison.OrdinalIgnoreCase);
            if (headEndIndex != -1)
            {
                // Only the head is searched, so a charset mention in the body does not count; with
                // no closing head tag the flag stays false.
                var contentValue = html.Substring(1, headEndIndex);
                _isCharsetPresent = contentValue.IndexOf("charset=", StringComparison.OrdinalIgnoreCase) != -1;
            }

            // Attached before Source is set so this navigation's completion is observed.
            htmlViewer.LoadCompleted += htmlViewer_LoadCompleted;

            // The Uri constructor needs an absolute path; a relative one throws
            // UriFormatException.
            htmlViewer.Source = new Uri(file);
        }

        /// <summary>
        /// HTML viewer load completed.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event data.</param>
        private void htmlViewer_LoadCompleted(object sender, NavigationEventArgs e)
        {
            if (_isCharsetPresent)
            {
                return;
            }

            // Never cleared, so the override and refresh happen at most once per control instance.
            if (_isRefreshed)
            {
                return;
            }

            // Looked up by reflection on the document's runtime type; if absent the page stays as
            // loaded.
            var propChar =
                htmlViewer.Document.GetType()
                          .GetProperty("charset");

            if (propChar == null)
            {
                return;
            }

            propChar.SetValue(htmlViewer.Document,
                              _document.IsHasExtractedContent
                                  ? _document.Charset(WithContentTypes.Extracted)
                                  : _document.Charset(WithContentTypes.Original),
                              null);

            htmlViewer.Refresh();
            _isRefreshed = true;
        }

        /// <summary>
        /// Viewer plugin accepted data format.
        /// </summary>
        public string AcceptedFormat
        {
            get
            {
                // Yields "htm,html,shtml,xml,", with a trailing comma.
                return string.Join(",", HTMLViewerPluginFactory.AcceptedFormats) + ",";
            }
        }

        /// <summary>
        /// Set document for viewing.
        /// </summary>
        /// <param name="document">
        /// Viewer document.
        /// </param>
        public void SetDocument(ISearchDocument document)
        {
            _document = document;
            toolBarControl.SetDocument(_document);
            parentLineControl.SetDocument(_document);
            interceptDateControl.SetDocument(_document);
            userInformationUserControl.ResolveUserInformationsByDocument(_document);
            // Runs last and reads _document, so a null document throws here after the child
            // controls received it.
            ViewDocument();
        }

        /// <summary>
        /// Set deep level.
        /// </summary>
        /// <param name="deepLevel">
        /// Deep level.
        /// </param>
        public void SetDeepLevel(int deepLevel)
        {
            _deepLevel = deepLevel;
            // Level zero only hides open-in-new-tab; any other level also hides the parent line,
            // captions, user info and intercept date.
            if (_deepLevel == 0)
            {
                toolBarControl.OpenAtNewTabButtonVisible = false;
                return;
            }

            parentLineControl.Visible = false;
            toolBarControl.ToolBarOpacity = FormatViewerPluginsParameters.ToolBarOpacityForNonZeroLevel;
            toolBarControl.ShowButtonCaptions = false;
            userInformationUserControl.Visibility = Visibility.Collapsed;
            interceptDateControl.Visibility = Visibility.Collapsed;


            // If no document is set yet, the open buttons keep their visibility.
            if (_document == null)
            {
                return;
            }

            if (!_document.IsHasExtractedContent)
            {
                return;
            }

            toolBarControl.OpenAtNewTabButtonVisible = false;
            toolBarControl.OpenExternalButtonVisible = false;
        }

        /// <summary>
        /// Set viewer plugin parameters.
        /// </summary>
        /// <param name="parameters">
        /// Viewer plugin parameters.
        /// </param>
        public void SetParameters(IViewerParameters parameters)
        {
        }

        /// <summary>
        /// Get viewer.
        /// </summary>
        /// <returns>
        /// Viewer.
        /// </returns>
        public UserControl Viewer()
        {
            return this;
        }

        /// <summary>
        /// Gets a value indicating whether is document set.
        /// </summary>
        public bool IsDocumentSet
        {
            get
            {
                return _document != null;
            }
        }

        /// <summary>
        /// Method execute print document command.
        /// </summary>
        /// <param name="sender">
        /// Command sender.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void PrintDocumentCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A null or non-matching document shows a translated warning instead of printing.
            var document = htmlViewer.Document as IHTMLDocument2;

            if (document == null)
            {
                MessageBox.Show(
                    Application.Current.MainWindow, 
                    TranslationManager.Instance.Translate("Client.HTMLViewerPlugin.PrintError"),
                    TranslationManager.Instance.Translate("Warning"),
                    MessageBoxButton.OK, 
                    MessageBoxImage.Warning);
                return;
            }

            // True asks the browser to show its print dialog.
            document.execCommand("Print", true, null);
        }

        /// <summary>
        /// Method execute when control is loaded.
        /// </summary>
        /// <param name="sender">
        /// Sender.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (((IKeyboardInputSink)htmlViewer).KeyboardInputSite != null)
            {
                ((IKeyboardInputSink)htmlViewer).TabInto(new TraversalRequest(FocusNavigationDirection.First));
            }
        }

        /// <summary>
        /// Implements IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            // Disposing htmlViewer releases the hosted native browser.
            userInformationUserControl.Dispose();
            htmlViewer.Dispose();
        }

    }
}
