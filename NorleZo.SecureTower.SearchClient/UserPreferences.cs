/*
 * Exposes the search client's settings as a shared ISettings store. Two boolean properties read
 * attributes of the UserSettings node. LoadRecentDocuments and SaveRecentDocuments convert
 * RecentDocument items to and from a string collection under the RecentDocuments node. Save writes
 * each item's ToString result, and Load reads that string back through RecentDocument.FromBase64.
 */
using System.Collections.Generic;
using NorleZo.SecureTower.InterfaceDeclarations;
using NorleZo.SecureTower.CommonInformation;
using System.IO;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.SearchClient
{
    public static class UserPreferences
    {
        #region Static Properties

        public static NorleZo.SecureTower.InterfaceDeclarations.ISettings Preferences { get; private set; }
        public static bool OpenAlreadyOpenedDocumentAtNewWindow
        {
            get
            {
                ISettingsNode node = Preferences["UserSettings"];
                string value = node.GetStringAttribute("OpenAtNewTabAlreadyOpenedDocument");
                // Only the exact value "0" gives false. A missing attribute, an empty string, or
                // any other text such as "false" gives true. Unlike the recent-documents methods,
                // this does not check the node for null.
                if (!string.IsNullOrEmpty(value) && (value == "0"))
                    return false;
                else
                    return true;
            }
        }
        public static bool AutoPreviewFirstResult
        {
            get
            {
                ISettingsNode node = Preferences["UserSettings"];
                string value = node.GetStringAttribute("AutoPreviewFirstResult");
                // Uses the same rule: only "0" turns auto-preview off, and every other value
                // leaves it on.
                if (!string.IsNullOrEmpty(value) && (value == "0"))
                    return false;
                else
                    return true;
            }
        }

        #endregion

        #region Constructors

        static UserPreferences()
        {
            // The store is created once per process, from SearchClient.config in the current
            // user's data path. PluginsManager passes it on as the coordinator's SettingsManager.
            Preferences = new SettingsXMLStorageClass(Path.Combine(ProjectCommonInformation.CurrentUserDataPath, "SearchClient.config"));
        }

        #endregion

        #region Static Methods

        public static List<NorleZo.SecureTower.SearchClient.RecentDocument> LoadRecentDocuments()
        {
            List<NorleZo.SecureTower.SearchClient.RecentDocument> recentDocuments = new List<NorleZo.SecureTower.SearchClient.RecentDocument>();
            ISettingsNode node = Preferences["RecentDocuments"];
            // When the RecentDocuments node is missing, an empty list is returned.
            if (node != null)
            {
                List<string> documents = new List<string>();
                node.GetStringCollection("RecentDocuments", "RecentDocument", documents);
                foreach (string document in documents)
                {
                    recentDocuments.Add(RecentDocument.FromBase64(document));
                }
            }

            return recentDocuments;
        }

        public static void SaveRecentDocuments(List<NorleZo.SecureTower.SearchClient.RecentDocument> recentDocuments)
        {
            ISettingsNode node = Preferences["RecentDocuments"];
            // When the node is missing, nothing is written and the call returns without any
            // signal.
            if (node != null)
            {
                List<string> documents = new List<string>();
                foreach (var recentDocument in recentDocuments)
                {
                    documents.Add(recentDocument.ToString());
                }
                node.SetStringCollection("RecentDocuments", "RecentDocument", documents);
            }
        }

        #endregion
    }
}
