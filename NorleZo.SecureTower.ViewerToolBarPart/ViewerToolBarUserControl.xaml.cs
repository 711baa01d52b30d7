/*
 * A WPF toolbar for a document viewer that shows localized captions and tooltips and keeps its
 * separators in step with which buttons are shown. The host hands in the current document with
 * SetDocument and a command lookup with SetCommandsManager; the click handlers read these later
 * and return early while the values they need are null. The five button-visibility setters each
 * re-run CheckOpenFunctionsState, so the separators follow every show or hide. Saving and
 * switching between native and converted format are raised as events to subscribers; when no one
 * handles saving, the control copies the original file to a path picked in a save dialog.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.UIComponents;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.ViewerToolBarPart
{
    /// <summary>
    /// Interaction logic for ViewerToolBarUserControl.xaml
    /// </summary>
    public partial class ViewerToolBarUserControl
    {
        #region data
        /// <summary>
        /// Set only through SetDocument and null until then. Save, open-external and copy-link do
        /// nothing while it is null; open-at-new-tab passes it to its command as it is.
        /// </summary>
        private ISearchDocument _document = null;
        /// <summary>
        /// Used to look up the open and copy-link commands by ID; while it is null those two
        /// buttons do nothing.
        /// </summary>
        private IViewerCommandsManager _commandsManager = null;
        #endregion

        #region Events
        /// <summary>
        /// Raised from the toggle's Checked handler with that handler's sender, only when a
        /// subscriber is attached.
        /// </summary>
        public event RoutedEventHandler OnShowInNativeFormat;   //Переключить документ в нативный формат
        public event RoutedEventHandler OnShowInConvertedFormat;//Переключить документ в конвертированный формат
        /// <summary>
        /// A subscriber takes over saving entirely; the built-in save dialog then never runs.
        /// </summary>
        public event RoutedEventHandler OnSaveDocument;         //Сохранить документ на диск
        #endregion

        #region constructor

        public ViewerToolBarUserControl()
        {
            InitializeComponent();
            // In the designer the constructor stops after InitializeComponent, so captions stay
            // unbound and every button keeps its XAML visibility.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;//Выходим если проект открыт в режиме дизанера
         

            SetCaption(saveDocumentButton, saveDocumentTextBlock, "Client.ViewerToolbarPart.Save");
            SetCaption(viewDocumentInNativeFormatButton, viewDocumentInNativeFormatTextBlock, "Client.ViewerToolbarPart.ViewInNativeFormat");
            SetCaption(printDocumentButton, printDocumentTextBlock, "Client.ViewerToolbarPart.Print");
            SetCaption(openAtNewTabButton, openAtNewTabTextBlock, "Client.ViewerToolbarPart.OpenAtNewTab");
            SetCaption(openExternalButton, openExternalTextBlock, "Client.ViewerToolbarPart.OpenExternal");
            SetCaption(copyLinkButton, null, "Client.ViewerToolbarPart.CopyLink");

            // The print button starts hidden, and a host must set this to true to show it. The
            // setter also refreshes both separators.
            PrintButtonVisible = false;
            CheckOpenFunctionsState();
        }
        #endregion
        #region public functions
        public void SetCommandsManager(IViewerCommandsManager commandsManager)
        {
            _commandsManager = commandsManager;
        }
        public void SetDocument(ISearchDocument document)
        {
            _document = document;
        }
      
        

        /// <summary>
        /// The index must lie between 0 and the current item count, or Insert throws. Buttons added
        /// here are not counted by CheckOpenFunctionsState.
        /// </summary>
        public void AddButton(object button, int index)
        {
            viewerToolBar.Items.Insert(index, button);
        }
      
        

        #endregion //public functions
        #region public properties
        public double ToolBarOpacity
        {
            get { return viewerToolBar.Opacity; }
            set { viewerToolBar.Opacity = value; }
        }
        /// <summary>
        /// Write-only; it sets all five caption text blocks at once. The copy-link button has no
        /// caption, so it is unaffected.
        /// </summary>
        public bool ShowButtonCaptions
        {
            set
            {
                SaveButtonShowCaption = value;
                ViewDocumentInNativeFormatShowCaption = value;
                PrintButtonShowCaption = value;
                OpenAtNewTabButtonShowCaption = value;
                OpenExternalButtonShowCaption = value;
            }
        }
        public bool SaveButtonVisible
        {
            // IsVisible is also false while the toolbar or a parent is not shown, so this can read
            // false right after being set to true.
            get { return saveDocumentButton.IsVisible; }
            set
            {
                // Collapsed rather than Hidden, so a hidden button gives up its space and the
                // remaining ones close up.
                saveDocumentButton.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
                CheckOpenFunctionsState();
                
            }
        }
        public bool SaveButtonShowCaption
        {
            get { return saveDocumentTextBlock.IsVisible; }
            set
            {
                saveDocumentTextBlock.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public bool ViewDocumentInNativeFormatButtonVisible
        {
            get { return viewDocumentInNativeFormatButton.IsVisible; }
            set
            {
                viewDocumentInNativeFormatButton.Visibility =
                    (value) ? Visibility.Visible : Visibility.Collapsed;
                CheckOpenFunctionsState();
            }
        }
        public bool ViewDocumentInNativeFormatShowCaption
        {
            get { return viewDocumentInNativeFormatTextBlock.IsVisible; }
            set
            {
                viewDocumentInNativeFormatTextBlock.Visibility  = (value) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public ImageSource ViewDocumentInNativeFormatButtonImage
        {
            get { return nativeFormatImage.Source; }
            set { nativeFormatImage.Source = value; }
        }
        public bool IsViewDocumentInNativeFormatButtonDown
        {
            // IsChecked is a nullable bool; comparing with true maps the indeterminate null state
            // to false. Setting a new value from code fires Checked or Unchecked, which raises the
            // matching format event.
            get { return viewDocumentInNativeFormatButton.IsChecked == true; }
            set { viewDocumentInNativeFormatButton.IsChecked = value; }
        }
        //PrintButton
        public bool PrintButtonVisible
        {
            get { return printDocumentButton.IsVisible; }
            set
            {
                printDocumentButton.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
                CheckOpenFunctionsState();
            }
        }
        public bool PrintButtonShowCaption
        {
            get { return printDocumentTextBlock.IsVisible; }
            set { printDocumentTextBlock.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed; }
        }
        public bool PrintButtonEnabled
        {
            get { return printDocumentButton.IsEnabled; }
            set { printDocumentButton.IsEnabled = value; }
        }
        /// <summary>
        /// Exposed so the host can attach its own printing; this class has no print click handler.
        /// </summary>
        public System.Windows.Controls.Button PrintButton { get { return printDocumentButton; } }
        //OpenAtNewTabButton
        public bool OpenAtNewTabButtonVisible
        {
            get { return openAtNewTabButton.IsVisible; }
            set
            {
                openAtNewTabButton.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
                CheckOpenFunctionsState();
            }
        }
        public bool OpenAtNewTabButtonShowCaption
        {
            get { return openAtNewTabTextBlock.IsVisible; }
            set { openAtNewTabTextBlock.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed; }
        }
        //OpenExternalButton
        public bool OpenExternalButtonVisible
        {
            get { return openExternalButton.IsVisible; }
            set
            {
                openExternalButton.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
                CheckOpenFunctionsState();
            }
        }
        public bool OpenExternalButtonShowCaption
        {
            get { return openExternalTextBlock.IsVisible; }
            set { openExternalTextBlock.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed; }
        }
        #endregion //public properties
        #region internal functions

        /// <summary>
        /// The button's caption and tooltip follow the current language; the copy-link button has
        /// only the tooltip.
        /// </summary>
        private static void SetCaption(FrameworkElement button, TextBlock caption, string key)
        {
            // One TranslationData instance is the source for both bindings, so the tooltip and the
            // caption always show the same text for the key.
            var text = new TranslationData(key);
            button.SetBinding(FrameworkElement.ToolTipProperty, new Binding("Value") { Source = text });
            if (caption != null)
                caption.SetBinding(TextBlock.TextProperty, new Binding("Value") { Source = text });
        }
        /// <summary>
        /// Example: with only the print button shown, the open-functions separator collapses and
        /// the one before copy-link stays. With native, print, open-at-new-tab and open-external
        /// all hidden, both separators collapse.
        /// </summary>
        private void CheckOpenFunctionsState()
        {
            //Если показана хотя бы одна открывающая кнопка, надо показать для них разделитель        
            openFunctionsSeparator.Visibility = (openExternalButton.Visibility == Visibility.Visible || openAtNewTabButton.Visibility == Visibility.Visible) ?
                                                    Visibility.Visible : Visibility.Collapsed;

            //Если скрыты все открывающие кнопки, надо скрыть разделить перед копированием ссылки
            bool isAnyButtonBeforeCopyLinkVisible    = true;
            // These tests read the Visibility property rather than IsVisible, so they follow what
            // the setters asked for even before the toolbar is shown. The save button is not part
            // of it, so hiding only the save button leaves this separator in place.
            if (viewDocumentInNativeFormatButton.Visibility != Visibility.Visible && printDocumentButton.Visibility != Visibility.Visible
                && openAtNewTabButton.Visibility != Visibility.Visible && openExternalButton.Visibility != Visibility.Visible)
            {
                isAnyButtonBeforeCopyLinkVisible = false;
            }
            beforeCopyLinkSeparator.Visibility = isAnyButtonBeforeCopyLinkVisible ? Visibility.Visible : Visibility.Collapsed;
        }
        private void saveDocumentButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnSaveDocument != null)
            {
                OnSaveDocument(this, e);
                return;
            }
            // Nothing is saved before a document is set.
            if (_document == null)
                return;
            //Иначе стандартная функция сохранения
            string tmpFileName = _document.Name(WithContentTypes.Extracted); 
            // The suggested name falls back in order: extracted name, then original name, then
            // "Document" when both are empty.
            if (tmpFileName == string.Empty)
                tmpFileName = _document.Name(WithContentTypes.Original);
            if (tmpFileName == string.Empty)
                tmpFileName = "Document";
           
            // A 130-character name keeps only its first 100 characters, which can cut off its
            // extension. The dialog's DefaultExt with AddExtension can then supply one.
            if (tmpFileName.Length > 100)
                tmpFileName = tmpFileName.Substring(0, 100);
            // Example: "a/b:c" becomes "a_b_c". This keeps Path.Combine from reading part of the
            // name as a folder or a drive.
            tmpFileName = tmpFileName.Replace(':','_').Replace('\\', '_').Replace('/', '_');
            // Declared outside the try so the catch block can put it in the error message. It
            // stays empty if building the path throws.
            string userDocumentsFolderPath = string.Empty;
            try
            {
                // The suggested location is the user's Personal (My Documents) folder joined with
                // the cleaned name.
                userDocumentsFolderPath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), tmpFileName);
                Microsoft.Win32.SaveFileDialog fileDialog = new Microsoft.Win32.SaveFileDialog()
                {
                    FileName = userDocumentsFolderPath,
                    Filter = MultiLanguage.TranslationManager.Instance.Translate("Client.ViewerOtherComponents.ViewAttachmentsUserControl.AllFiles"),
                    DefaultExt = System.IO.Path.GetExtension(_document.FileName(WithContentTypes.Original)),
                    AddExtension = true,
                    FilterIndex = 0,
                };


                // ShowDialog returns a nullable bool, so a cancelled or closed dialog returns here
                // without copying anything.
                if (fileDialog.ShowDialog() != true)
                    return;

                string fileName = _document.FileName(WithContentTypes.Original);
                // The original file is copied even when the suggested name came from the extracted
                // content, and an existing file at the chosen path is overwritten.
                System.IO.File.Copy(fileName, fileDialog.FileName, true);
            }
            catch (Exception exception)
            {
                // The message names the path suggested above, not the path picked in the dialog.
                var errorString = string.Format(MultiLanguage.TranslationManager.Instance.Translate("Client.ViewerToolbarPart.SaveError"), userDocumentsFolderPath);
                Log.MainLog.Error(errorString, exception);
                // The main window owns the box, so it stays modal to the application.
                System.Windows.MessageBox.Show(Application.Current.MainWindow, errorString, TranslationManager.Instance.Translate("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // With no subscriber, checking the toggle changes only how it looks.
            if (OnShowInNativeFormat == null)
                return;
            OnShowInNativeFormat(sender, e);
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (OnShowInConvertedFormat == null)
                return;
            OnShowInConvertedFormat(sender, e);
        }

        private void openAtNewTabButton_Click(object sender, RoutedEventArgs e)
        {
            if (_commandsManager == null)
                return;
            // The command is looked up on every click, so a command registered after
            // SetCommandsManager is still found. A missing ID is ignored without any message.
            var cmd = _commandsManager.CommandByID(ViewerCommands.OpenCommandID);
            if (cmd == null)
                return;
            cmd.Execute(this, _document);
        }

        private void openExternalButton_Click(object sender, RoutedEventArgs e)
        {
            if (_document == null)
                return;
            // Always the original file, whichever format the viewer is showing.
            string fileName = _document.FileName(WithContentTypes.Original);
            // Opens the original file in whatever program the system associates with it.
            ProcessEx.StartEx(fileName);
        }
        private void copyLinkButton_Click(object sender, RoutedEventArgs e)
        {
            // Both values are needed: the manager supplies the command, and the document is what
            // it runs on.
            if (_document == null || _commandsManager == null)
                return;
            //Формируем команду копирования ссылки на документ в буфер.
            var copyLinkCommand = _commandsManager.CommandByID(ViewerCommands.CopyLinkToDocumentToClipboard);
            if (copyLinkCommand == null)
                return;
            copyLinkCommand.Execute(this, _document);
        }
        #endregion
    }
}
