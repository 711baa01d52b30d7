/*
 * Stand-in for the Security Center server, which can't be had here. It publishes
 * ISecurityCenterServerAPIAuth by .NET Remoting where SecurityCenterServerAPI's SecurityCenterServerRemotingActivator
 * looks, keeps the rule tree, regexes, e-mail settings, log and alerts in memory, and runs the
 * enabled rules against the search server through SearchServerAPI. Settings (environment variables):
 * SECURETOWER_SECURITY_CENTER_PORT (default CommonInformation's SecurityCenterServerDefaultPort),
 * SECURETOWER_SEARCH_SERVER and SECURETOWER_SEARCH_PORT (default localhost and CommonInformation's
 * SearchServerDefaultPort). SecurityCenterServerAPI's classes carry WPF types, so it runs on Windows only.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.SecurityCenterServerAPI;

namespace NorleZo.SecureTower.SecurityCenterServer
{
    public static class Program
    {
        public static void Main()
        {
            int port = Setting("SECURETOWER_SECURITY_CENTER_PORT", ProjectCommonInformation.SecurityCenterServerDefaultPort);
            SecurityCenterServerAuth.SearchServerName = Environment.GetEnvironmentVariable("SECURETOWER_SEARCH_SERVER") ?? "localhost";
            SecurityCenterServerAuth.SearchServerPort = Setting("SECURETOWER_SEARCH_PORT", ProjectCommonInformation.SearchServerDefaultPort);

            // The rules travel as serialized objects, so the channel takes full deserialization.
            var serverProvider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
            ChannelServices.RegisterChannel(new TcpChannel(new Hashtable { { "port", port } }, new BinaryClientFormatterSinkProvider(), serverProvider), false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(SecurityCenterServerAuth),
                typeof(ISecurityCenterServerAPIAuth).ToString(), WellKnownObjectMode.Singleton);
            Log.MainLog.InfoFormat("Security Center server stand-in listening on port {0}.", port);

            Thread.Sleep(Timeout.Infinite);
        }

        private static int Setting(string name, int defaultValue)
        {
            int value;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : defaultValue;
        }
    }

    /// <summary>
    /// The published entry point: every client gets the one API object.
    /// </summary>
    public class SecurityCenterServerAuth : MarshalByRefObject, ISecurityCenterServerAPIAuth
    {
        public static string SearchServerName;
        public static int SearchServerPort;

        private static readonly SecurityCenterServerAPIObject ServerAPI = new SecurityCenterServerAPIObject();

        public ISecurityCenterServerAPI GetSecurityCenterServerAPI()
        {
            return ServerAPI;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
