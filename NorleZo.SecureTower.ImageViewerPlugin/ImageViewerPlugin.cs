/*
 * Shows one search document as an image in a WPF control that binds to itself, either fitting the
 * picture into its scroll panel or showing it at pixel size. SetDocument passes the document to
 * the toolbar, parent-line, date and user-information child controls. It then loads the extracted
 * file into Image if the document has one, else the original. Setting IsRealSize only starts a 250
 * ms timer, and the tick does the sizing and raises change events for ImageWidth and ImageHeight.
 * Clicks toggle the mode and panel resizes refit the image, both only while the hand cursor is
 * set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.ImageViewerPlugin
{
    public partial class ImageViewerPlugin : UserControl, IViewerPlugin, IDisposable, INotifyPropertyChanged
    {
        private readonly IManagersCoordinator _managersCoordinator;

        private ISearchDocument _document;
        private int _deepLevel;

        private BitmapImage _image;
        private double _imageWidth;
        private double _imageHeight;
        private bool _isRealSize;

        /// <summary>
        /// Ticks on the UI dispatcher, and the tick handler stops it first, so each start yields a
        /// single resize pass.
        /// </summary>
        private readonly DispatcherTimer _previewTimer;


        public ImageViewerPlugin(IManagersCoordinator managersCoordinator)
        {
            InitializeComponent();

            _managersCoordinator = managersCoordinator;

            toolBarControl.ViewDocumentInNativeFormatButtonVisible = false;
            toolBarControl.SetCommandsManager(_managersCoordinator.CommandsManager);
            parentLineControl.SetCommandsManager(_managersCoordinator.CommandsManager);

            // Lets the XAML bindings read Image, ImageWidth and ImageHeight from this control;
            // their setters raise PropertyChanged under the matching property name.
            DataContext = this;

            _previewTimer = new DispatcherTimer
                {Interval = new TimeSpan(0, 0, 0, 0, 250)};
            _previewTimer.Tick += _previewTimer_Tick;
        }


        public BitmapImage Image
        {
            get { return _image; }
            set
            {
                _image = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Image"));
                }
            }
        }

        public double ImageWidth
        {
            get { return _imageWidth; }
            set
            {
                _imageWidth = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ImageWidth"));
                }

            }
        }

        public double ImageHeight
        {
            get { return _imageHeight; }
            set
            {
                _imageHeight = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ImageHeight"));
                }
            }
        }

        public bool IsRealSize
        {
            get { return _isRealSize; }
            set
            {
                _isRealSize = value; 
                // Sizing is not done here but in _previewTimer_Tick, so a new mode takes effect
                // about 250 ms after it is set.
                _previewTimer.Start();
            }
        }

        private void _previewTimer_Tick(object sender, EventArgs e)
        {
            _previewTimer.Stop();

            if (_isRealSize)
            {
                ImageWidth = Image.PixelWidth;
                ImageHeight = Image.PixelHeight;
                // At pixel size the hand cursor stays set, so a click can switch back to fitted
                // mode.
                imageViewer.Cursor = System.Windows.Input.Cursors.Hand;
            }
            else
            {
                double aspect;
                // aspect is always the longer side divided by the shorter, so it is at least 1 for
                // portrait and landscape alike.
                if (Image.PixelHeight > Image.PixelWidth)
                {
                    aspect = ((double)Image.PixelHeight/(double)Image.PixelWidth);
                }
                else
                {
                    aspect = ((double)Image.PixelWidth / (double)Image.PixelHeight);
                }

                // Each cap is the panel's size less 25, but never more than the image's own side,
                // so a small image is not enlarged.
                double height = Image.PixelHeight < scrollViewer.ActualHeight - 25
                                    ? Image.PixelHeight
                                    : scrollViewer.ActualHeight - 25;
                double width = Image.PixelWidth < scrollViewer.ActualWidth - 25
                                   ? Image.PixelWidth
                                   : scrollViewer.ActualWidth - 25;

                // The hand cursor marks an image that had to be shrunk; a null cursor makes clicks
                // and panel resizes do nothing.
                if (width < Image.PixelWidth || height < Image.PixelHeight)
                {
                    imageViewer.Cursor = System.Windows.Input.Cursors.Hand;    
                }
                else
                {
                    imageViewer.Cursor = null;
                }

                // The image's shorter side is fitted within both caps, and its longer side is
                // scaled from it by aspect, so the image keeps its shape inside the panel.
                if (Image.PixelHeight > Image.PixelWidth)
                {
                    // For a 1000 wide by 2000 high image with caps of 800 wide and 1000 high,
                    // aspect is 2, width becomes min(800, 500) = 500 and height becomes 1000.
                    width = Math.Min(width, height/aspect);
                    height = width*aspect;
                }
                else
                {
                    height = Math.Min(height, width/aspect);
                    width = height*aspect;
                }

                ImageWidth = width;
                ImageHeight = height;
            }
        }

        /// <summary>
        /// Collapsed while the users auth server is not connected, else Visible; it is read on
        /// demand and raises no change event.
        /// </summary>
        public virtual Visibility IsUserResolveManagerAvailable
        {
            get
            {
                if (!_managersCoordinator.IsUsersAuthServerConnected)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        private void ViewDocument()
        {

            Image = new BitmapImage(
                new Uri(_document.IsHasExtractedContent
                    ? _document.FileName(WithContentTypes.Extracted)
                            : _document.FileName(WithContentTypes.Original)));

            // Starts the first fit of the newly loaded image, which happens on the next timer
            // tick.
            IsRealSize = false;
        }

        public string AcceptedFormat
        {
            get { return String.Concat(ImageViewerPluginFactory.AcceptedFormats, ","); }
        }

        public void SetDocument(ISearchDocument document)
        {
            _document = document;
            toolBarControl.SetDocument(_document);
            parentLineControl.SetDocument(_document);
            interceptDateControl.SetDocument(_document);
            userInformationUserControl.ResolveUserInformationsByDocument(_document);
            // The image is loaded last, after every child control has received the document.
            ViewDocument();
        }

        public void SetDeepLevel(int deepLevel)
        {
            _deepLevel = deepLevel;
            // Level 0 only hides the open-in-new-tab button. Any other level instead dims the
            // toolbar, drops button captions and hides the parent line, user information and
            // intercept date.
            if (_deepLevel == 0)
            {
                toolBarControl.OpenAtNewTabButtonVisible = false;
                return;
            }

            toolBarControl.ToolBarOpacity = FormatViewerPluginsParameters.ToolBarOpacityForNonZeroLevel;
            toolBarControl.ShowButtonCaptions = false;
            parentLineControl.Visible = false;
            userInformationUserControl.Visibility = Visibility.Collapsed;
            interceptDateControl.Visibility = Visibility.Collapsed;
        }

        public void SetParameters(IViewerParameters parameters)
        {
        }

        public UserControl Viewer()
        {
            return this;
        }

        public bool IsDocumentSet
        {
            get { return _document != null; }
        }

        public void Dispose()
        {
            // Only the user-information control is disposed here.
            userInformationUserControl.Dispose();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void imageViewer_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A null cursor means the image already fits the panel, so there is no other size to
            // toggle to.
            if (imageViewer.Cursor == null)
            {
                return;
            }

            IsRealSize = !IsRealSize;
        }

        private void scrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (imageViewer.Cursor == null)
            {
                return;
            }

            // Only in fitted mode does assigning false restart the timer, so the image is refitted
            // to the new panel size; at pixel size the result does not depend on the panel.
            if (!IsRealSize)
            {
                IsRealSize = false;
            }
        }
    }
}
