using System;
using System.Linq;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.ImageViewerPlugin
{
    /// <summary>
    /// Factory of the viewer of pictures; AcceptedFormats are the file extensions, comma separated.
    /// </summary>
    public class ImageViewerPluginFactory : IViewerPluginFactory
    {
        /// <summary>
        /// Entries must not contain spaces: Split(',') keeps them, so "jpg, png" would make " png"
        /// never match.
        /// </summary>
        public static string AcceptedFormats = "bmp,gif,jpg,jpeg,png,tif,tiff,ico";

        private IManagersCoordinator _managersCoordinator;

        public Uri Icon
        {
            get { return Images.Image16_Files; }
        }

        public bool IsHiddenPlugin
        {
            get { return false; }
        }

        public string Name
        {
            get { return "Image Viewer plugin"; }
        }

        public string Id
        {
            get { return "Image Viewer plugin"; }
        }

        public string Version
        {
            get { return string.Empty; }
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public void SetCoordinator(IManagersCoordinator managersCoordinator)
        {
            _managersCoordinator = managersCoordinator;
        }

        public bool IsFormatAccepted(string dataFormat)
        {
            // Each extension is compared ignoring case, so "JPG" matches but ".jpg" does not. A
            // null dataFormat matches no entry.
            return AcceptedFormats.Split(',').Any(format => string.Compare(dataFormat, format, true) == 0);
        }

        /// <summary>
        /// SetCoordinator must be called first: the viewer reads the coordinator's managers.
        /// </summary>
        public IViewerPlugin CreateViewer()
        {
            return new ImageViewerPlugin(_managersCoordinator);
        }
    }
}
