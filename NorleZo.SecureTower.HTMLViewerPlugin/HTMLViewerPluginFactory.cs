namespace NorleZo.SecureTower.HTMLViewerPlugin
{
    using System;
    using System.Linq;
    using ViewerPluginInterface;

    /// <summary>
    /// Factory For Plugin Creation.
    /// </summary>
    public class HTMLViewerPluginFactory : IViewerPluginFactory
    {
        /// <summary>
        /// Extensions without a leading dot, compared case-insensitively; AcceptedFormat on the
        /// viewer joins this same array, so edits here change both.
        /// </summary>
        public static string[] AcceptedFormats = new[] { "htm", "html", "shtml", "xml" };

        /// <summary>
        /// Managers coordinator.
        /// </summary>
        private IManagersCoordinator _managersCoordinator;

        /// <summary>
        /// Gets the Icon.
        /// </summary>
        public Uri Icon
        {
            get
            {
                // Pack URI into this assembly's resources; it breaks if the assembly name or image
                // path changes.
                return new Uri("pack://application:,,,/NorleZo.SecureTower.HTMLViewerPlugin;component/Images/16/Html.png", UriKind.RelativeOrAbsolute);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is hidden plugin.
        /// </summary>
        public bool IsHiddenPlugin
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public string Name
        {
            get
            {
                return "HTML Viewer plugin";
            }
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        public string Id
        {
            get
            {
                return "HTML Viewer plugin";
            }
        }

        /// <summary>
        /// Gets the Version.
        /// </summary>
        public string Version
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the Description.
        /// </summary>
        public string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Set managers coordinator.
        /// </summary>
        /// <param name="managersCoordinator">
        /// Managers coordinator.
        /// </param>
        public void SetCoordinator(IManagersCoordinator managersCoordinator)
        {
            // Must run before CreateViewer: the viewer constructor reads CommandsManager from the
            // coordinator and throws on null.
            _managersCoordinator = managersCoordinator;
        }

        /// <summary>
        /// Viewer plugin accepted data format.
        /// </summary>
        /// <param name="dataFormat">Searched data format.</param>
        /// <returns>Is format acceptable.</returns>
        public bool IsFormatAccepted(string dataFormat)
        {
            // Case-insensitive, so "HTML" matches "html"; a null format matches nothing.
            return AcceptedFormats.Any(n => string.Compare(dataFormat, n, true) == 0);
        }

        /// <summary>
        /// Create viewer plugin.
        /// </summary>
        /// <returns>
        /// Viewer plugin.
        /// </returns>
        public IViewerPlugin CreateViewer()
        {
            // Each call builds a new viewer sharing the same coordinator.
            return new HTMLViewerPlugin(_managersCoordinator);
        }
    }
}
