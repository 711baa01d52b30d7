namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Viewer command allows to divide the content of the viewer into components that have been accessed by invoking these commands
    /// </summary>
    public interface IViewerCommand
    {
        /// <summary>
        /// Command identifier
        /// </summary>
        string ID { get; }
        /// <summary>
        /// Executes a command
        /// </summary>
        /// <param name="sender">UI Element, which executes a command</param>
        /// <param name="param">Parameter for command</param>
        void Execute(object sender, object param);
    }
}
