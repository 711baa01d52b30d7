using System.Windows;

namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// Asks for the link of a document to open, as "Copy link" gives it.
    /// </summary>
    public partial class EnterDocumentIDWindow : Window
    {
        public EnterDocumentIDWindow()
        {
            InitializeComponent();
            documentIDTextBox.Focus();
        }

        public string DocumentID
        {
            get { return documentIDTextBox.Text.Trim(); }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            if (DocumentID == string.Empty)
                return;
            DialogResult = true;
        }
    }
}
