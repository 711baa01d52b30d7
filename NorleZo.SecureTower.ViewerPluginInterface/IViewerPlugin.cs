using System;
using System.Windows.Controls;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.ViewerPluginInterface
{
    /// <summary>
    /// Interface for a data viewer
    /// </summary>
    public interface IViewerPlugin : IDisposable
    {
        /// <summary>
        /// Which format does this viewer support
        /// </summary>
        string AcceptedFormat
        {
            // Compared by the host against a document's data format to pick this viewer.
            get;
        }
        /// <summary>
        /// Document not empty?
        /// </summary>
        bool IsDocumentSet
        {
            // False until SetDocument has supplied a document.
            get;
        }

        /// <summary>
        /// Set the document
        /// </summary>
        /// <param name="document">Document to display</param>
        void SetDocument(ISearchDocument document);
        /// <summary>
        /// Set search deep level
        /// </summary>
        void SetDeepLevel(int deepLevel);

        /// <summary>
        /// Set parameters
        /// </summary>
        /// <param name="parameters">Viewer parameters</param>
        void SetParameters(IViewerParameters parameters);
        /// <summary>
        /// Returns viewer control
        /// </summary>
        UserControl Viewer();
    }
}
