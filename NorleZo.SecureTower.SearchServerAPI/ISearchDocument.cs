/*
 * Contract for one search result document. It covers the document's ID, index ID and index number,
 * and field access by position or by name for both indexed and document fields. It also covers
 * content handled per WithContentTypes, the synopsis and relevance, serialized data, and links to
 * a parent and children. Because it extends IDisposable, callers should dispose each instance once
 * they are done with it.
 */
using System;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface ISearchDocument : ISearchDocumentBase , IDisposable
    {
        string ID { get; }
        string IndexID { get; }
        int IndexNumber { get; }

        bool Open();
        bool IsOpened { get; }
        void HighlightDocument();
        string HighlightFileName { get; }
        void ConvertDocument();
        int IndexedFieldCount { get; }
        string IndexedFieldName(int index);
        string IndexedFieldValue(string fieldName);
        string IndexedFieldValue(int index);
        int DocumentFieldCount { get; }
        string DocumentFieldName(int index);
        string DocumentFieldValue(string fieldName);
        string DocumentFieldValue(int index);
        string Synopsis { get; }
        string Charset(WithContentTypes contentType);
        int SaveToFile(WithContentTypes contentType, string filename);
        byte[] GetSerializedData();
        string DisplayName { get; }
        DateTime InterceptDate { get; }
        DateTime BeginDate { get; }
        DateTime EndDate { get; }
        int Relevance { get; }
        bool IsParentExist { get; }
        ISearchDocumentChildren Children { get; }
        bool BadIndex { get; }
    }
}
