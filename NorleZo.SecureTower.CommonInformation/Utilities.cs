using System;
using System.Windows;

namespace NorleZo.SecureTower.CommonInformation {
    public class Utilities {
        public static string CreateDocumentUrlLink(string searchServerAddress, string indexID, string searchDocumentID) {
            if (searchDocumentID.IndexOf("ds://") == 0) {
                searchDocumentID = searchDocumentID.Substring("ds://".Length);
            }

            return string.Format("fgst://{0}|{1}|{2}",
                searchServerAddress,
                indexID,
                searchDocumentID);
        }
    }
}
