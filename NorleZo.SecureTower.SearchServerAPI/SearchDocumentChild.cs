/*
 * Represents one child entry of a document tree, built from an Item node of the XML that
 * SearchDocumentChildren parsed. Index, ID and ShortID are read from the node's attributes once,
 * at construction. Name, MimeType and Size are read from its OriginalContent element on each
 * access. Document opens the child through the handles of the parent collection.
 */
using System.Xml;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public class SearchDocumentChild : ISearchDocumentChild
    {
        readonly XmlNode _xmlNode;
        readonly SearchDocumentChildren _parent;

        public SearchDocumentChild(XmlNode xmlNode, SearchDocumentChildren parent)
        {
            _xmlNode = xmlNode;
            _parent = parent;

            // A missing or non-numeric Index attribute gives 0, so Document then opens entry 0 of
            // the tree.
            XmlAttribute xmlAttribute = xmlNode.Attributes["Index"];
            if (xmlAttribute == null)
                Index = 0;
            else
            {
                int ix;
                Index = int.TryParse(xmlAttribute.Value, out ix) ? ix : 0;
            }

            // A missing ID or ShortID attribute gives an empty string.
            ID = xmlNode.Attributes["ID"] == null ? string.Empty : xmlNode.Attributes["ID"].Value;
            ShortID = xmlNode.Attributes["ShortID"] == null ? string.Empty : xmlNode.Attributes["ShortID"].Value;
        }

        public string ID { get; private set; }
        public string ShortID { get; private set; }

        public int Index { get; private set; }
        public string Name
        {
            // Each read queries the OriginalContent element again; a missing attribute gives an
            // empty string.
            get { return _xmlNode.SelectSingleNode("OriginalContent").Attributes["Name"] != null ? _xmlNode.SelectSingleNode("OriginalContent").Attributes["Name"].Value : string.Empty; }
        }
        public string MimeType
        {
            get { return _xmlNode.SelectSingleNode("OriginalContent").Attributes["MimeType"] != null ? _xmlNode.SelectSingleNode("OriginalContent").Attributes["MimeType"].Value : string.Empty; }
        }
        /// <summary>
        /// The size is returned as the attribute text, not parsed.
        /// </summary>
        public string Size
        {
            get { return _xmlNode.SelectSingleNode("OriginalContent").Attributes["Size"] != null ? _xmlNode.SelectSingleNode("OriginalContent").Attributes["Size"].Value : string.Empty; }
        }

        public ISearchDocument Document
        {
            // Each read opens new native document and subtree handles through the tree
            // constructor; the returned SearchDocument owns them and closes its document handle on
            // Dispose.
            get { return new SearchDocument(_parent.SearchSessionHandle, _parent.DocumentTreeHandle, Index, _parent.SearchDocumentIndexNumber); }
        }
    }
}
