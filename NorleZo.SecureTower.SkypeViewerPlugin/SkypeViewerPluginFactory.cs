/*
 * Decides which data formats the Skype viewer handles and builds viewer instances for them. The
 * host is expected to call SetCoordinator first, since CreateViewer passes the stored coordinator
 * on to each new SkypeViewerPlugin.
 */
using System.Linq;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.SkypeViewerPlugin
{
    public class SkypeViewerPluginFactory : IViewerPluginFactory
    {
        private IManagersCoordinator _managersCoordinator;

        public System.Uri Icon
        {
            get { return Images.Image16_Skype; }
        }

        public bool IsHiddenPlugin
        {
            get { return true; }
        }

        public string Name
        {
            // The display name and the identifier are the same string.
            get { return Id; }
        }

        public string Id
        {
            get { return "Skype Viewer plugin"; }
        }

        public string Version
        {
            get { return string.Empty; }
        }

        public string Description
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Holds the three Skype formats checked by IsFormatAccepted.
        /// </summary>
        public static string[] AcceptedFormats = new[] { InternalViewerFormats.Skype, InternalViewerFormats.SkypeVoice, InternalViewerFormats.SkypeSMS };

        public void SetCoordinator(IManagersCoordinator managersCoordinator)
        {
            _managersCoordinator = managersCoordinator;
        }

        public bool IsFormatAccepted(string dataFormat)
        {
            // The comparison ignores case, so a differently cased format name still matches; a
            // null format matches none.
            return AcceptedFormats.Any(n => string.Compare(dataFormat, n, true) == 0);
        }

        public IViewerPlugin CreateViewer()
        {
            // The coordinator is null if SetCoordinator was never called.
            return new SkypeViewerPlugin(_managersCoordinator);
        }
    }
}
