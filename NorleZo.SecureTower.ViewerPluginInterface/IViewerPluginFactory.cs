using System;

namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Interface declares creation method of viewer
    /// </summary>
    public interface IViewerPluginFactory
    {
        /// <summary>
        /// Gets management icon path, it is shown in list of plugins
        /// </summary>
        Uri Icon
        {
            // Shown next to the plugin in the list of plugins.
            get;
        }
        /// <summary>
        /// Is plugin hidden
        /// </summary>
        bool IsHiddenPlugin
        {
            // When true the plugin is kept out of the visible plugin list.
            get;
        }

        /// <summary>
        /// Name
        /// </summary>
        string Name
        {
            get;
        }
        /// <summary>
        /// ID
        /// </summary>
        string Id
        {
            // Identifier of the factory itself, separate from the format it accepts.
            get;
        }

        /// <summary>
        /// Version
        /// </summary>
        string Version
        {
            get;
        }


        /// <summary>
        /// Description
        /// </summary>
        string Description
        {
            // Text shown to the user alongside Name and Version.
            get;
        }


        /// <summary>
        /// Set coordinator of managers
        /// </summary>
        /// <param name="managersCoordinator">Managers coordinator</param>
        void SetCoordinator(IManagersCoordinator managersCoordinator);
        /// <summary>
        /// Document format is accepted by viewer
        /// </summary>
        /// <param name="dataFormat">Data format</param>
        /// <returns>Is document format accepted by viewer</returns>
        bool IsFormatAccepted(string dataFormat);
        /// <summary>
        /// Creates viewer
        /// </summary>
        /// <returns>Viewer instance</returns>
        IViewerPlugin CreateViewer();
    }
}
