namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Contains viewers for different data formats
    /// </summary>
    public interface IFormatViewerPluginsManager
    {
        /// <summary>
        /// Count of viewers
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Returns viewer by index
        /// </summary>
        /// <param name="index">Viewer index</param>
        /// <returns>Viewer</returns>
        IViewerPluginFactory Item(int index);
        /// <summary>
        /// Returns viewer associated with a specific data format
        /// </summary>
        /// <param name="dataFormat">Data format</param>
        /// <returns>Viewer</returns>
        IViewerPluginFactory AssociatedViewer(string dataFormat);
    }
}
