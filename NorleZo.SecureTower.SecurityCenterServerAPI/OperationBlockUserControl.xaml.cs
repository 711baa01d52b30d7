/*
 * Builds and reads back a nested tree of operation blocks in WPF. Each block control's
 * conditionsPanel holds two kinds of children: condition controls whose DataContext is an
 * OperationBase, and further block controls. SetOperationBlock turns an OperationBlock model into
 * that control tree recursively, and GetOperationBlock walks the same children to rebuild a model,
 * taking And or Or from the radio buttons. The add handlers grow the tree one child at a time,
 * passing Nesting down so a new block can be refused past the depth limit. The delete image
 * removes a block from its parent panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;

using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Interaction logic for OperationBlockUserControl.xaml
    /// </summary>
    public partial class OperationBlockUserControl : UserControl, INotifyPropertyChanged
    {
        #region Constructors
        public OperationBlockUserControl()
        {
            InitializeComponent();

            // Owner supplies both the owner window and the caption for the nesting-limit message
            // box.
            Owner = Application.Current.MainWindow;

            // Bindings inside deleteStackPanel resolve against this control, so changes to
            // ShowDeleteButton reach them through PropertyChanged.
            deleteStackPanel.DataContext = this;
        }
        #endregion

        #region Properties and members
        /// <summary>
        /// Определяет глубину вложенности операций
        /// </summary>
        public int Nesting { get; set; }

        public Window Owner
        {
            get;
            set;
        }
        private bool _showDeleteButton = false;
        public bool ShowDeleteButton
        {
            get
            {
                return _showDeleteButton;
            }
            set
            {
                // The event is raised only when the value actually changes.
                if( _showDeleteButton != value )
                {
                    _showDeleteButton = value;
                    if( PropertyChanged != null )
                        PropertyChanged.Invoke( this, new PropertyChangedEventArgs( "ShowDeleteButton" ) );
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // максимальный уровень вложенности
        private readonly int _maxNesting = 10;
        #endregion

        #region Handlers
        /// <summary>
        /// Both hyperlink handlers pass nulls because the menu handlers read neither argument.
        /// </summary>
        void HyperlinkConditionAdd_Click( object sender, RoutedEventArgs e )
        {
            AddNewConditionMenuItem_Click( null, null );
        }

        void HyperlinkAddBlock_Click( object sender, RoutedEventArgs e )
        {
            AddNewBlockMenuItem_Click( null, null );
        }

        void AddNewConditionMenuItem_Click( object sender, RoutedEventArgs e )
        {
            var condition = new TextCondition();
            var operationControl = new ConditionOperationUserControl() { DataContext = condition };
            this.conditionsPanel.Children.Add( operationControl );
        }

        void AddNewBlockMenuItem_Click( object sender, RoutedEventArgs e )
        {
            // With _maxNesting at 10, a block at Nesting 9 refuses, so added children reach at
            // most Nesting 9; SetOperationBlock makes no such check and builds whatever depth its
            // model holds.
            if( Nesting >= _maxNesting - 1 )
            {
                string message = string.Format( TranslationManager.Instance.Translate( "SecurityCenterServerAPI.OperationBlock.MessageMaximumNestingLevels" ), _maxNesting );
                MessageBox.Show( Owner, message, Owner.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation );
                return;
            }

            var block = new OperationBlockUserControl();
            // A new block starts as And with one empty TextCondition, so it never appears empty.
            var operationBlock = new OperationBlock() { Modificator = BlockModificator.And };
            operationBlock.Operations.Add( new TextCondition() );
            block.SetOperationBlock( operationBlock, Nesting + 1 );
            block.ShowDeleteButton = true;
            this.conditionsPanel.Children.Add( block );
        }

        void deleteImage_MouseUp( object sender, MouseButtonEventArgs e )
        {
            // Taking the control out of its parent panel is enough to drop it from the parent's
            // GetOperationBlock result; a parent that is not a Panel leaves it in place.
            Panel parent = this.Parent as Panel;
            if( parent != null )
                parent.Children.Remove( this );
        }
        #endregion

        #region Methods
        public OperationBlock GetOperationBlock()
        {
            var block = new OperationBlock();
            // IsChecked is nullable; both null and false give Or.
            block.Modificator = ((andRadio.IsChecked.HasValue && andRadio.IsChecked.Value) ? BlockModificator.And : BlockModificator.Or);

            foreach( var child in conditionsPanel.Children )
            {
                // The block test comes first because a block control is also a FrameworkElement;
                // continue keeps it from being read a second time through its DataContext.
                var blockControl = child as OperationBlockUserControl;
                if( blockControl != null )
                {
                    var operationBlock = blockControl.GetOperationBlock();
                    block.Operations.Add( operationBlock );
                    continue;
                }
                var element = child as FrameworkElement;
                if( element != null )
                {
                    // Children without an OperationBase DataContext are skipped; conditions come
                    // back in panel order as the same objects that were set as DataContext.
                    OperationBase condition = element.DataContext as OperationBase;
                    if( condition != null )
                    {
                        block.Operations.Add( condition );
                    }
                }
            }
            return block;
        }

        /// <summary>
        /// Children are appended, not replaced, so call Clear first when reloading; nested blocks
        /// get nesting + 1 and a visible delete button.
        /// </summary>
        public void SetOperationBlock( OperationBlock operationBlock, int nesting )
        {
            Nesting = nesting;

            if( operationBlock.Modificator == BlockModificator.And )
                andRadio.IsChecked = true;
            else
                orRadio.IsChecked = true;
            foreach( var operation in operationBlock.Operations )
            {
                OperationBlock block = operation as OperationBlock;
                if( block != null )
                {
                    var blockControl = new OperationBlockUserControl();
                    blockControl.SetOperationBlock( block, nesting + 1 );
                    blockControl.ShowDeleteButton = true;
                    conditionsPanel.Children.Add( blockControl );
                    continue;
                }
                var operationControl = new ConditionOperationUserControl() { DataContext = operation };
                conditionsPanel.Children.Add( operationControl );
            }
        }

        public void Clear()
        {
            // Only the child controls go; the radio choice and Nesting stay as they were.
            conditionsPanel.Children.Clear();
        }
        #endregion
    }
}
