using System.Collections.Generic;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// Names of the fields that the search server keeps for every document.
    /// </summary>
    public static class SearchRequestField
    {
        public enum StandardColumns
        {
            RemotePort
        }

        public static readonly Dictionary<StandardColumns, string> Keywords = new Dictionary<StandardColumns, string>
            {
                { StandardColumns.RemotePort, "remote_port" }
            };
    }
}
