using System;
using System.Xml;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// The parent of a document as its document tree describes it: the Parent element holds the
    /// ID, Field elements with Name and Value, an OriginalContent and, where there is one, an
    /// ExtractedContent element with Name, MimeType, Size and FileName, and its own Parent.
    /// </summary>
    public class SearchDocumentParent : ISearchDocumentParent
    {
        private readonly XmlNode _xmlNode;
        private readonly IntPtr _searchSessionHandle;
        private readonly int _searchDocumentIndexNumber;

        public SearchDocumentParent(XmlNode xmlNode, IntPtr searchSessionHandle, int searchDocumentIndexNumber)
        {
            _xmlNode = xmlNode;
            _searchSessionHandle = searchSessionHandle;
            _searchDocumentIndexNumber = searchDocumentIndexNumber;
        }

        public string ID
        {
            get { return XmlFunctions.GetAttribute(_xmlNode, "ID"); }
        }

        /// <summary>
        /// Each access opens the parent document anew; the caller disposes it.
        /// </summary>
        public ISearchDocument Document
        {
            get { return new SearchDocument(_searchSessionHandle, ID, _searchDocumentIndexNumber); }
        }

        public bool IsHasExtractedContent
        {
            get { return _xmlNode.SelectSingleNode("ExtractedContent") != null; }
        }

        public string FieldValue(string fieldName)
        {
            foreach (XmlNode field in _xmlNode.SelectNodes("Field"))
            {
                if (string.Compare(XmlFunctions.GetAttribute(field, "Name"), fieldName, true) == 0)
                    return XmlFunctions.GetAttribute(field, "Value");
            }
            return string.Empty;
        }

        public string MimeType(WithContentTypes contentType)
        {
            return ContentAttribute(contentType, "MimeType");
        }

        public string Name(WithContentTypes contentType)
        {
            return ContentAttribute(contentType, "Name");
        }

        public long Size(WithContentTypes contentType)
        {
            long size;
            return long.TryParse(ContentAttribute(contentType, "Size"), out size) ? size : 0;
        }

        public string FileName(WithContentTypes contentType)
        {
            return ContentAttribute(contentType, "FileName");
        }

        public ISearchDocumentParent Parent
        {
            get
            {
                XmlNode parent = _xmlNode.SelectSingleNode("Parent");
                return parent == null ? null : new SearchDocumentParent(parent, _searchSessionHandle, _searchDocumentIndexNumber);
            }
        }

        private string ContentAttribute(WithContentTypes contentType, string attributeName)
        {
            XmlNode content = _xmlNode.SelectSingleNode(contentType == WithContentTypes.Original ? "OriginalContent" : "ExtractedContent");
            return content == null ? string.Empty : XmlFunctions.GetAttribute(content, attributeName);
        }
    }
}
