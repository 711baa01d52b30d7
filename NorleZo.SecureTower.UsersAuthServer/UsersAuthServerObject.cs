 /*
  * A per-client server object that opens its own database connection and shares it with the user,
  * group, rights and settings helpers, all tied to one GUID. IsChanged reports whether a
  * transaction is open on that connection. CommitChanges or RollbackChanges ends it and removes
  * the entries held under the GUID in DatabaseEditRightsChecker. Dispose rolls back an open
  * transaction before closing the connection.
  */
 using System;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Lifetime;

using NorleZo.SecureTower.CommonInformation;

using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UsersAuthServer
{
	public class UsersAuthServerObject : MarshalByRefObject, IUsersAuthServerAPI, IDisposable
	{
		#region Fields

		private readonly DAL_Firebird _database;
		private readonly Users _users;
		private readonly Groups _groups;
		private readonly AccessRights _rights;
		private readonly ServerSettings _settings;

		/// <summary>
		/// Passed to Users and Groups, and used on commit or rollback to remove this object's
		/// entries in DatabaseEditRightsChecker.
		/// </summary>
		private readonly Guid _serverObjectGUID = Guid.NewGuid();

		#endregion

		#region Constructor etc.

		public UsersAuthServerObject()
		{
			try
			{
				_database = new DAL_Firebird(AuthServer.DatabasePath);
				_users = new Users(_database, this._serverObjectGUID);
				_groups = new Groups(_database, this._serverObjectGUID);
				_rights = new AccessRights(_database);
				_settings = new ServerSettings(_database);
			}
			catch (Exception e)
			{
				// The error is logged and then rethrown, so the caller never receives a half-built
				// object.
				Log.MainLog.Error("!!! Error in creating auth object: " + e.Message);

				throw;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Rolling back first also removes this object's edit locks before the connection is
			// closed.
			if (IsChanged())
				RollbackChanges();

			_database.Dispose();
		}

		#endregion

		#region IUsersAuthServerAPI Members

		bool IUsersAuthServerAPI.IsConnected()
		{
			return (true);
		}

		public bool AuthenticateUser(AuthenticationMode authenticationMode, string accountNameOrSID, string password)
		{
			return (false);

		}

		public bool IsChanged()
		{
			return (_database.IsTransactionStarted);
		}

		public bool CommitChanges()
		{
			_database.CommitTransaction();
			DatabaseEditRightsChecker.Instance.RemoveLocks(this._serverObjectGUID);
			
			return (true);
		}

		public bool RollbackChanges()
		{
			_database.RollbackTransaction();
            DatabaseEditRightsChecker.Instance.RemoveLocks(this._serverObjectGUID);
			
			return (true);
		}

		public IUsers Users
		{
			get { return (_users); }
		}

		public IGroups Groups
		{
			get { return (_groups); }
		}

		public IAccessRights AccessRights
		{
			get { return (_rights); }
		}

		public AuthenticationMode AuthenticationMode
		{
			get { return (_settings.AuthenticationMode); }
			set { _settings.AuthenticationMode = value; }
		}

		#endregion

		#region Overrides

		public override object InitializeLifetimeService()
		{
			var lease = (ILease)base.InitializeLifetimeService();

			// Lease times can be set only in the initial state. The object lives a day, each call
			// renews it to a day, and a sponsor gets two minutes to answer.
			if (lease.CurrentState == LeaseState.Initial)
			{
				lease.InitialLeaseTime = TimeSpan.FromDays(1);
				lease.SponsorshipTimeout = TimeSpan.FromMinutes(2);
				lease.RenewOnCallTime = TimeSpan.FromDays(1);
			}

			return (lease);
		}

		#endregion
	}
}
