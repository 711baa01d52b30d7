/*
 * Exposes an XmlNode as a settings node whose values are string attributes. Child sections are
 * found or created on demand through the indexer. A string list is kept as attributes paramName_0,
 * paramName_1 and so on, on a child element. GetStringCollection reads them back in order, and
 * SetStringCollection writes them in the same form.
 */
using System.Collections.Generic;
using System.Xml;
using NorleZo.SecureTower.InterfaceDeclarations;

// ReSharper disable CheckNamespace

namespace NorleZo.SecureTower.UIComponents
{
    public class SettingsXMLNode : ISettingsNode
    {
        private readonly XmlNode _xmlNode;

        public SettingsXMLNode(XmlNode xmlNode)
        {
            _xmlNode = xmlNode;
        }

    #region Implementation of ISettingsNode

        public ISettingsNode this[string xmlNodeName]
        {
            get
            {
                // A new child needs the owner document to create it, so a detached node yields
                // null.
                if (_xmlNode.OwnerDocument == null || _xmlNode.OwnerDocument.DocumentElement == null)
                    return null;
                // The name is evaluated as an XPath expression. A missing child is appended, and
                // the second select returns it, so a repeated call reaches the same element.
                if (_xmlNode.SelectSingleNode(xmlNodeName) == null)
                    _xmlNode.AppendChild(_xmlNode.OwnerDocument.CreateElement(xmlNodeName));
                return new SettingsXMLNode(_xmlNode.SelectSingleNode(xmlNodeName));
            }
        }

        public object GetAttribute(string attributeName)
        {
            // A missing attribute gives null here, while GetStringAttribute gives string.Empty.
            if (_xmlNode.Attributes[attributeName] != null)
                return _xmlNode.Attributes[attributeName].Value;

            return null;
        }

        public string GetStringAttribute(string attributeName)
        {
            if (_xmlNode.Attributes[attributeName] != null)
                return _xmlNode.Attributes[attributeName].Value;
            
            return string.Empty;
        }

        public void GetStringCollection(string attributeName, string paramName, ICollection<string> value)
        {
            // The target is cleared first, so it holds only what is stored.
            value.Clear();
            ISettingsNode subItem = this[attributeName];
            int i = 0;
            while (true)
            {
                // Reading stops at the first missing index. With _0, _1 and _3 present, only two
                // strings are returned.
                object attr = subItem.GetAttribute(paramName + "_" + i);
                if (attr == null)
                    break;
                if (attr is string)
                    value.Add((string) attr);

                i++;
            }
        }

        public void SetAttribute(string attributeName, object value)
        {
            if (_xmlNode.Attributes[attributeName] == null)
                _xmlNode.Attributes.Append(_xmlNode.OwnerDocument.CreateAttribute(attributeName));

            // Every value is stored via ToString, so GetAttribute later returns a string even for
            // numbers.
            _xmlNode.Attributes[attributeName].Value = value.ToString();
        }

        /// <summary>
        /// Writes paramName_0 onward and removes the higher indices that a longer list saved
        /// before, so GetStringCollection reads back just this list.
        /// </summary>
        public void SetStringCollection(string attributeName, string paramName, ICollection<string> value)
        {
            ISettingsNode subItem = this[attributeName];
            int i = 0;
            foreach (string val in value)
            {
                subItem.SetAttribute(paramName + "_" + i, val);
                i++;
            }

            // This is the same child the indexer created or found above.
            XmlAttributeCollection attributes = _xmlNode.SelectSingleNode(attributeName).Attributes;
            // Stale entries are removed from the first unused index upward. An old list of 3
            // followed by a new list of 1 writes _0 and removes _1 and _2. An empty list removes
            // from _0.
            while (attributes[paramName + "_" + i] != null)
            {
                attributes.RemoveNamedItem(paramName + "_" + i);
                i++;
            }
        }

    #endregion
    }
}
