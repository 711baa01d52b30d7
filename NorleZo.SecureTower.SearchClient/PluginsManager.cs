#region Using Directives (8)
using NorleZo.SecureTower.InterfaceDeclarations;
using NorleZo.SecureTower.UserResolveManager;
using System.Windows;
using NorleZo.SecureTower.UsersAuthServerAPI;

#endregion Using Directives
namespace NorleZo.SecureTower.SearchClient
{
  public static class PluginsManager
  {
    #region Static Constructors (1)

    /// <summary>
    /// The coordinator is built first because the format viewers manager receives it in its
    /// constructor.
    /// </summary>
    static PluginsManager()
    {
      Coordinator = new ManagersCoordinator();
      CommandsManager = new CommandsManager();
      FormatViewersManager = new FormatViewerPluginsManager(Coordinator);

        // The coordinator is wired only after both managers exist; it shares the settings object
        // with UserPreferences, which forces that class's static constructor to run.
        Coordinator.CommandsManager = CommandsManager;
      Coordinator.FormatViewersManager = FormatViewersManager;
        Coordinator.SettingsManager = UserPreferences.Preferences;
    }

    #endregion Static Constructors

    #region Static Properties (3)


    /// <summary>
    /// Gets the format viewers manager.
    /// </summary>
    /// <value>The format viewers manager.</value>
    public static FormatViewerPluginsManager FormatViewersManager { get; private set; }

    /// <summary>
    /// Gets the commands manager.
    /// </summary>
    /// <value>The commands manager.</value>
    public static CommandsManager CommandsManager { get; private set; }

    /// <summary>
    /// Gets the coordinator.
    /// </summary>
    /// <value>The coordinator.</value>
    public static ManagersCoordinator Coordinator { get; private set; }

    #endregion Static Properties
  }
}
