/*
 * Indexed collection of a document's children, read through Count and Child(index).
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface ISearchDocumentChildren
    {
        int Count { get; }
        ISearchDocumentChild Child(int index);
    }
}
