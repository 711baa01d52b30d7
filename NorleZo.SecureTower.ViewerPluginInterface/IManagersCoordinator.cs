using NorleZo.SecureTower.InterfaceDeclarations;

namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Interface allows to get access to all secure tower managers
    /// </summary>
    public interface IManagersCoordinator
    {
        /// <summary>
        /// Returns viewer commands manager
        /// </summary>
        IViewerCommandsManager CommandsManager { get; }
        /// <summary>
        /// Returns data format viewers manager
        /// </summary>
        IFormatViewerPluginsManager FormatViewersManager { get; }
        /// <summary>
        /// Returns settings manager
        /// </summary>
        ISettings SettingsManager { get; }
        /// <summary>
        /// Returns true if user's auth server is connected
        /// </summary>
        bool IsUsersAuthServerConnected { get; }

    }
}
