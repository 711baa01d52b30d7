/*
 * Wraps one document on the native search server, reached through External calls on a document
 * handle, and exposes its identity, content metadata, fields and place in the document tree. A
 * document built from a result list starts unopened and reads most data from indexed fields until
 * Open loads its tree through the "filename" field; documents built from a tree or an ID are
 * opened at once. Native strings are read in two calls: a length query with a null buffer, then a
 * fill into a StringBuilder of that size, and any non-positive result gives an empty string. Field
 * names and values are cached lazily under a lock, and Dispose closes the document handle and, if
 * asked, the search session.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.UIComponents;
using System.Xml;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// Documents in Document List
    /// </summary>
    public class SearchDocument : ISearchDocument, IDisposable
    {
        /// <summary>
        /// Position of this document in its result list, used only by GetSerializedData together
        /// with _documentListHandle.
        /// </summary>
        private readonly int _indexInDocumentList;
        /// <summary>
        /// Session handle passed to every native open call; Dispose zeroes it only after it has
        /// closed the session itself.
        /// </summary>
        IntPtr _searchSessionHandle = IntPtr.Zero;
        /// <summary>
        /// Opened by every constructor, so each instance holds its own native document handle until
        /// Dispose closes it.
        /// </summary>
        IntPtr _documentHandle = IntPtr.Zero;
        /// <summary>
        /// Non-zero only for documents built from a result list; for the other two constructors it
        /// stays zero, and GetSerializedData then returns null.
        /// </summary>
        private readonly IntPtr _documentListHandle = IntPtr.Zero;
        /// <summary>
        /// Set by the tree and ID constructors and by a successful Open; for a list document that
        /// has not been opened it stays zero. ConvertDocument, Parent and Children all read the
        /// tree through this handle.
        /// </summary>
        IntPtr _documentTreeHandle = IntPtr.Zero;
        /// <summary>
        /// Search index number returned by IndexNumber and passed on to Open, Parent, Children and
        /// the child documents built from them.
        /// </summary>
        readonly int _searchDocumentIndexNumber = -1;

        /// <summary>
        /// Keeps the native highlight call to at most one per instance, shared by HighlightDocument
        /// and HighlightFileName.
        /// </summary>
        bool _getHHLCalled = false;
        bool _isConverted = false;
        /// <summary>
        /// Guards the cached field values. FieldValue takes this lock and then calls methods that
        /// take it again, which works because a C# lock is reentrant.
        /// </summary>
        readonly object _lockObject = new object();

        /// <summary>
        /// Null until first built; positions in these lists are what the index-based field methods
        /// take, not the native field numbers.
        /// </summary>
        List<FieldData> _indexedFields;
        List<FieldData> _documentFields;

        /// <summary>
        /// Constructor for documents that created from search DocumentList.
        /// </summary>
        /// <param name="searchSessionHandle">Handle to search session.</param>
        /// <param name="documentListHandle">Handle to DocumentList.</param>
        /// <param name="index">Document number in documentList.</param>
        public SearchDocument(IntPtr searchSessionHandle, IntPtr documentListHandle, int index)
        {
            _searchSessionHandle = searchSessionHandle;
            _documentListHandle = documentListHandle;
            _indexInDocumentList = index;

            // A fresh document handle is bound to entry index of the list before the search index
            // number is read from it, so the number comes from the bound entry.
            _documentHandle = External.OpenDocument(searchSessionHandle);
            External.AttachDocument(_documentHandle, documentListHandle, index);

            _searchDocumentIndexNumber = External.DocumentSearchIndexNumber(_documentHandle);
            // List documents start unopened: ID, MimeType and FieldValue use indexed fields only
            // until Open succeeds.
            IsOpened = false;
        }

        /// <summary>
        /// Constructor for documents that obtained from document tree.
        /// </summary>
        /// <param name="searchSessionHandle">Handle to search session.</param>
        /// <param name="documentTreeHandle">Handle to document tree.</param>
        /// <param name="index">Document index in document tree.</param>
        /// <param name="searchDocumentIndexNumber">Number in search process.</param>
        public SearchDocument(IntPtr searchSessionHandle, IntPtr documentTreeHandle, int index, int searchDocumentIndexNumber)
        {
            _searchSessionHandle = searchSessionHandle;

            _searchDocumentIndexNumber = searchDocumentIndexNumber;

            _documentHandle = External.OpenDocument(searchSessionHandle);
            // Opens the subtree at index of the given tree and loads its item 0 into the new
            // document handle; this instance keeps the new subtree handle, not the tree handle
            // passed in.
            _documentTreeHandle = External.OpenDocumentTreeFromTree(_searchSessionHandle, documentTreeHandle, index);
            External.GetDocumentFromTree(_documentHandle, _documentTreeHandle, 0);
            IsOpened = true;
        }

        /// <summary>
        /// Constructor for documents that obtained from search server by ID.
        /// </summary>
        /// <param name="searchSessionHandle">Handle to search session.</param>
        /// <param name="ID">Document ID.</param>
        /// <param name="searchDocumentIndexNumber">Number in search process.</param>
        public SearchDocument(IntPtr searchSessionHandle, string ID, int searchDocumentIndexNumber)
        {
            _searchSessionHandle = searchSessionHandle;

            _searchDocumentIndexNumber = searchDocumentIndexNumber;

            _documentHandle = External.OpenDocument(searchSessionHandle);
            // Finds the tree by ID within the given search index number, then loads item 0 into
            // the document handle as the tree constructor does.
            _documentTreeHandle = External.OpenDocumentTree(_searchSessionHandle, _searchDocumentIndexNumber, ID);
            External.GetDocumentFromTree(_documentHandle, _documentTreeHandle, 0);
            IsOpened = true;
        }
        #region Properties
        /// <summary>
        /// Document ID in search server.
        /// </summary>
        public string ID
        {
            get
            {
                // Before Open, the indexed "filename" value serves as the ID; Open uses that same
                // value to find the document tree.
                if (!IsOpened)
                {
                    return IndexedFieldValue("filename");
                }

                // Length query with no buffer. For example, if it returns 12, a 12-character
                // builder is filled by the second call, and its text is returned only if that call
                // also returns a positive value.
                int totalLength = External.GetDocumentID(_documentHandle, null, 0);
                if (totalLength <= 0) return String.Empty;
                StringBuilder outDocumentID = new StringBuilder(totalLength);
                if (External.GetDocumentID(_documentHandle, outDocumentID, totalLength) > 0)
                    return outDocumentID.ToString();
                return String.Empty;
            }
        }
        /// <summary>
        /// Document Index ID in search server.
        /// </summary>
        public string IndexID
        {
            get
            {
                // Reads straight from the document handle with the same two calls; unlike ID it
                // has no fallback for unopened documents.
                int totalLength = External.GetDocumentIndexID(_documentHandle, null, 0);
                if (totalLength <= 0) return String.Empty;
                StringBuilder outIndexID = new StringBuilder(totalLength);
                if (External.GetDocumentIndexID(_documentHandle, outIndexID, totalLength) > 0)
                    return outIndexID.ToString();
                return String.Empty;
            }
        }
        public int IndexNumber
        {
            get { return _searchDocumentIndexNumber; }
        }
        public bool IsOpened { get; private set; }

        /// <summary>
        /// Data for highlight.
        /// </summary>
        public string HighlightFileName
        {
            get
            {
                // The highlight step runs first, at most once per instance, so the file name is
                // always requested after the native highlight call.
                HighlightDocument();

                int totalLength = External.HighlightFileName(_documentHandle, null, 0);
                if (totalLength <= 0) return String.Empty;
                StringBuilder outHighlightFileName = new StringBuilder(totalLength);
                if (External.HighlightFileName(_documentHandle, outHighlightFileName, totalLength) > 0)
                    return outHighlightFileName.ToString();
                return String.Empty;
            }
        }
        /// <summary>
        /// Passed through from the native handle on each read; nothing is cached.
        /// </summary>
        public bool IsHasExtractedContent
        {
            get { return External.HasExtractedContent(_documentHandle); }
        }

        /// <summary>
        /// Indexed fields amount.
        /// </summary>
        public int IndexedFieldCount
        {
            get
            {
                // Builds the list on first use. The count includes only fields whose names read as
                // non-empty, so it can be lower than the native field count.
                BuildIndexedFields();
                return _indexedFields.Count;
            }
        }
        /// <summary>
        /// Document fields amount.
        /// </summary>
        public int DocumentFieldCount
        {
            get
            {
                // Same lazy build as IndexedFieldCount, over the document fields.
                BuildDocumentFields();
                return _documentFields.Count;
            }
        }

        public string Synopsis
        {
            get
            {
                // Read fresh on each access with the usual length query and fill.
                var totalLength = External.Synopsis(_documentHandle, null, 0);
                if (totalLength <= 0) return String.Empty;
                var outData = new StringBuilder(totalLength);
                if (External.Synopsis(_documentHandle, outData, totalLength) > 0)
                    return outData.ToString();
                return String.Empty;
            }
        }

        /// <summary>
        /// Get relevance of document.
        /// </summary>
        public int Relevance
        {
            // Native relevance read on each access, not cached.
            get { return External.Relevance(_documentHandle); }
        }
        /// <summary>
        /// Формирует дату (локальную) перехвата письма. 
        /// </summary>
        public DateTime InterceptDate
        {
            get
            {
                // Date and time come as integer text in two fields; a missing or non-numeric value
                // leaves the out variable at 0, since TryParse sets it to 0 on failure.
                int intercept_date;
                int.TryParse(FieldValue("intercept_date"), out intercept_date);
                int intercept_time;
                int.TryParse(FieldValue("intercept_time"), out intercept_time);
                DateTime dateTemp = DateTimeExtensions.FromIDateToDateTime(intercept_date);
                TimeSpan time = DateTimeExtensions.FromITimeToTime(intercept_time);
                // The time span is added to the date and the sum is converted with ToLocalTime.
                return (dateTemp + time).ToLocalTime();
            }
        }
        /// <summary>
        /// Формирует дату (локальную) начала сессии перехвата. 
        /// </summary>
        public DateTime BeginDate
        {
            get
            {
                // Same conversion as InterceptDate, from the begin_date and begin_time fields.
                int begin_date;
                int.TryParse(FieldValue("begin_date"), out begin_date);
                int begin_time;
                int.TryParse(FieldValue("begin_time"), out begin_time);
                DateTime dateTemp = DateTimeExtensions.FromIDateToDateTime(begin_date);
                TimeSpan time = DateTimeExtensions.FromITimeToTime(begin_time);
                return (dateTemp + time).ToLocalTime();
            }
        }
        /// <summary>
        /// Формирует дату (локальную) конца сессии перехвата. 
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                // Same conversion as InterceptDate, from the end_date and end_time fields.
                int end_date;
                int.TryParse(FieldValue("end_date"), out end_date);
                int end_time;
                int.TryParse(FieldValue("end_time"), out end_time);
                DateTime dateTemp = DateTimeExtensions.FromIDateToDateTime(end_date);
                TimeSpan time = DateTimeExtensions.FromITimeToTime(end_time);
                return (dateTemp + time).ToLocalTime();
            }
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Serializes this document's list entry, found by list handle and position. Returns null
        /// for documents not built from a list, on a non-zero native result code, or when an
        /// exception is caught and logged.
        /// </summary>
        public byte[] GetSerializedData()
        {
            byte[] result = null;
            if (_documentListHandle != IntPtr.Zero)
            {
                try
                {
                    IntPtr pSerializedData = External.CreateSerializeData();
                    if (pSerializedData != IntPtr.Zero)
                    {
                        // Result code 0 means success; any other code is logged and result stays
                        // null.
                        int processDataResultCode = External.ProcessSerializeData(pSerializedData, _documentListHandle,
                                                                                  _indexInDocumentList);
                        if (processDataResultCode == 0)
                        {
                            IntPtr pBuffer = External.GetSerializeDataBuffer(pSerializedData);
                            uint bufferSize = External.GetSerializeDataSize(pSerializedData);
                            result = new byte[bufferSize];
                            // Marshal.Copy moves the bytes into a managed array of the reported
                            // size before FreeSerializeData is called, so the returned array does
                            // not point into native memory.
                            Marshal.Copy(pBuffer, result, 0, (int) bufferSize);
                        }
                        else
                            Log.MainLog.ErrorFormat("Can't get serialized data for document: return code = {0}.",
                                                    processDataResultCode);

                        External.FreeSerializeData(pSerializedData);
                    }
                }
                catch (Exception ex)
                {
                    Log.MainLog.Error("Can't get serialized data for document: ", ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Cache for DisplayName; it can also be set from outside.
        /// </summary>
        string _displayName;

        /// <summary>
        /// Видимое имя, человекопонятное имя документа
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Computed by SearchDocumentHelper on first read and cached. A null or empty
                // value, including an empty one assigned through the setter, makes the next read
                // compute it again.
                if (String.IsNullOrEmpty(_displayName))
                    _displayName = SearchDocumentHelper.DocumentUserFriendlyName(this);
                return _displayName;
            }
            set { _displayName = value; }
        }

        /// <summary>
        /// Проверяет наличия родительского документа для текущего по его ID
        /// </summary>
        public bool IsParentExist
        {
            get
            {
                // Queries the parent ID by this document's ID, which for an unopened document is
                // the "filename" value. The filled text is discarded; only a positive result from
                // the second call counts.
                int totalLength = External.GetDocumentParentID(ID, null, 0);
                if (totalLength <= 0) return false;
                StringBuilder outData = new StringBuilder(totalLength);
                return External.GetDocumentParentID(ID, outData, totalLength) > 0;
            }
        }
         
        public ISearchDocumentParent Parent
        {
            get
            {
                // Reads the tree XML with the two-call pattern; the result is null when the XML is
                // empty or unread, or when no Item/Parent node lies under the root element.
                int totalLength = External.GetDocumentTreeXML(_documentTreeHandle, null, 0);
                if (totalLength <= 0) return null;

                StringBuilder currentData = new StringBuilder(totalLength);
                if (External.GetDocumentTreeXML(_documentTreeHandle, currentData, totalLength) <= 0)
                    return null;

                string data = currentData.ToString();

                XmlDocument document = new XmlDocument();
                // With no resolver, LoadXml fetches no external DTDs or entities while parsing XML
                // that comes from native code.
                document.XmlResolver = null;
                document.LoadXml(data);

                if (document.DocumentElement == null) return null;
                // The path is relative to the root element: its child Item, then that item's child
                // Parent.
                XmlNode parent = document.DocumentElement.SelectSingleNode("Item/Parent");
                if (parent != null)
                {
                    // The parent gets the session and search index number so it can open documents
                    // itself later.
                    return new SearchDocumentParent(parent, _searchSessionHandle, _searchDocumentIndexNumber);
                }

                return null;
            }
        }

        public ISearchDocumentChildren Children
        {
            // Each read builds a new children object, which fetches and parses the tree XML again.
            get { return new SearchDocumentChildren(_searchSessionHandle, _documentTreeHandle, _searchDocumentIndexNumber); }
        }

        /// <summary>
        /// Caller-owned slot; this class never reads it.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Свойство показывает нашли ли этот документ по близкому запросу
        /// При FALSE, документ найден точно, при TRUE - найден по близкому запросу
        /// </summary>
        public bool BadIndex { get; set; }

        /// <summary>
        /// Open document in search database
        /// </summary>
        /// <returns>
        /// if document is opened - true
        /// else - false
        /// </returns>
        public bool Open()
        {
            // Already opened documents, including all those from the tree and ID constructors,
            // return true without any native call.
            if (IsOpened) return IsOpened;

            // The tree is found by the indexed "filename" value within this document's search
            // index number.
            _documentTreeHandle = External.OpenDocumentTree(_searchSessionHandle, _searchDocumentIndexNumber,
                    IndexedFieldValue("filename"));

            // A zero tree handle leaves the document unopened and returns false, so Open can be
            // called again later.
            if (_documentTreeHandle == IntPtr.Zero) return IsOpened;

            // Item 0 of the tree is loaded into the document handle opened by the constructor, and
            // only then is the document marked opened.
            External.GetDocumentFromTree(_documentHandle, _documentTreeHandle, 0);

            IsOpened = true;
            return IsOpened;
        }
        /// <summary>
        /// Convert document to HTML format.
        /// </summary>
        public void ConvertDocument()
        {
            // Conversion runs at most once. The flag is set after the native call, so if that call
            // throws, the flag stays clear and a later call runs it again.
            if (_isConverted) return;
            External.ContentDocument(_documentHandle, _documentTreeHandle, 0);
            _isConverted = true;
        }

        /// <summary>
        /// Highlight document to get more right properties.
        /// </summary>
        public void HighlightDocument()
        {
            // The flag follows the call, so a call that throws leaves it clear and the next call
            // tries again.
            if (!_getHHLCalled)
            {
                External.HighlightDocument(_documentHandle);
            }
            _getHHLCalled = true;
        }

        /// <summary>
        /// Get document name of the indexed field.
        /// </summary>
        /// <param name="index">Index for indexed field.</param>
        /// <returns>Name of the indexed field.</returns>
        public string IndexedFieldName(int index)
        {
            // index is a position in the cached list, which skips fields with empty names, not a
            // native field number. A position out of range makes the List indexer throw
            // ArgumentOutOfRangeException.
            BuildIndexedFields();
            return _indexedFields[index].FieldName;
        }
        /// <summary>
        /// Get field value for indexed field.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <returns>Field value.</returns>
        public string IndexedFieldValue(string fieldName)
        {
            // Lookup by name ignores case and returns the first match; an unknown name returns an
            // empty string without any native call.
            lock (_lockObject)
            {
                var field = IndexedFieldByName(fieldName);
                if (field == null) return string.Empty;
                if (field.IsFieldValueAlreadySet) return field.FieldValue;

                // The field is marked as read before the native calls, so an empty or failed read
                // is cached as an empty string and never retried. For example, if the length query
                // returns 0, FieldValue becomes empty and later calls return it straight away.
                field.IsFieldValueAlreadySet = true;
                // The native call takes FieldIndex, the native position saved when the list was
                // built, not the list position.
                var totalLength = External.IndexedFieldValue(_documentHandle, field.FieldIndex, null, 0);
                if (totalLength <= 0)
                {
                    field.FieldValue = String.Empty;
                    return String.Empty;
                }
                var outData = new StringBuilder(totalLength);

                field.FieldValue = External.IndexedFieldValue(_documentHandle, field.FieldIndex, outData, totalLength) > 0
                                     ? outData.ToString() 
                                     : String.Empty;
                return field.FieldValue;
            }
        }
        /// <summary>
        /// Get value for indexed field.
        /// </summary>
        /// <param name="index">Index for indexed field.</param>
        /// <returns>Field value.</returns>
        public string IndexedFieldValue(int index)
        {
            lock (_lockObject)
            {
                // index is a list position, as in IndexedFieldName. The FieldData objects are
                // shared with the by-name overload, so a value read either way comes from native
                // code only once.
                BuildIndexedFields();

                var field = _indexedFields[index];
                if (field == null) return string.Empty;
                if (field.IsFieldValueAlreadySet) return field.FieldValue;

                field.IsFieldValueAlreadySet = true;

                var totalLength = External.IndexedFieldValue(_documentHandle, field.FieldIndex, null, 0);
                if (totalLength <= 0)
                {
                    field.FieldValue = String.Empty;
                    return String.Empty;
                }
                var outData = new StringBuilder(totalLength);

                field.FieldValue = External.IndexedFieldValue(_documentHandle, field.FieldIndex, outData, totalLength) > 0
                                     ? outData.ToString() 
                                     : String.Empty;
                return field.FieldValue;
            }
        }

        /// <summary>
        /// Get document name of the document field.
        /// </summary>
        /// <param name="index">Index for document field.</param>
        /// <returns>Name of the document field.</returns>
        public string DocumentFieldName(int index)
        {
            // Same list-position rule as IndexedFieldName, applied to the document field list.
            BuildDocumentFields();
            return _documentFields[index].FieldName;
        }
        /// <summary>
        /// Get field value for document field.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <returns>Field value.</returns>
        public string DocumentFieldValue(string fieldName)
        {
            // Mirrors IndexedFieldValue by name, with the same ignore-case lookup and cache, but
            // over document fields.
            lock (_lockObject)
            {
                var field = DocumentFieldByName(fieldName);
                if (field == null) return string.Empty;
                if (field.IsFieldValueAlreadySet) return field.FieldValue;

                field.IsFieldValueAlreadySet = true;

                var totalLength = External.DocumentFieldValue(_documentHandle, field.FieldIndex, null, 0);
                if (totalLength <= 0)
                {
                    field.FieldValue = String.Empty;
                    return String.Empty;
                }
                var outData = new StringBuilder(totalLength);

                field.FieldValue = External.DocumentFieldValue(_documentHandle, field.FieldIndex, outData, totalLength) > 0
                                     ? outData.ToString() 
                                     : String.Empty;
                return field.FieldValue;
            }
        }
        /// <summary>
        /// Get value for document field.
        /// </summary>
        /// <param name="index">Index for document field.</param>
        /// <returns>Field value.</returns>
        public string DocumentFieldValue(int index)
        {
            // Mirrors IndexedFieldValue by position over document fields, sharing the cache with
            // the by-name overload.
            lock (_lockObject)
            {
                BuildDocumentFields();

                var field = _documentFields[index];
                if (field == null) return string.Empty;
                if (field.IsFieldValueAlreadySet) return field.FieldValue;

                field.IsFieldValueAlreadySet = true;

                var totalLength = External.DocumentFieldValue(_documentHandle, field.FieldIndex, null, 0);
                if (totalLength <= 0)
                {
                    field.FieldValue = String.Empty;
                    return String.Empty;
                }
                var outData = new StringBuilder(totalLength);

                field.FieldValue = External.DocumentFieldValue(_documentHandle, field.FieldIndex, outData, totalLength) > 0
                                     ? outData.ToString() 
                                     : String.Empty;
                return field.FieldValue;
            }
        }

        /// <summary>
        /// Filename
        /// </summary>
        /// <param name="contentType">Content type from search iterator</param>
        /// <returns>Filename</returns>
        public string FileName(WithContentTypes contentType)
        {
            // The content type is passed to native code as its integer value; the length query and
            // the fill use the same arguments apart from the buffer.
            var totalLength = External.GetDocumentFileName(_documentHandle, (int)contentType, true, null, 0);
            if (totalLength <= 0) return String.Empty;

            var outFileName = new StringBuilder(totalLength);
            if (External.GetDocumentFileName(_documentHandle, (int)contentType, true, outFileName, totalLength) > 0)
                return outFileName.ToString();
            return String.Empty;
        }
        /// <summary>
        /// Name field from content.
        /// </summary>
        /// <param name="contentType">Content type from search iterator</param>
        /// <returns>Content name.</returns>
        public string Name(WithContentTypes contentType)
        {
            // Content name for the chosen content type, read with the usual length query and fill.
            var totalLength = External.ContentName(_documentHandle, (int)contentType, null, 0);
            if (totalLength <= 0) return String.Empty;

            var outName = new StringBuilder(totalLength);

            if (External.ContentName(_documentHandle, (int)contentType, outName, totalLength) > 0)
                return outName.ToString();
            return String.Empty;
        }
        public string MimeType(WithContentTypes contentType)
        {
            // Before Open, the MIME type comes from the "MimeType" field and contentType is
            // ignored; FieldValue then checks indexed fields only, since the document is unopened.
            if (!IsOpened)
                return FieldValue("MimeType");

            var totalLength = External.ContentMimeType(_documentHandle, (int)contentType, null, 0);
            if (totalLength <= 0) return String.Empty;

            var outData = new StringBuilder(totalLength);

            if (External.ContentMimeType(_documentHandle, (int)contentType, outData, totalLength) > 0)
                return outData.ToString();
            return String.Empty;
        }
        /// <summary>
        /// Charset field from content.
        /// </summary>
        /// <param name="contentType">Content type from search iterator</param>
        /// <returns>Content Charset.</returns>
        public string Charset(WithContentTypes contentType)
        {
            // Charset for the chosen content type, read with the same two-call pattern.
            var totalLength = External.ContentCharset(_documentHandle, (int)contentType, null, 0);
            if (totalLength <= 0) return String.Empty;

            var outData = new StringBuilder(totalLength);

            if (External.ContentCharset(_documentHandle, (int)contentType, outData, totalLength) > 0)
                return outData.ToString();
            return String.Empty;
        }

        /// <summary>
        /// Save content in file.
        /// </summary>
        /// <param name="contentType">Content type from search iterator</param>
        /// <param name="filename">New name of destination file.</param>
        /// <returns>Windows return code. ERROR_SUCCESS, if ok.</returns>
        public int SaveToFile(WithContentTypes contentType, string filename)
        {
            // Returns the native result code unchanged; this method does not throw on a failure
            // code.
            return External.SaveToFile(_documentHandle, (int)contentType, filename);
        }
        /// <summary>
        /// Return value for field name.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <returns>Field value.</returns>
        public string FieldValue(string fieldName)
        {
            // Indexed fields are tried first; document fields are checked only when that gives an
            // empty string and the document is opened. An indexed field whose value is empty
            // therefore also falls through to the document field of the same name.
            lock (_lockObject)
            {
                var field = IndexedFieldValue(fieldName);
                if (field == string.Empty && IsOpened)
                    field = DocumentFieldValue(fieldName);
                return field;
            }
        }
        /// <summary>
        /// Get content length for document.
        /// </summary>
        /// <param name="contentType">Content type from search iterator</param>
        /// <returns>Content length.</returns>
        public long Size(WithContentTypes contentType)
        {
            // Native content length for the chosen type, returned as long without any check.
            return External.ContentSize(_documentHandle, (int)contentType);
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Gather indexed fields in document.
        /// </summary>
        private void BuildIndexedFields()
        {
            // Runs once per instance: a non-null list, even an empty one, is never rebuilt.
            if (_indexedFields != null) return;
            _indexedFields = new List<FieldData>();
            var totalItems = External.IndexedFieldCount(_documentHandle);
            // One 1024-character buffer is reused for every name and grows when a reported length
            // is larger; for example, a length of 1500 raises the capacity to 1500 before the
            // fill.
            var fieldNameBuffer = new StringBuilder(1024);

            for (var nav = 0; nav < totalItems; nav++)
            {
                var totalLength = External.IndexedFieldName(_documentHandle, nav, null, 0);

                if (totalLength > 0)
                {
                    if (totalLength > fieldNameBuffer.Capacity)
                        fieldNameBuffer.Capacity = totalLength;

                    var fieldName = External.IndexedFieldName(_documentHandle, nav, fieldNameBuffer, totalLength) > 0
                                        ? fieldNameBuffer.ToString()
                                        : String.Empty;

                    // Fields whose names read as empty are skipped, but nav is still stored. List
                    // position and native number therefore differ after a skip: if native field 1
                    // is skipped, native field 2 sits at list position 1.
                    if (fieldName != String.Empty)
                        _indexedFields.Add(new FieldData(fieldName, nav));
                }
            }
        }
        /// <summary>
        /// Gather document fields in document.
        /// </summary>
        private void BuildDocumentFields()
        {
            // Same once-only build as BuildIndexedFields, over the document fields.
            if (_documentFields != null) return;
            _documentFields = new List<FieldData>();
            var totalItems = External.DocumentFieldCount(_documentHandle);
            var fieldNameBuffer = new StringBuilder(1024);

            for (var nav = 0; nav < totalItems; nav++)
            {
                var totalLength = External.DocumentFieldName(_documentHandle, nav, null, 0);
                if (totalLength > 0)
                {
                    if (totalLength > fieldNameBuffer.Capacity)
                        fieldNameBuffer.Capacity = totalLength;

                    string fieldName = External.DocumentFieldName(_documentHandle, nav, fieldNameBuffer, totalLength) > 0
                                        ? fieldNameBuffer.ToString()
                                        : String.Empty;

                    // Empty names are skipped here too, so document-field list positions can
                    // differ from native numbers in the same way.
                    if (fieldName != String.Empty)
                        _documentFields.Add(new FieldData(fieldName, nav));
                }
            }
        }
        /// <summary>
        /// Find indexed field by field name
        /// </summary>
        /// <param name="fieldName">Field name for search.</param>
        /// <returns>FieldData or <c>null</c> if not found.</returns>
        private FieldData IndexedFieldByName(string fieldName)
        {
            // String.Compare with ignoreCase true makes "FileName" match "filename". The scan is
            // linear and the first match wins.
            BuildIndexedFields();
            for (var cnt = 0; cnt < _indexedFields.Count; cnt++)
            {
                if (String.Compare(_indexedFields[cnt].FieldName, fieldName, true) == 0)
                    return _indexedFields[cnt];
            }
            return null;
        }
        /// <summary>
        /// Find document field by field name
        /// </summary>
        /// <param name="fieldName">Field name for search.</param>
        /// <returns>FieldData or <c>null</c> if not found.</returns>
        private FieldData DocumentFieldByName(string fieldName)
        {
            // Same ignore-case linear scan, over the document field list.
            BuildDocumentFields();
            for (var cnt = 0; cnt < _documentFields.Count; cnt++)
            {
                if (String.Compare(_documentFields[cnt].FieldName, fieldName, true) == 0)
                    return _documentFields[cnt];
            }
            return null;
        }

        #endregion
        /// <summary>
        /// Closes the native document handle and, if NeedCloseSearchSessionAtCloseDocument is set,
        /// the search session; failures are logged as warnings and not thrown.
        /// </summary>
        public void Dispose()
        {
            // A list document that was never opened still holds the native document handle that
            // its constructor opened; its session is not closed.
            if (IsOpened || _documentHandle != IntPtr.Zero)
            {
                // The document is marked unopened before closing, so it reports unopened even if
                // the close fails.
                IsOpened = false;
                if (_documentHandle != IntPtr.Zero)
                {
                    try
                    {
                        External.CloseDocument(_documentHandle);
                        // The handle is zeroed only after a successful close, so after a failed
                        // close a later Dispose tries again.
                        _documentHandle = IntPtr.Zero;
                    }
                    catch (Exception ex)
                    { 
                        Log.MainLog.Warn("Can't close document: ", ex);
                    }
                }
                if (NeedCloseSearchSessionAtCloseDocument && _searchSessionHandle != IntPtr.Zero)
                {
                    // The flag is cleared before closing, so the session close is tried at most
                    // once even if it throws; the handle is zeroed only on success.
                    NeedCloseSearchSessionAtCloseDocument = false;
                    try
                    {
                        External.CloseSearch(_searchSessionHandle);
                        _searchSessionHandle = IntPtr.Zero;
                    }
                    catch (Exception ex)
                    {
                        Log.MainLog.Warn("Can't close search session: ", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Set by the owner when this document should close the search session on Dispose; false by
        /// default.
        /// </summary>
        public bool NeedCloseSearchSessionAtCloseDocument { get; set; }
    }
}
