/*
 * Lets the user edit three on/off preferences and a URL-count limit kept in the shared
 * UserPreferences tree. LoadSettings reads the "UserSettings" node and the "HTTPRCVViewerPlugin"
 * node under "Plugins" into the check boxes and UrlCount, then makes this window the text box's
 * data source. SaveSettings writes the same four attributes back to the same nodes. The accept
 * button closes the dialog with a true result only after the count text validates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NorleZo.SecureTower.InterfaceDeclarations;
using NorleZo.SecureTower.MultiLanguage;

using NorleZo.SecureTower.UIComponents;


namespace NorleZo.SecureTower.SearchClient {
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml
    /// </summary>
    public partial class OptionsWindow : Window {
        public OptionsWindow() {
            InitializeComponent();

        }

        public void LoadSettings() {
            ISettingsNode userSettingsNode = UserPreferences.Preferences["UserSettings"];
            string openAtNewTabAlreadyOpenedDocument = userSettingsNode.GetStringAttribute("OpenAtNewTabAlreadyOpenedDocument");
            // A missing or empty attribute counts as on, and only the exact text "0" turns it off,
            // so a stored "false" still leaves the box checked.
            if (string.IsNullOrEmpty(openAtNewTabAlreadyOpenedDocument) || openAtNewTabAlreadyOpenedDocument != "0") {
                openAtNewTabCheckBox.IsChecked = true;
            } else {
                openAtNewTabCheckBox.IsChecked = false;
            }
            string autoPreviewFirstResult = userSettingsNode.GetStringAttribute("AutoPreviewFirstResult");
            if (string.IsNullOrEmpty(autoPreviewFirstResult) || autoPreviewFirstResult != "0") {
                autoPreviewFirstResultCheckBox.IsChecked = true;
            } else {
                autoPreviewFirstResultCheckBox.IsChecked = false;
            }
            userSettingsNode = UserPreferences.Preferences["Plugins"];
            ISettingsNode httpRCVViewerPluginSettingsNode = userSettingsNode["HTTPRCVViewerPlugin"];
            string showOpenWarning = httpRCVViewerPluginSettingsNode.GetStringAttribute("Show_load_warning");
            if (string.IsNullOrEmpty(showOpenWarning) || showOpenWarning != "0") {
                showOpenWarningCheckBox.IsChecked = true;
            } else {
                showOpenWarningCheckBox.IsChecked = false;
            }
            string showOpenWarningCount = httpRCVViewerPluginSettingsNode.GetStringAttribute("Show_load_warning_url_count");
            try {
                // int.Parse throws on null, empty, non-numeric or out-of-range text, so a missing
                // attribute or "abc" falls back to 1000.
                UrlCount = int.Parse(showOpenWarningCount);
            } catch (Exception) {
                UrlCount = 1000;
            }
            // The data context is set after UrlCount so the binding reads the loaded value;
            // UrlCount raises no change notification, so changing it later would not refresh the
            // box.
            urlCountTextBox.DataContext = this;

        }
        
        public void SaveSettings() {
            ISettingsNode userSettingsNode = UserPreferences.Preferences["UserSettings"];

            // An indeterminate (null) check state is saved as "0".
            userSettingsNode.SetAttribute("OpenAtNewTabAlreadyOpenedDocument", (openAtNewTabCheckBox.IsChecked == true) ? "1" : "0");
            userSettingsNode.SetAttribute("AutoPreviewFirstResult", (autoPreviewFirstResultCheckBox.IsChecked == true) ? "1" : "0");

            userSettingsNode = UserPreferences.Preferences["Plugins"];
            ISettingsNode httpRCVViewerPluginSettingsNode = userSettingsNode["HTTPRCVViewerPlugin"];
            httpRCVViewerPluginSettingsNode.SetAttribute("Show_load_warning", (showOpenWarningCheckBox.IsChecked == true) ? "1" : "0");
            httpRCVViewerPluginSettingsNode.SetAttribute("Show_load_warning_url_count", UrlCount);

        }

        public int UrlCount { get; set; }

        private void acceptButton_Click(object sender, RoutedEventArgs e) {
            // make sure URL count field is validated on save
            NumberValidationRule rule = new NumberValidationRule();
            System.Globalization.CultureInfo culture = null;
            // The raw text is checked rather than UrlCount, because a failed binding conversion
            // leaves UrlCount at its last valid value and would hide bad input.
            var res = rule.Validate(urlCountTextBox.Text, culture);
            if (!res.IsValid) {
                MessageBox.Show(Application.Current.MainWindow, TranslationManager.Instance.Translate("Client.OptionsWindow.MessageEnterValidMaximumSize"), ClientMainWindow.TitleString, MessageBoxButton.OK, MessageBoxImage.Information);
                urlCountTextBox.Focus();
                return;
            }
            // Setting DialogResult closes a dialog shown with ShowDialog, and the early return
            // above keeps it open.
            DialogResult = true;
        }
    }
}
