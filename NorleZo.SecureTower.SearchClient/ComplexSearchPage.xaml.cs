/*
 * Backs a page where a search request is built in an operation block control and then run, shown
 * as text, saved to a .req file or loaded back from one. Every action starts from the control's
 * OperationBlock. Searching and generating both split the block into a query string and a
 * restriction tree, then flatten the tree into a restrictions string. Saving and loading pass the
 * whole block through one shared BinaryFormatter. The main window given to the constructor
 * supplies the server's indexes, runs the search and owns every message box.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Runtime.Serialization.Formatters.Binary;
using NorleZo.SecureTower.SecurityCenterServerAPI;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.SearchClient
{
	/// <summary>
	/// Interaction logic for ComplexSearchPage.xaml
	/// </summary>
	public partial class ComplexSearchPage : UserControl
	{
		private readonly ClientMainWindow _mainWindow;

        /// <summary>
        /// The formatter is static, so all page instances share it. Its binder is consulted to
        /// resolve types while a saved file is read back.
        /// </summary>
        private static readonly BinaryFormatter _formatter = new BinaryFormatter {
		    Binder = new SecurityCenterSerializationBinder()
        };

        public ComplexSearchPage(ClientMainWindow mainWindow)
		{
			_mainWindow = mainWindow;

			InitializeComponent();
            // Owner is set after InitializeComponent because the named control does not exist
            // until that call runs.
            operationBlockUserControl.Owner = _mainWindow;
		}

		private void searchButton_Click(object sender, RoutedEventArgs e)
		{
		    OperationBlock operationBlock = operationBlockUserControl.GetOperationBlock();

		    // All four sources are searched and ResultCount is fixed at 999. Only the query and
		    // the restrictions come from the user's block.
		    SecurityCenterSearchRequestGenerator searchRequestGenerator = new SecurityCenterSearchRequestGenerator {
		        AvailableIndexes = _mainWindow.SearchServer.Indexes,
                SearchInMail = true,
                SearchInMessengers = true,
		        SearchInWeb = true,
		        SearchInFiles = true,
		        ResultCount = 999
		    };

            string query;
            IRequestRestriction restrictions;
            operationBlock.GetSearchRequest(out query, out restrictions);
		    searchRequestGenerator.QueryString = query;

		    var restrictionsProcessor = new RequestRestrictionsProcessor { RequestRestrictionsTree = restrictions };
		    // Turns the restriction tree into the single string form that the generator accepts
		    // through SetRestrictionsString.
		    string restrictionsString = restrictionsProcessor.BuildRequestRestrictionString();

		    searchRequestGenerator.SetRestrictionsString(restrictionsString);
            _mainWindow.ExecuteSearch(searchRequestGenerator, null);
		}

        /// <summary>
        /// Runs the same query and restriction steps as a search but sends nothing. It only shows
        /// the query on the first line and the restrictions string after it.
        /// </summary>
        private void generateButton_Click(object sender, RoutedEventArgs e)
        {
            OperationBlock operationBlock = operationBlockUserControl.GetOperationBlock();

            string query;
            IRequestRestriction restrictions;
            operationBlock.GetSearchRequest(out query, out restrictions);

            var restrictionsProcessor = new RequestRestrictionsProcessor { RequestRestrictionsTree = restrictions };
            string restrictionsString = restrictionsProcessor.BuildRequestRestrictionString();
            MessageBox.Show(_mainWindow, query + Environment.NewLine + restrictionsString, _mainWindow.Title);
        }

        private void loadButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog {
                Title = "Load search request",
                DefaultExt = ".req",
                Filter = "Search request files (.req)|*.req",
                CheckFileExists = true,
                CheckPathExists = true,
                Multiselect = false
            };
            if (openFileDialog.ShowDialog() == true) {
                string fileName = openFileDialog.FileName;

                try {
                    using (var stream = File.OpenRead(fileName)) {
                        // A file that does not hold an OperationBlock throws on the cast. Any
                        // read, format or cast failure here happens before Clear, so the current
                        // block stays as it was.
                        OperationBlock operationBlock = (OperationBlock)_formatter.Deserialize(stream); 
                        operationBlockUserControl.Clear();
                        operationBlockUserControl.SetOperationBlock(operationBlock, 0);
                    }
                }
                catch (Exception exc) {
                    MessageBox.Show(_mainWindow, "Could not load search request: " + Environment.NewLine + exc.Message,_mainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            OperationBlock operationBlock = operationBlockUserControl.GetOperationBlock();  
            // An empty request is rejected before any dialog opens, so no file is written for it.
            if (operationBlock.IsEmptySearchRequest) {
                MessageBox.Show(_mainWindow, "Specified search request is epmty.", 
                    _mainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog {
                Title = "Save search request",
                DefaultExt = ".req",
                Filter = "Search request files (.req)|*.req",
                CheckPathExists = true
            };
            if (saveFileDialog.ShowDialog() == true) {
                string fileName = saveFileDialog.FileName;

                try {
                    using (var stream = File.OpenWrite(fileName)) {
                        _formatter.Serialize(stream, operationBlock);
                    }
                }
                catch (Exception exc) {
                    MessageBox.Show(_mainWindow, "Could not save search request: " + Environment.NewLine + exc.Message,
                        _mainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
