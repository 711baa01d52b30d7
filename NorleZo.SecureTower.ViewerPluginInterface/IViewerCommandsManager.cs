namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Manages viewer commands
    /// </summary>
    public interface IViewerCommandsManager
    {
        /// <summary>
        /// Number of registered commands
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Returns command by index
        /// </summary>
        /// <param name="index">Command index</param>
        /// <returns>Command</returns>
        IViewerCommand Command(int index);
        /// <summary>
        /// Registers a specific viewer command
        /// </summary>
        /// <param name="command">Viewer command</param>
        void RegisterCommand(IViewerCommand command);
        /// <summary>
        /// Returns a specified command by its identifier
        /// </summary>
        /// <param name="commandID">Command identifier</param>
        /// <returns>Command</returns>
        IViewerCommand CommandByID(string commandID);
    }
}
