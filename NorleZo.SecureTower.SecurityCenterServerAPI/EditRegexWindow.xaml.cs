namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for EditRegexWindow.xaml
    /// </summary>
    public partial class EditRegexWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditRegexWindow" /> class.
        /// </summary>
        public EditRegexWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the caption of the dialog.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption
        {
            // One assignment sets both the window title and the header text, and the title is
            // reused as the caption of validation message boxes.
            set { this.Title = this.titleText.Text = value; }
        }

        /// <summary>
        /// Sets the titile image.
        /// </summary>
        /// <value>The title image.</value>
        public ImageSource TitleImage
        {
            set { this.titleImage.Source = value; }
        }

        /// <summary>
        /// Gets or sets the regex name.
        /// </summary>
        /// <value>The regex name.</value>
        public string RegexName
        {
            get { return this.nameText.Text; }
            set { this.nameText.Text = value; }
        }

        /// <summary>
        /// Gets or sets the regex.
        /// </summary>
        /// <value>The regex.</value>
        public string Regex
        {
            get { return this.regexText.Text; }
            set { this.regexText.Text = value; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.nameText.Focus();
        }

        /// <summary>
        /// Checks run in order, so with both fields empty only the name is reported and focused;
        /// the dialog stays open until both pass. Whitespace-only text counts as filled, since only
        /// null or empty is rejected.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.nameText.Text))
            {
                // Passing this window as owner keeps the message box modal to the dialog rather
                // than to its owner.
                MessageBox.Show((Window) this, "Field 'name' can't be empty!", this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.nameText.Focus();
                return;
            }
            if (string.IsNullOrEmpty(this.regexText.Text))
            {
                MessageBox.Show((Window) this, "Field 'expression' can't be empty!", this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.regexText.Focus();
                return;
            }
            // Setting DialogResult closes the window and makes ShowDialog return true, so callers
            // read RegexName and Regex only after validation passed.
            this.DialogResult = true;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
