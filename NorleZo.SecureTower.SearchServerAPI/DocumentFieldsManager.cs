/*
 * Holds two fixed lookup tables for document field names, both built once by static initializers:
 * a list of system field names and a map from lowercase field names to dotted key strings.
 * IsFieldSystem does a case-insensitive match against the list, and ReNameField looks up the
 * lowercased name in the map.
 */
using System;
using System.Collections.Generic;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public static class DocumentFieldsManager
    {
        /// <summary>
        /// Entries such as "*has_attach" keep their leading asterisks, so a name matches only if it
        /// includes them too.
        /// </summary>
        private static readonly string[] _systemFields = InitializeSystemFields();
        private static readonly Dictionary<String, String> _renamedFields = InitializeRenamedFields();

        public static bool IsFieldSystem(String fieldName)
        {
            foreach (string sysFieldName in _systemFields)
            {
                // The third argument makes the comparison ignore case, so "from" and "FROM" both
                // match "From". A null name compares unequal to every entry, so the method returns
                // false.
                if (String.Compare(fieldName, sysFieldName, true) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Example: "Local_IP" is lowercased to "local_ip" and returns
        /// "Client.SearchServerAPI.ClientAddress". Unknown names return String.Empty rather than
        /// null, and a null argument throws on ToLower.
        /// </summary>
        public static string ReNameField(string originalFieldName)
        {
            if (!_renamedFields.ContainsKey(originalFieldName.ToLower()))
                return String.Empty;

            return _renamedFields[originalFieldName.ToLower()];
        }

        // private:

        private static string[] InitializeSystemFields()
        {
            return new string[]
                {
                    "From",
                    "To",
                    "Subject",
                    "*has_attach",
                    "intercept_date",
                    "intercept_time",
                    "intercept_unix_time",
                    "local_ip0",
                    "local_ip1",
                    "local_ip2",
                    "local_ip3",
                    "create_date",
                    "create_time",
                    "create_tzd",                    
                    "remote_ip0",
                    "remote_ip1",
                    "remote_ip2",
                    "remote_ip3",
                    "**only_header",
                    "message_header",
                    "*day_of_week",
                    "*user_sid"
                };
        }

        /// <summary>
        /// Keys must stay lowercase, because ReNameField lowercases its input before the lookup.
        /// </summary>
        private static Dictionary<String, String> InitializeRenamedFields()
        {
            return new Dictionary<string, string>
                {
                    { "local_ip", "Client.SearchServerAPI.ClientAddress" },
                    { "remote_ip", "Client.SearchServerAPI.RemoteIP" },
                    { "local_port", "Client.SearchServerAPI.ClientPort" },
                    { "remote_port", "Client.SearchServerAPI.ServerPort" },
                    { "user", "Client.SearchServerAPI.UserName" },
                    { "pass", "Client.SearchServerAPI.Password" },
                    { "mailfrom", "Client.SearchServerAPI.ProtocolFrom" },
                    { "rcptto", "Client.SearchServerAPI.ProtocolTo" },
                    { "protocolname", "Client.SearchServerAPI.Protocol" }
                };
        }
    }
}
