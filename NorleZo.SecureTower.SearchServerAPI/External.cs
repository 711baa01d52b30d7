/*
 * Declares P/Invoke bindings to the native search-server library named by DLLName, giving managed
 * code a flat C-style API built on opaque IntPtr handles. The handles nest by the parameters they
 * take. A server handle from ConnectServer feeds index lookup and OpenSearch, and an index handle
 * feeds document sources. A search handle feeds result lists, documents and document trees, and
 * serialize-data handles move documents out of and into result lists. Open and Connect imports
 * pair with Close or Disconnect imports, and CreateSerializeData pairs with FreeSerializeData.
 * Imports marked CharSet.Unicode send and receive UTF-16 text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// Holds only static extern declarations and constants, with no state of its own, so every call
    /// goes straight to native code and every handle's lifetime is managed by the caller.
    /// </summary>
    public static class External
    {
        /// <summary>
        /// Being a public const, this value is compiled into any calling assembly, so changing it
        /// needs those callers rebuilt too.
        /// </summary>
        public const int FG_SLUICE_ERROR_CONNECT = 2;

        /// <summary>
        /// Attribute arguments must be compile-time constants, which is why the library name is a
        /// const shared by every DllImport here. The library is loaded on the first call to any
        /// import, so a missing file shows up as an exception at that call, not when the class is
        /// loaded.
        /// </summary>
        public const string DLLName = "DradaTo.dll";

        /// <summary>
        /// Takes no handle, so it acts on the library as a whole, and Finalization below is its
        /// counterpart. Both return an int status that these declarations leave uninterpreted.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_Init")]
        public static extern int Initialization();

        [DllImport(DLLName, EntryPoint = "FGS_Fini")]
        public static extern int Finalization();

        /// <summary>
        /// serverName goes out as a null-terminated UTF-16 string to the W entry point, and the
        /// native side writes errorStatus through the out parameter. The returned IntPtr is the
        /// server handle passed to every server-level import below, and DisconnectServer releases
        /// it.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_ConnectW", CharSet = CharSet.Unicode)]
        public static extern IntPtr ConnectServer(string serverName, ushort port, out int errorStatus);

        [DllImport(DLLName, EntryPoint = "FGS_NOP")]
        public static extern int Noop(IntPtr serverHandle);

        [DllImport(DLLName, EntryPoint = "FGS_GetPreferences")]
        public static extern int GetPreferences(IntPtr serverHandle);

        /// <summary>
        /// The index count pairs with OpenIndex, which takes an index by number. Each returned
        /// index handle is released through CloseIndex.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_GetIndexCount")]
        public static extern int IndexesCount(IntPtr serverHandle);

        [DllImport(DLLName, EntryPoint = "FGS_GetIndex")]
        public static extern IntPtr OpenIndex(IntPtr serverHandle, int indexNumber);

        [DllImport(DLLName, EntryPoint = "FGS_INDEX_Close")]
        public static extern void CloseIndex(IntPtr indexHandle);

        /// <summary>
        /// The W getters in this class share one pattern: the caller creates a StringBuilder and
        /// passes it with a size, and native code fills the builder's buffer. The marshaler
        /// supplies a buffer of the builder's capacity, so the size passed should not exceed that
        /// capacity.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_INDEX_GetIDW", CharSet = CharSet.Unicode)]
        public static extern int IndexID(IntPtr indexHandle, StringBuilder indexID, int IDSize);

        [DllImport(DLLName, EntryPoint = "FGS_INDEX_GetNameW", CharSet = CharSet.Unicode)]
        public static extern int IndexName(IntPtr indexHandle, StringBuilder indexName, int nameSize);

        [DllImport(DLLName, EntryPoint = "FGS_INDEX_GetPathW", CharSet = CharSet.Unicode)]
        public static extern int IndexPath(IntPtr indexHandle, StringBuilder indexPath, int namePath);

        [DllImport(DLLName, EntryPoint = "FGS_INDEX_GetRevision", CharSet = CharSet.Unicode)]
        public static extern int IndexRevision(IntPtr indexHandle);

        /// <summary>
        /// Document sources are reached through an index handle: the count from here goes with
        /// OpenDocumentSource, and each handle is closed with CloseDocumentSource.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_INDEX_GetDocumentSetCount")]
        public static extern int DocumentSourcesCount(IntPtr indexHandle);

        [DllImport(DLLName, EntryPoint = "FGS_INDEX_GetDocumentSet")]
        public static extern IntPtr OpenDocumentSource(IntPtr indexHandle, int documentSourceIndex);

        [DllImport(DLLName, EntryPoint = "FGS_DOCUMENTSET_Close")]
        public static extern IntPtr CloseDocumentSource(IntPtr documentSourceHandle);

        [DllImport(DLLName, EntryPoint = "FGS_DOCUMENTSET_GetIDW", CharSet = CharSet.Unicode)]
        public static extern int DocumentSourceID(IntPtr documentSourceHandle, StringBuilder documentSourceID, int documentSourceIDSize);

        [DllImport(DLLName, EntryPoint = "FGS_DOCUMENTSET_GetPluginW", CharSet = CharSet.Unicode)]
        public static extern int DocumentSourcePluginID(IntPtr documentSourceHandle, StringBuilder documentSourcePluginID, int documentSourcePluginIDSize);

        [DllImport(DLLName, EntryPoint = "FGS_DOCUMENTSET_GetTagW", CharSet = CharSet.Unicode)]
        public static extern int DocumentSourceTag(IntPtr documentSourceHandle, StringBuilder documentSourceTag, int documentSourceTagSize);

        [DllImport(DLLName, EntryPoint = "FGS_DOCUMENTSET_GetParamsW", CharSet = CharSet.Unicode)]
        public static extern int DocumentSourceParameters(IntPtr documentSourceHandle, StringBuilder documentSourceParameters, int documentSourceParametersSize);

        [DllImport(DLLName, EntryPoint = "FGS_Disconnect")]
        public static extern void DisconnectServer(IntPtr serverHandle);

        /// <summary>
        /// indexesList is a single UTF-16 string, so a search over several indexes has to put all
        /// of them into that one string. GetIndexIDByIndexNumber maps a number within this search
        /// back to an index ID.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_Search_OpenW", CharSet = CharSet.Unicode)]
        public static extern IntPtr OpenSearch(IntPtr serverHandle, string indexesList);

        [DllImport(DLLName, EntryPoint = "FGS_Search_GetIndexIDW", CharSet = CharSet.Unicode)]
        public static extern int GetIndexIDByIndexNumber(IntPtr searchHandle, int indexNumber, StringBuilder indexID, int indexIDSize);

        [DllImport(DLLName, EntryPoint = "FGS_Search_Close")]
        public static extern void CloseSearch(IntPtr searchHandle);

        /// <summary>
        /// SearchQueryMode is marshaled as a 4-byte integer taken from its declaration order: Bool
        /// sends 0, AnyWords 1 and AllWords 2, so reordering that enum changes what native code
        /// receives. Null strings go as null pointers, and both bools go as 4-byte Win32 BOOL
        /// values by default.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_Search_ExecW", CharSet = CharSet.Unicode)]
        public static extern int ExecuteSearch(IntPtr searchHandle, [MarshalAs(UnmanagedType.I4)] SearchQueryMode searchQueryMode, string query,
            string fileConditions, string fieldConditions, int maxResultsCount, int max_words_to_retrieve, bool searchWithinResults, bool useMorphology);

        [DllImport(DLLName, EntryPoint = "FGS_Search_GetErrorCount")]
        public static extern int GetErrors(IntPtr searchHandle);

        [DllImport(DLLName, EntryPoint = "FGS_Search_GetDocumentCount")]
        public static extern int DocumentCount(IntPtr searchHandle);

        /// <summary>
        /// A result list is opened from a search handle. SetSynopsisParameters and GetResultList
        /// then work on the list handle, and CloseResultsList releases it.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_DocList_Open")]
        public static extern IntPtr OpenResultsList(IntPtr searchHandle);

        [DllImport(DLLName, EntryPoint = "FGS_DocList_Close")]
        public static extern void CloseResultsList(IntPtr docListHandle);

        [DllImport(DLLName, EntryPoint = "FGS_DocList_SetSynopsisParamsW", CharSet = CharSet.Unicode)]
        public static extern int SetSynopsisParameters(IntPtr docListHandle, int number_of_context_words, string beforeSelector, string afterSelector, string contextSelector, int maxLength, int maxContextBlockCount);

        /// <summary>
        /// from and count select a block of results: for example, from 20 with count 10 asks for
        /// the ten entries that start at position 20.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_DocList_Get")]
        public static extern int GetResultList(IntPtr docListHandle, int from, int count);

        /// <summary>
        /// A document handle is created from the search handle and then pointed at a result-list
        /// entry through AttachDocument or at a tree entry through GetDocumentFromTree. The
        /// per-document getters below take that handle.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_Doc_Open")]
        public static extern IntPtr OpenDocument(IntPtr searchHandle);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_Close")]
        public static extern void CloseDocument(IntPtr documentHandle);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_AttachToList")]
        public static extern int AttachDocument(IntPtr documentHandle, IntPtr documentListHandle, int indexInList);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetIDW", CharSet = CharSet.Unicode)]
        public static extern int GetDocumentID(IntPtr documentHandle, StringBuilder documentID, int documentIDSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetIndexIDW", CharSet = CharSet.Unicode)]
        public static extern int GetDocumentIndexID(IntPtr documentHandle, StringBuilder documentIndexID, int documentIndexIDSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetHHL", CharSet = CharSet.Unicode)]
        public static extern int HighlightDocument(IntPtr documentHandle);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetHHLFilenameW", CharSet = CharSet.Unicode)]
        public static extern int HighlightFileName(IntPtr resultHandle, StringBuilder fileName, int fileNameSize);

        /// <summary>
        /// With no MarshalAs, the bool return is read as a 4-byte Win32 BOOL, where any nonzero
        /// value means true.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_Doc_HasExtractedContent")]
        public static extern bool HasExtractedContent(IntPtr documentHandle);

        /// <summary>
        /// getWithContentType is a plain int here, while the interfaces use WithContentTypes, whose
        /// values are 0 for Original, 1 for Extracted and 2 for Converted.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetContentSize")]
        public static extern int ContentSize(IntPtr documentHandle, int getWithContentType);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetContentNameW", CharSet = CharSet.Unicode)]
        public static extern int ContentName(IntPtr documentHandle, int getWithContentType, StringBuilder Name, int NameSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetContentMimeTypeW", CharSet = CharSet.Unicode)]
        public static extern int ContentMimeType(IntPtr documentHandle, int getWithContentType, StringBuilder mimeType, int mimeTypeSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetContentCharsetW", CharSet = CharSet.Unicode)]
        public static extern int ContentCharset(IntPtr documentHandle, int getWithContentType, StringBuilder charset, int charsetSize);

        /// <summary>
        /// forceOnDisk goes out as a 4-byte BOOL, and the resulting file name comes back through
        /// the StringBuilder buffer.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetFilenameOnDiskW", CharSet = CharSet.Unicode)]
        public static extern int GetDocumentFileName(IntPtr documentHandle, int getWithContentType, bool forceOnDisk, StringBuilder fileName, int fileNameSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetConvertedFromTree")]
        public static extern int ContentDocument(IntPtr documentHandle, IntPtr treeHandle, int index);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetSynopsisW", CharSet = CharSet.Unicode)]
        public static extern int Synopsis(IntPtr documentHandle, StringBuilder synopsis, int synopsisSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetScorePercent", CharSet = CharSet.Unicode)]
        public static extern int Relevance(IntPtr documentHandle);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_SaveToFileW", CharSet = CharSet.Unicode)]
        public static extern int SaveToFile(IntPtr documentHandle, int saveWithContentType, string filename);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetStoredFieldCount")]
        public static extern int IndexedFieldCount(IntPtr documentHandle);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetStoredFieldNameW", CharSet = CharSet.Unicode)]
        public static extern int IndexedFieldName(IntPtr documentHandle, int fieldIndex, StringBuilder fieldName, int fieldNameSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetStoredFieldValueW", CharSet = CharSet.Unicode)]
        public static extern int IndexedFieldValue(IntPtr documentHandle, int fieldIndex, StringBuilder fieldValue, int fieldValueSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetOriginalFieldCount")]
        public static extern int DocumentFieldCount(IntPtr documentHandle);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetOriginalFieldNameW", CharSet = CharSet.Unicode)]
        public static extern int DocumentFieldName(IntPtr documentHandle, int fieldIndex, StringBuilder fieldName, int fieldNameSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetOriginalFieldValueW", CharSet = CharSet.Unicode)]
        public static extern int DocumentFieldValue(IntPtr documentHandle, int fieldIndex, StringBuilder fieldValue, int fieldValueSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetIndexNum")]
        public static extern int DocumentSearchIndexNumber(IntPtr documentHandle);

        /// <summary>
        /// A tree is opened either from a search handle, an index number and a document ID, or from
        /// an entry of an already open tree. Both forms are released through CloseDocumentTree,
        /// which returns an int.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_DocTree_OpenW", CharSet = CharSet.Unicode)]
        public static extern IntPtr OpenDocumentTree(IntPtr searchHandle, int indexNumber, string documentID);

        [DllImport(DLLName, EntryPoint = "FGS_DocTree_OpenFromTree")]
        public static extern IntPtr OpenDocumentTreeFromTree(IntPtr searchHandle, IntPtr treeHandle, int documentIndex);

        [DllImport(DLLName, EntryPoint = "FGS_DocTree_Close")]
        public static extern int CloseDocumentTree(IntPtr documentTreeHandle);

        /// <summary>
        /// The whole tree comes back as one XML string, so the StringBuilder needs enough capacity
        /// for the full text.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_DocTree_GetXmlW", CharSet = CharSet.Unicode)]
        public static extern int GetDocumentTreeXML(IntPtr documentTreeHandle, StringBuilder documentTreeXML, int documentTreeXMLSize);

        [DllImport(DLLName, EntryPoint = "FGS_Doc_GetFromTree")]
        public static extern int GetDocumentFromTree(IntPtr documentHandle, IntPtr treeHandle, int documentIndex);

        /// <summary>
        /// Takes no handle at all: the parent ID is worked out from the document ID string alone.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_GetParentIDW", CharSet = CharSet.Unicode)]
        public static extern int GetDocumentParentID(string documentID, StringBuilder parentDocumentID,
            int parentDocumentIDSize);

        /// <summary>
        /// A serialize-data handle is either filled from a result-list entry by
        /// ProcessSerializeData and read through GetSerializeDataSize and GetSerializeDataBuffer,
        /// or loaded with SetSerializeDataBuffer and added to a list by AddDocumentToList.
        /// FreeSerializeData releases it.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_SerializeData_Create")]
        public static extern IntPtr CreateSerializeData();

        [DllImport(DLLName, EntryPoint = "FGS_SerializeData_Free")]
        public static extern void FreeSerializeData(IntPtr serializeDataHandle);

        [DllImport(DLLName, EntryPoint = "FGS_SerializeData_GetFromList")]
        public static extern int ProcessSerializeData(IntPtr serializeDataHandle, IntPtr docListHandle, int indexInList);

        [DllImport(DLLName, EntryPoint = "FGS_SerializeData_GetSize")]
        public static extern uint GetSerializeDataSize(IntPtr serializeDataHandle);

        /// <summary>
        /// Returns a raw native pointer, not a managed array, and its length comes from
        /// GetSerializeDataSize as a uint.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_SerializeData_GetValue")]
        public static extern IntPtr GetSerializeDataBuffer(IntPtr serializeDataHandle);

        /// <summary>
        /// A byte[] is blittable, so the marshaler pins it and passes its address only for the
        /// duration of the call. size is passed separately and is not checked against data.Length
        /// here.
        /// </summary>
        [DllImport(DLLName, EntryPoint = "FGS_SerializeData_SetValue")]
        public static extern void SetSerializeDataBuffer(IntPtr serializeDataHandle, byte[] data, uint size);

        [DllImport(DLLName, EntryPoint = "FGS_SerializeData_AddToList")]
        public static extern int AddDocumentToList(IntPtr serializeDataHandle, IntPtr docListHandle);
    }
}
