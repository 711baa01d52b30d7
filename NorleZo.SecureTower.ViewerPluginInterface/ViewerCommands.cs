namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Inner viewer commands
    /// </summary>
    public static class ViewerCommands
    {
        /// <summary>
        /// Opening document
        /// </summary>
        public static readonly string OpenCommandID = "OpenDocument";
        /// <summary>
        /// Executing search after change search criteria
        /// </summary>
        public static readonly string ExecuteSearch = "ExecuteSearch";
        /// <summary>
        /// Copy link to document to clipboard
        /// </summary>
        public static readonly string CopyLinkToDocumentToClipboard = "CopyLinkToDocumentToClipboard";
    }
}
