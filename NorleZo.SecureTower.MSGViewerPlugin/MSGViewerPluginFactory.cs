using System;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.MSGViewerPlugin
{
    /// <summary>
    /// Factory of the viewer of mail messages, format "msg".
    /// </summary>
    public class MSGViewerPluginFactory : IViewerPluginFactory
    {
        /// <summary>
        /// Static and read on every IsFormatAccepted call, so assigning it changes what every
        /// instance accepts.
        /// </summary>
        public static string AcceptedFormat = InternalViewerFormats.MailMessage;

        private IManagersCoordinator _managersCoordinator;

        public Uri Icon
        {
            get { return Images.Image16_Mail; }
        }

        public bool IsHiddenPlugin
        {
            get { return true; }
        }

        public string Name
        {
            get { return "Mail message Viewer plugin"; }
        }

        public string Id
        {
            get { return "Mail message Viewer plugin"; }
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
            // Stored as given, without a check. The viewer's constructor dereferences it.
            _managersCoordinator = managersCoordinator;
        }

        public bool IsFormatAccepted(string dataFormat)
        {
            // Ignores case, so "MSG" matches. A null dataFormat never matches a non-null
            // AcceptedFormat.
            return string.Compare(dataFormat, AcceptedFormat, true) == 0;
        }

        /// <summary>
        /// SetCoordinator must be called first: the viewer reads the coordinator's managers.
        /// </summary>
        public IViewerPlugin CreateViewer()
        {
            return new MSGViewerPlugin(_managersCoordinator);
        }
    }
}
