using System;
using System.Collections.Generic;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// The indexes of the connected search server, in the server's order.
    /// </summary>
    public class SearchIndexes : List<SearchIndex>
    {
    }

    /// <summary>
    /// One index of the search server and the sources of the documents that it holds.
    /// </summary>
    public class SearchIndex
    {
        public SearchIndex(IntPtr indexHandle)
        {
            ID = SearchServerAPIClass.GetString((buffer, size) => External.IndexID(indexHandle, buffer, size));
            Name = SearchServerAPIClass.GetString((buffer, size) => External.IndexName(indexHandle, buffer, size));
            DocumentSources = new List<SearchDocumentSource>();
            int sourcesCount = External.DocumentSourcesCount(indexHandle);
            for (int i = 0; i < sourcesCount; i++)
            {
                IntPtr sourceHandle = External.OpenDocumentSource(indexHandle, i);
                if (sourceHandle == IntPtr.Zero)
                    continue;
                DocumentSources.Add(new SearchDocumentSource(sourceHandle));
                External.CloseDocumentSource(sourceHandle);
            }
        }

        public string ID { get; private set; }

        public string Name { get; private set; }

        public List<SearchDocumentSource> DocumentSources { get; private set; }
    }

    /// <summary>
    /// A source of documents of an index; PluginID names the kind of traffic (see AvailableProtocols).
    /// </summary>
    public class SearchDocumentSource
    {
        public SearchDocumentSource(IntPtr documentSourceHandle)
        {
            ID = SearchServerAPIClass.GetString((buffer, size) => External.DocumentSourceID(documentSourceHandle, buffer, size));
            PluginID = SearchServerAPIClass.GetString((buffer, size) => External.DocumentSourcePluginID(documentSourceHandle, buffer, size));
        }

        public string ID { get; private set; }

        public string PluginID { get; private set; }
    }
}
