/*
 * Parses the XML of a native document tree and exposes the Item nodes found under Item/Children of
 * the root element as indexed children. The session handle, tree handle and search index number it
 * stores are read back by each SearchDocumentChild to open that child as a SearchDocument.
 */
using System;
using System.Text;
using System.Xml;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public class SearchDocumentChildren : ISearchDocumentChildren
    {
        readonly int _searchDocumentIndexNumber;
        readonly XmlNodeList _children;
        readonly IntPtr _searchSessionHandle = IntPtr.Zero;
        readonly IntPtr _documentTreeHandle = IntPtr.Zero;
        /// <summary>
        /// Holds the parsed XML that the nodes in _children belong to, for the lifetime of this
        /// object.
        /// </summary>
        readonly XmlDocument _document = new XmlDocument();

        public SearchDocumentChildren(IntPtr searchSessionHandle, IntPtr documentTreeHandle, int searchDocumentIndexNumber)
        {
            _searchSessionHandle = searchSessionHandle;
            _documentTreeHandle = documentTreeHandle;
            _searchDocumentIndexNumber = searchDocumentIndexNumber;

            // An empty or unreadable tree leaves _children null, and Count then returns 0.
            int totalLength = External.GetDocumentTreeXML(_documentTreeHandle, null, 0);
            if (totalLength <= 0) return;

            // Same length query and fill as in SearchDocument, here for the tree XML.
            var currentData = new StringBuilder(totalLength);
            if(External.GetDocumentTreeXML(_documentTreeHandle, currentData, totalLength) <= 0)
                return;

            string data = currentData.ToString();
            // With no resolver, parsing fetches no external resources.
            _document.XmlResolver = null;
            _document.LoadXml(data);
            if (_document.DocumentElement == null) return;
            // Only direct children of the root's Item are selected; deeper descendants are not
            // included.
            _children = _document.DocumentElement.SelectNodes("Item/Children/Item");
        }

        public int Count
        {
            get
            {
                if (_children != null) return _children.Count;
                return 0;
            }
        }

        /// <summary>
        /// Wraps the node at index in a new SearchDocumentChild on each call, passing this object
        /// so the child can reach the handles.
        /// </summary>
        public ISearchDocumentChild Child(int index)
        {
            // Child throws if _children is null or the index is out of range; check Count first.
            return new SearchDocumentChild(_children[index], this);
        }

        /// <summary>
        /// The handles are handed on unchanged; this class neither opens nor closes them.
        /// </summary>
        public IntPtr SearchSessionHandle { get { return _searchSessionHandle; } }
        public IntPtr DocumentTreeHandle { get { return _documentTreeHandle; } }
        public int SearchDocumentIndexNumber { get { return _searchDocumentIndexNumber; } }
    }
}
