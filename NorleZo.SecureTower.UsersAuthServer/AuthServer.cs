using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;

using NorleZo.SecureTower.CommonInformation;

using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UsersAuthServer
{
	/// <remarks> Сервер авторизации: публикует менеджер сессий по .NET Remoting и работает до
	/// остановки. The settings SECURETOWER_AUTH_PORT and SECURETOWER_AUTH_DATABASE (environment
	/// variables) give another port and database file than the default ones.
	/// </remarks>
	public static class AuthServer
	{
		public static readonly string DatabasePath =
			Environment.GetEnvironmentVariable("SECURETOWER_AUTH_DATABASE") ?? Path.Combine(ProjectCommonInformation.DataPath, "UsersAuthServer.fdb");

		public static void Main()
		{
			int port;
			if (!int.TryParse(Environment.GetEnvironmentVariable("SECURETOWER_AUTH_PORT"), out port))
				port = ProjectCommonInformation.AuthServerDefaultPort;

			Log.MainLog.InfoFormat("Start {0}, database {1}.", ProjectCommonInformation.AuthServerName, DatabasePath);
			// Creates the database on the first start, before any client asks for it.
			new DAL_Firebird(DatabasePath).Dispose();

			ChannelServices.RegisterChannel(new TcpChannel(new Hashtable { { "port", port } }, null, null), false);
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(UsersAuthServerAPISessionManager),
				typeof(IUsersAuthServerAPISessionManager).ToString(), WellKnownObjectMode.Singleton);
			Log.MainLog.InfoFormat("Listening on port {0}.", port);

			Thread.Sleep(Timeout.Infinite);
		}
	}
}
