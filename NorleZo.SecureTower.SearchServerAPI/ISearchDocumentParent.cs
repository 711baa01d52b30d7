/*
 * Parent view of a document, which adds its ID and the full document.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface ISearchDocumentParent : ISearchDocumentBase
    {
        string ID { get; }
        ISearchDocument Document { get; }
    }
}
