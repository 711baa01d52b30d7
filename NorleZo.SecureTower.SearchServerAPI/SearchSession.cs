using System;
using System.Collections.Generic;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// A search on the server and the list of its found documents. Dispose it when its documents
    /// are no longer shown.
    /// </summary>
    public class SearchSession : IDisposable
    {
        /// <summary>
        /// How many words of context a synopsis shows on each side of a found word.
        /// </summary>
        private const int SynopsisContextWords = 8;
        private const int SynopsisMaxLength = 300;

        private IntPtr _searchSessionHandle;
        private IntPtr _documentListHandle;

        public SearchSession(IntPtr searchSessionHandle, int searchReturnCode, int documentsCount)
        {
            _searchSessionHandle = searchSessionHandle;
            SearchReturnCode = searchReturnCode;
            DocumentsCount = SearchSuccessful ? documentsCount : 0;

            _documentListHandle = External.OpenResultsList(_searchSessionHandle);
            External.SetSynopsisParameters(_documentListHandle, SynopsisContextWords, ProjectCommonInformation.SynopsisHighlightBegin,
                ProjectCommonInformation.SynopsisHighlightEnd, "...", SynopsisMaxLength, 3);
            if (DocumentsCount > 0)
                External.GetResultList(_documentListHandle, 0, DocumentsCount);
        }

        /// <summary>
        /// 0 when the search ran; 2 when the connection to the server was lost.
        /// </summary>
        public int SearchReturnCode { get; private set; }

        public bool SearchSuccessful
        {
            get { return SearchReturnCode == 0; }
        }

        public int DocumentsCount { get; private set; }

        /// <summary>
        /// The found documents in the order of the server, each a new document to dispose.
        /// </summary>
        public List<SearchDocument> GetDocuments()
        {
            var documents = new List<SearchDocument>();
            for (int i = 0; i < DocumentsCount; i++)
            {
                documents.Add(new SearchDocument(_searchSessionHandle, _documentListHandle, i));
            }
            return documents;
        }

        /// <summary>
        /// Adds a document by the data that SearchDocument.GetSerializedData gave for it.
        /// </summary>
        public void AddDocumentToSearchSession(byte[] serializedData)
        {
            IntPtr serializeData = External.CreateSerializeData();
            try
            {
                External.SetSerializeDataBuffer(serializeData, serializedData, (uint)serializedData.Length);
                if (External.AddDocumentToList(serializeData, _documentListHandle) == 0)
                    DocumentsCount++;
                else
                    Log.MainLog.Warn("Can't add a document to the search session.");
            }
            finally
            {
                External.FreeSerializeData(serializeData);
            }
        }

        public void Dispose()
        {
            if (_documentListHandle != IntPtr.Zero)
            {
                External.CloseResultsList(_documentListHandle);
                _documentListHandle = IntPtr.Zero;
            }
            if (_searchSessionHandle != IntPtr.Zero)
            {
                External.CloseSearch(_searchSessionHandle);
                _searchSessionHandle = IntPtr.Zero;
            }
        }
    }
}
