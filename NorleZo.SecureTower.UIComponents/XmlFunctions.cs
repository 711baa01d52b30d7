using System.Collections.Generic;
using System.Xml;

namespace NorleZo.SecureTower.UIComponents
{
    public static class XmlFunctions
    {
        /// <summary>
        /// A missing attribute reads as an empty string.
        /// </summary>
        public static string GetAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[attributeName];
            return attribute == null ? string.Empty : attribute.Value;
        }

        /// <summary>
        /// Adds the text of every itemName element under the listName child of the node, e.g. each
        /// Phone of Phones. A missing list adds nothing.
        /// </summary>
        public static void GetStringData(XmlNode node, string listName, string itemName, ICollection<string> data)
        {
            XmlNode listNode = node.SelectSingleNode(listName);
            if (listNode == null)
                return;

            foreach (XmlNode itemNode in listNode.SelectNodes(itemName))
            {
                data.Add(itemNode.InnerText);
            }
        }
    }
}
