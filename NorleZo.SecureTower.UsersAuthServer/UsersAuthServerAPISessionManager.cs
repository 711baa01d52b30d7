 using System;
using System.Collections.Generic;

using NorleZo.SecureTower.CommonInformation;

using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UsersAuthServer
{
	//предназначен для реализации кеширования серверных объектов для каждого клиента

	class UsersAuthServerAPISessionManager : MarshalByRefObject, IUsersAuthServerAPISessionManager
	{
		#region Fields

		private readonly Dictionary<Guid, UsersAuthServerObject> _sessions = new Dictionary<Guid, UsersAuthServerObject>();
		private readonly List<Guid> _sessionsID = new List<Guid>();

		#endregion

		#region Interface Implementation

		public IUsersAuthServerAPI InitializeSession(Guid session)
		{
			try
			{
				// Remoting clients call in on their own threads, so the sessions are looked up and
				// changed under one lock.
				lock (_sessionsID)
				{
					// A repeated call with a known guid gets the cached object back instead of
					// opening another database connection.
					if (_sessions.ContainsKey(session))
						return (_sessions[session]);
// Удалить старые сессии
					while (_sessionsID.Count > 50)
					{
						_sessions[_sessionsID[0]].Dispose();
						_sessions.Remove(_sessionsID[0]);
						_sessionsID.RemoveAt(0);
					}

					var newSession = new UsersAuthServerObject();

					_sessions.Add(session, newSession);
					_sessionsID.Add(session);

					return (newSession);
				}
			}
			catch (Exception e)
			{
				Log.MainLog.Error("!!! Error in InitializeSession: " + e.Message);
			}

			// A failure is logged and the client receives null instead of an exception.
			return (null);
		}

		public bool IsConnected()
		{
			return (true);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// A null lease keeps the manager alive for as long as the process runs.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return (null);
		}

		#endregion
	}
}
