/*
 * A modal dialog that lets the user pick a viewer plugin for the given format, listing the plugins
 * not marked hidden. The caller reads DialogResult, SelectedPlugin and IsNeedOpenExternal: OK or a
 * double-click gives true with the selected plugin, while Cancel and the external button both give
 * false, and the external button also sets IsNeedOpenExternal.
 */
using System.Linq;
using NorleZo.SecureTower.UIComponents;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.SearchClient
{
    public partial class SelectViewPluginWindow
    {
        public IViewerPluginFactory SelectedPlugin { get; private set; }

        public SelectViewPluginWindow(string format)
        {
            InitializeComponent();

            titleText.Text += format;

            // Where is deferred, so the list box enumerates the plugin collection itself when it
            // binds.
            var items = PluginsManager.FormatViewersManager.AvailableViewerPlugins.Where(p => !p.IsHiddenPlugin);

            listBox.ItemsSource = items;
        }

        public bool IsNeedOpenExternal { get; set; }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.HideMinimizeAndMaximizeButtons();
        }

        private void okButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SelectedPlugin = listBox.SelectedItem as IViewerPluginFactory;
            DialogResult = true;
        }

        private void cancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void listBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double-click accepts only when an item is selected, which matches the rule for
            // enabling the OK button.
            if(listBox.SelectedItem != null)
            {
                okButton_Click(null, null);
            }
        }

        private void listBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            okButton.IsEnabled = listBox.SelectedItem != null;
        }

        private void openExternalButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            IsNeedOpenExternal = true;
            DialogResult = false;

        }
    }
}
