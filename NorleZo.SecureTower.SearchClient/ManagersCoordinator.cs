/*
 * Plain holder of the commands, format-viewer and settings managers plus a users-auth-server
 * connection flag, given to each viewer plugin; every property is freely settable.
 */
using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.SearchClient
{
    public class ManagersCoordinator : IManagersCoordinator
    {
        #region IManagersCoordinator Members

        public IViewerCommandsManager CommandsManager { get; set; }
        public IFormatViewerPluginsManager FormatViewersManager { get; set; }
        public InterfaceDeclarations.ISettings SettingsManager { get; set; }
        public bool IsUsersAuthServerConnected { get; set; }

        #endregion
    }
}
