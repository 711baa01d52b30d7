using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.ViewerOtherCommonParts
{
    /// <summary>
    /// Shows when a document was intercepted, in local time; a session from its beginning to its
    /// end.
    /// </summary>
    public partial class ViewInterceptDateUserControl : UserControl
    {
        public ViewInterceptDateUserControl()
        {
            InitializeComponent();
            clockImage.Source = new BitmapImage(Images.Image16_Clock);
        }

        public void SetDocument(ISearchDocument document)
        {
            if (document.BeginDate.Year != DateTime.MinValue.Year)
                interceptDateTextBlock.Text = document.BeginDate + " - " + document.EndDate;
            else
                interceptDateTextBlock.Text = document.InterceptDate.ToString();
        }
    }
}
