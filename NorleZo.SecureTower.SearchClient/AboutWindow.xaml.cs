using System.Windows;
using System.Windows.Media;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// The product, its version and build date, under the picture given.
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            // The parts are joined with single spaces. An empty part leaves a double space.
            productTextBlock.Text = ProjectCommonInformation.CompanyName + " " + ProjectCommonInformation.ProductName + " " + ProjectCommonInformation.ClientName;
            versionTextBlock.Text = "Version " + ProjectCommonInformation.ProductVersion + " " + ProjectCommonInformation.ProductPlatform;
            buildTextBlock.Text = "Build " + BuildDateTime.StringDateTime;
            copyrightTextBlock.Text = ProjectCommonInformation.AssemblyCopyright;
        }

        public ImageSource Image
        {
            get { return image.Source; }
            // No picture is shown until this is set.
            set { image.Source = value; }
        }
    }
}
