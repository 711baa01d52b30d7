using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// The connection to one search server through its native client library.
    /// </summary>
    public class SearchServerAPIClass : INotifyPropertyChanged
    {
        /// <summary>
        /// Field that holds the interception date as a Unix time.
        /// </summary>
        public const string InterceptDateUnix = "intercept_date_unix";

        internal delegate int NativeStringGetter(StringBuilder buffer, int size);

        private static bool _isLibraryInitialized;
        private IntPtr _serverHandle = IntPtr.Zero;

        public SearchServerAPIClass()
        {
            if (!_isLibraryInitialized)
            {
                External.Initialization();
                _isLibraryInitialized = true;
            }
            Indexes = new SearchIndexes();
            ServerName = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsConnected
        {
            get { return _serverHandle != IntPtr.Zero; }
        }

        public string ServerName { get; private set; }

        public int ServerPort { get; private set; }

        public SearchIndexes Indexes { get; private set; }

        /// <summary>
        /// Drops any connection there is, then connects and reads the indexes of the server.
        /// </summary>
        /// <exception cref="ApplicationException">The server can't be reached.</exception>
        public void Connect(string serverName, int serverPort)
        {
            Disconnect();

            int errorStatus;
            IntPtr serverHandle = External.ConnectServer(serverName, (ushort)serverPort, out errorStatus);
            if (serverHandle == IntPtr.Zero)
            {
                throw new ApplicationException(string.Format("Can't connect to the search server {0}:{1} (error {2}).", serverName, serverPort, errorStatus));
            }

            _serverHandle = serverHandle;
            ServerName = serverName;
            ServerPort = serverPort;

            var indexes = new SearchIndexes();
            int indexesCount = External.IndexesCount(_serverHandle);
            for (int i = 0; i < indexesCount; i++)
            {
                IntPtr indexHandle = External.OpenIndex(_serverHandle, i);
                if (indexHandle == IntPtr.Zero)
                    continue;
                indexes.Add(new SearchIndex(indexHandle));
                External.CloseIndex(indexHandle);
            }
            Indexes = indexes;

            OnPropertyChanged("IsConnected");
            OnPropertyChanged("ServerName");
            OnPropertyChanged("Indexes");
        }

        /// <summary>
        /// Runs the request in the indexes that it chooses. Null when the search can't be started;
        /// otherwise the session tells whether the search succeeded.
        /// </summary>
        public SearchSession ExecuteSearch(SearchRequestGenerator searchRequest)
        {
            try
            {
                IntPtr searchHandle = External.OpenSearch(_serverHandle, searchRequest.SearchIndexes);
                if (searchHandle == IntPtr.Zero)
                    return null;

                int searchReturnCode = External.ExecuteSearch(searchHandle, SearchQueryMode.AllWords, searchRequest.QueryString ?? string.Empty,
                    string.Empty, searchRequest.RestrictionsString, searchRequest.ResultCount, 0, searchRequest.SearchWithinResults, false);
                return new SearchSession(searchHandle, searchReturnCode, External.DocumentCount(searchHandle));
            }
            catch (Exception ex)
            {
                Log.MainLog.Error("Can't execute search: ", ex);
                return null;
            }
        }

        /// <summary>
        /// Opens a document of an index by its ID; null when the index has no such document. The
        /// document closes its own search session.
        /// </summary>
        public SearchDocument GetDocumentByID(string indexID, string documentID)
        {
            IntPtr searchHandle = External.OpenSearch(_serverHandle, indexID + "\0\0");
            if (searchHandle == IntPtr.Zero)
                return null;

            var searchDocument = new SearchDocument(searchHandle, documentID, 0) { NeedCloseSearchSessionAtCloseDocument = true };
            if (searchDocument.ID == string.Empty)
            {
                searchDocument.Dispose();
                return null;
            }
            return searchDocument;
        }

        /// <summary>
        /// An empty session over the given indexes, to be filled with documents by their
        /// serialized data (the documents of alerts).
        /// </summary>
        public SearchSession CreateSearchSession(List<string> indexes)
        {
            IntPtr searchHandle = External.OpenSearch(_serverHandle, string.Join("\0", indexes.ToArray()) + "\0\0");
            if (searchHandle == IntPtr.Zero)
                return null;
            return new SearchSession(searchHandle, 0, 0);
        }

        public void Disconnect()
        {
            if (_serverHandle == IntPtr.Zero)
                return;

            External.DisconnectServer(_serverHandle);
            _serverHandle = IntPtr.Zero;
            Indexes = new SearchIndexes();
            OnPropertyChanged("IsConnected");
            OnPropertyChanged("Indexes");
        }

        /// <summary>
        /// Reads a string from a native getter: the first call with no buffer gives the length.
        /// </summary>
        internal static string GetString(NativeStringGetter getter)
        {
            int totalLength = getter(null, 0);
            if (totalLength <= 0) return String.Empty;
            var buffer = new StringBuilder(totalLength);
            return getter(buffer, totalLength) > 0 ? buffer.ToString() : String.Empty;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
