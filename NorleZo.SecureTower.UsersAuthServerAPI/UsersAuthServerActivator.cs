/*
 * Opens a .NET Remoting connection to the server's session manager and starts a session with one
 * static Guid shared across the AppDomain. Returns null on any failure.
 */
using System;
namespace NorleZo.SecureTower.UsersAuthServerAPI
{
	public class UsersAuthServerActivator
	{
		private static readonly Guid _session = Guid.NewGuid();
		public UsersAuthServerActivator(string hostName, int port)
		{
			this.HostName = hostName;
			this.Port = port;
		}

		public IUsersAuthServerAPI GetAuthServerInterface()
		{
			return GetAuthServerInterface(this.HostName, this.Port);
		}

		public static IUsersAuthServerAPI GetAuthServerInterface(string hostName, int port)
		{
			try
			{
				var sessionManager = (IUsersAuthServerAPISessionManager)Activator.GetObject(typeof(IUsersAuthServerAPISessionManager), string.Format("tcp://{0}:{1}/{2}", hostName, port, typeof(IUsersAuthServerAPISessionManager)));
				// GetObject only builds a proxy; this call forces a round trip, so an unreachable
				// server fails here.
				sessionManager.IsConnected();
				return sessionManager.InitializeSession(_session);
			}
			catch
			{
				return null;
			}
		}

		public string HostName
		{
			get;
			set; 
		}

		public int Port
		{
			get;
			set;
		} 
	}
}
