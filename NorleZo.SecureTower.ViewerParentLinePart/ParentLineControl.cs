/*
 * Shows a document's chain of parents as a strip of icons and names, ending at the opened
 * document, and lets the user open any parent by clicking it. SetDocument rebuilds the strip each
 * time it is called. A click on a parent item finds the open command through the commands manager
 * given by SetCommandsManager and runs it for that parent. When a document has no parent the strip
 * collapses, and it comes back for a later document only if it was visible before.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.ViewerParentLinePart
{
    /// <summary>
    /// Interaction logic for ParentLineControl.xaml
    /// </summary>
    public partial class ParentLineControl : UserControl
    {
        #region Constructor

        public ParentLineControl()
        {
            InitializeComponent();            
        }

        #endregion

        public bool Visible
        {
            get { return Visibility == Visibility.Visible; }
            set
            {
                // Clearing the flag lets an explicit show or hide from the host win over the
                // automatic re-show in BuildParentLine.
                _collapsedWithoutParent = false;
                Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Set while the strip is collapsed only because the last document had no parent, so a
        /// later document with parents shows it again; a strip that the host hid stays hidden.
        /// </summary>
        private bool _collapsedWithoutParent;

        public void SetCommandsManager(IViewerCommandsManager commandsManager)
        {
            _commandsManager = commandsManager;
        }

        public void SetDocument(ISearchDocument document)
        {
            _document = document;
            BuildParentLine();
        }

        #region Private Methods

        private void BuildParentLine()
        {                     
            // The items of an earlier document are dropped first.
            parentsStackPanel.Children.Clear();

            // The flag is set only when the strip was visible, so a strip the host had hidden is
            // not shown again by a later document.
            if (_document == null || !_document.IsParentExist)
            {
                if (Visibility == Visibility.Visible)
                    _collapsedWithoutParent = true;
                Visibility = Visibility.Collapsed;
                return;
            }
            if (_collapsedWithoutParent)
            {
                _collapsedWithoutParent = false;
                Visibility = Visibility.Visible;
            }

            // Walks from the opened document up through Parent, inserting every element at index
            // 0, so the root ends up leftmost. For C with parent B and grandparent A, the panel
            // ends as: icon A, A, ->, icon B, B, ->, icon C, C.
            bool isOpenedDocument = true;
            ISearchDocumentBase currentDocument = _document;
            while (currentDocument != null)
            {                
                if (isOpenedDocument == false)
                {
                    // separator
                    TextBlock separator = new TextBlock()
                    {                        
                        Margin = new Thickness(2,2,6,2),
                        Text = "->",
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                    };
                    // Inserted before this parent's name and icon, so the arrow sits between this
                    // parent and the child added on the previous pass.
                    parentsStackPanel.Children.Insert(0, separator);
                }

                // text
                string name = SearchDocumentHelper.DocumentUserFriendlyName(currentDocument);

                string tooltip = string.Empty;
                // A 30-character name shows its first 25 characters plus "...", and the full name
                // moves to the tooltip.
                if (name.Length > 25)
                {
                    tooltip = name;
                    name = name.Substring(0, 25) + "...";
                }

                TextBlock docBlock = new TextBlock()
                {                    
                    Tag = currentDocument,
                    Margin = new Thickness(2, 2, 6, 2),
                    VerticalAlignment = System.Windows.VerticalAlignment.Center
                };

                // Only parents get a hyperlink and a click handler; the opened document is plain
                // text and its icon keeps the arrow cursor.
                if (isOpenedDocument == false)
                {
                    // add hyperlink to parents
                    docBlock.Inlines.Add(new Hyperlink(new Run(name)));
                    // The text block uses the tunnelling preview event while the icon uses the
                    // bubbling one; both lead to the same handler.
                    docBlock.PreviewMouseLeftButtonDown += OpenParentFromParentLineClick;
                }
                else
                {
                    docBlock.Text = name;
                }
                if (tooltip != string.Empty)
                {
                    docBlock.ToolTip = tooltip;
                }

                parentsStackPanel.Children.Insert(0, docBlock);

                // images
                ImageSource img = SearchDocumentHelper.DocumentUserFriendlyImage(currentDocument, false);
                Image image = new Image()
                {
                    Source = img,
                    Width = 16,
                    Height = 16,
                    SnapsToDevicePixels = true,
                    Margin = new Thickness(1),
                    Cursor = isOpenedDocument ? Cursors.Arrow : Cursors.Hand,
                    Tag = currentDocument
                };
                if (isOpenedDocument == false)
                {
                    image.MouseLeftButtonDown += OpenParentFromParentLineClick;
                }

                parentsStackPanel.Children.Insert(0, image);                

                // Only the first pass describes the opened document; every later pass is a parent.
                isOpenedDocument = false;

                // parent
                currentDocument = currentDocument.Parent;                
            }
        }

        /// <summary>
        /// Any unexpected sender, tag or missing open command makes the click do nothing. The tag
        /// must be a parent entry, whose Document is what gets opened.
        /// </summary>
        private void OpenParentFromParentLineClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement clickedElement = sender as FrameworkElement;
            if (clickedElement == null)
            {
                return;
            }

            object tag = clickedElement.Tag;
            if (tag == null)
            {
                return;
            }

            ISearchDocumentParent lineDocument = (tag as ISearchDocumentParent);
            if (lineDocument == null)
            {
                return;
            }

            var openCommand = _commandsManager.CommandByID(ViewerCommands.OpenCommandID);
            if (openCommand == null)
            {
                return;
            }

            openCommand.Execute(this, lineDocument.Document);
            
            // Marked handled only after the open command has run.
            e.Handled = true;
        }

        #region Private member

        private ISearchDocument _document;
        private IViewerCommandsManager _commandsManager;

        #endregion

        #endregion       
    }
}
