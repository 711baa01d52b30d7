using System;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.HTTPRCVViewerPlugin
{
    /// <summary>
    /// Factory of the viewer of HTTP visits, format "http-rcv".
    /// </summary>
    public class HTTPRCVViewerPluginFactory : IViewerPluginFactory
    {
        /// <summary>
        /// Static and read on every IsFormatAccepted call, so assigning it changes what every
        /// instance accepts.
        /// </summary>
        public static string AcceptedFormat = InternalViewerFormats.HttpGet;

        private IManagersCoordinator _managersCoordinator;

        public Uri Icon
        {
            get { return Images.Image16_HttpGet; }
        }

        public bool IsHiddenPlugin
        {
            get { return true; }
        }

        public string Name
        {
            get { return "HTTP visits Viewer plugin"; }
        }

        public string Id
        {
            get { return "HTTP visits Viewer plugin"; }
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
            // Stored as given, without a check. CreateViewer passes it on.
            _managersCoordinator = managersCoordinator;
        }

        public bool IsFormatAccepted(string dataFormat)
        {
            // Ignores case, so "HTTP-RCV" matches. A null dataFormat never matches a non-null
            // AcceptedFormat.
            return string.Compare(dataFormat, AcceptedFormat, true) == 0;
        }

        /// <summary>
        /// SetCoordinator must be called first: the viewer reads the coordinator's managers.
        /// </summary>
        public IViewerPlugin CreateViewer()
        {
            return new HTTPRCVViewerPlugin(_managersCoordinator);
        }
    }
}
