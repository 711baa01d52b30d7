/*
 * Holds product-wide constants: component display names, default ports, data folders, mutex names,
 * a size limit, an interval and highlight markers. It also has three getters that look values up
 * at run time. FirebirdClientLibraryPath probes three locations relative to the entry assembly for
 * the embedded Firebird library and throws if none exists. ProductVersion and ProductPlatform read
 * the product's registry key and fall back to defaults, logging a warning if an exception occurs.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace NorleZo.SecureTower.CommonInformation
{
    public static class ProjectCommonInformation
    {
        public const string CompanyName = "NorleZo";

        public const string ProductName = "SecureTower";

        public const string ConsoleName = "Admin Console";

        public const string ClientName = "Search Client";

        public const string EventsServerName = "Events server";

        public const string InterceptServerName = "Intercept server";

        public const string AuthServerName = "Authentication server";

        public const string EndPointAgentControlServerName = "EndPoint Agent Control server";

        /// <summary>
        /// The four server ports form one consecutive block from 39000 to 39003, and the
        /// indexation, search and licence ports form another from 20042 to 20044; all fit within
        /// ushort's ceiling of 65535.
        /// </summary>
        public const ushort EventsServerDefaultPort = 39000;

        public const ushort AuthServerDefaultPort = 39001;

        public const ushort SecurityCenterServerDefaultPort = 39002;

        public const ushort EndPointAgentControlServerDefaultPort = 39003;

        public const ushort EndPointAgentServerDefaultPort = 10500;

        public const ushort IndexationServerDefaultPort = 20042;

        public const ushort SearchServerDefaultPort = 20043;

        public const ushort LicenceServerDefaultPort = 20044;

        /// <summary>
        /// Machine-wide folder under the common application data folder, shared by all user
        /// accounts; it is resolved once, when the class is first used.
        /// </summary>
        public static readonly string DataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "NorleZo SecureTower");

        /// <summary>
        /// Per-user counterpart under the roaming application data folder of the account running
        /// the process, so processes under different accounts get different paths.
        /// </summary>
        public static readonly string CurrentUserDataPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NorleZo SecureTower");

        /// <summary>
        /// Static fields initialize in textual order, so this must stay after CurrentUserDataPath;
        /// placed above it, Path.Combine would receive null and throw during type initialization.
        /// </summary>
        public static readonly string EndPointAgentInfoFileName = Path.Combine(CurrentUserDataPath, "FgStEPAInfo.xml");

        public const string ClientApplicationStartMutexName = "FgStAppClientMutex";

        public const string AdminConsoleApplicationStartMutexName = "FgStAppAdminConsoleMutex";

        /// <summary>
        /// Expressed in megabytes: 256 MB is 268,435,456 bytes, which still fits in an int.
        /// </summary>
        public const int MaxInterceptedDataSizeInMb = 256;

        public const ushort CheckAgentStateInterval = 30;

        /// <summary>
        /// Opening and closing markers form a pair that wraps a highlighted span of synopsis text,
        /// for example "a &lt;fg_highlight&gt;word&lt;/fg_highlight&gt; b".
        /// </summary>
        public const string SynopsisHighlightBegin = "<fg_highlight>";
        public const string SynopsisHighlightEnd = "</fg_highlight>";

        public static string FirebirdClientLibraryPath
        {
            get
            {
                // Probes run in order and the first existing file wins. For an executable in
                // C:\App\Bin the candidates are C:\App\Bin\Firebird\fbembed.dll, then
                // C:\App\Bin\fbembed.dll, then C:\App\Common\Firebird\fbembed.dll.
                var entryLocation = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                var libraryPath = Path.Combine(entryLocation, @"Firebird\fbembed.dll");

                if (File.Exists(libraryPath))
                {
                    return libraryPath;
                }

                libraryPath = Path.Combine(entryLocation, @"fbembed.dll");

                if (File.Exists(libraryPath))
                {
                    return libraryPath;
                }

                var parentLocation = Path.GetDirectoryName(entryLocation);
                libraryPath = Path.Combine(parentLocation, @"Common\Firebird\fbembed.dll");

                if (File.Exists(libraryPath))
                {
                    return libraryPath;
                }

                // Reaching this line means all three probes failed; callers get an exception,
                // never null or an empty path.
                throw new ApplicationException("Firebird engine files can not be found");
            }
        }

        public static string ProductVersion
        {
            get
            {
                string productVersion = "Unknown";
                try
                {
                    RegistryKey prodKey = Registry.LocalMachine
                        .OpenSubKey(@"SOFTWARE\NorleZo\SecureTower\");
                    if (prodKey != null)
                    {
                        // A missing value leaves "Unknown". A value that is not a string makes the
                        // cast throw, and the catch logs a warning and returns the same default.
                        productVersion = (string)prodKey.GetValue("ProductVersion") ?? productVersion;
                        prodKey.Close();
                    }
                }
                catch (Exception e)
                {
                    Log.MainLog.Warn("Can't get ProductVersion from registry: ", e);
                }

                return productVersion;
            }
        }

        public static string ProductPlatform
        {
            get
            {
                string productPlatform = string.Empty;
                try
                {
                    RegistryKey prodKey = Registry.LocalMachine
                        .OpenSubKey(@"SOFTWARE\NorleZo\SecureTower\");
                    if (prodKey != null)
                    {
                        // Same pattern as ProductVersion, except that the fallback is an empty
                        // string instead of "Unknown".
                        productPlatform = (string)prodKey.GetValue("ProductPlatform") ?? productPlatform;
                        prodKey.Close();
                    }
                }
                catch (Exception e)
                {
                    Log.MainLog.Warn("Can't get ProductPlatform from registry: ", e);
                }

                return productPlatform;
            }
        }

        public const string AssemblyCompany = "NorleZo";
        public const string AssemblyCopyright = "Copyright © NorleZo 2008-2010";
        public const string AssemblyTrademark = "";
    }
}
