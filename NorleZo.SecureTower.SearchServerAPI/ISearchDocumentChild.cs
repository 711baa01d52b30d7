/*
 * Describes one child entry: its position, IDs, name, MIME type and a size held as a string, plus
 * the full document.
 */
using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface ISearchDocumentChild
    {
        int Index { get; }
        string ID { get; }
        string ShortID { get; }
        string Name { get; }
        string MimeType { get; }
        string Size { get; }
        ISearchDocument Document { get; }
    }
}
