namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Class declares the default parameters of plugins toolbar
    /// </summary>
    public static class FormatViewerPluginsParameters
    {
        /// <summary>
        /// Toolbar opacity for a non-zero deep level
        /// </summary>
        public static readonly double ToolBarOpacityForNonZeroLevel = 0.9;
    }
}
