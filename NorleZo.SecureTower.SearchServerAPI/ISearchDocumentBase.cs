/*
 * Members shared by a search document and its parent view: the extracted-content flag, field
 * lookup by name, name, MIME type, size and file name per content form, and the parent link.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface ISearchDocumentBase
    {
        bool IsHasExtractedContent { get; }

        string FieldValue(string fieldName);
        string MimeType(WithContentTypes contentType);
        string Name(WithContentTypes contentType);
        long Size(WithContentTypes contentType);
        string FileName(WithContentTypes contentType);
        ISearchDocumentParent Parent { get; }
    }
}
