using System.Configuration;
using System.Windows;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// Shown at every start of the demo version.
    /// </summary>
    public partial class NagScreenWindow : Window
    {
        public NagScreenWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the trial page named by the setting GetTrialLink of the client's configuration;
        /// without it nothing is opened.
        /// </summary>
        public static void OpenGetTrialLink()
        {
            string link = ConfigurationManager.AppSettings["GetTrialLink"];
            if (string.IsNullOrEmpty(link))
            {
                Log.MainLog.Warn("No GetTrialLink setting: the trial page can't be opened.");
                return;
            }
            ProcessEx.StartEx(link);
        }

        private void getTrialButton_Click(object sender, RoutedEventArgs e)
        {
            OpenGetTrialLink();
        }
    }
}
