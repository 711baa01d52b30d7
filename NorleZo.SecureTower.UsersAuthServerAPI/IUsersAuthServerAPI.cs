/*
 * Contracts of the remote users and authentication service. A session manager hands out one
 * IUsersAuthServerAPI per session Guid. That interface bundles the user, group and access-right
 * stores with the authentication mode and a pending change set. ViewUserCard sends its edits
 * through Users and Groups and only then calls CommitChanges.
 */
using System;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    public enum AuthenticationMode
	{
		Internal,
		Windows
	}

	public interface IUsersAuthServerAPI
	{
		#region Attributes
		//---------------------------------------------------------------------
		IUsers Users
		{
			get;
		}
		//---------------------------------------------------------------------
		IGroups Groups
		{
			get;
		}
		//---------------------------------------------------------------------
		IAccessRights AccessRights
		{
			get;
		}
		//---------------------------------------------------------------------
		AuthenticationMode AuthenticationMode
		{
			get;
			set;
		}
		#endregion

		#region IsConnected

		//---------------------------------------------------------------------
		bool IsConnected();
		#endregion

		#region AuthenticateUser

		//---------------------------------------------------------------------
		bool AuthenticateUser(AuthenticationMode authenticationMode, string accountNameOrSID, string password);
		#endregion

		#region IsChanged

		//---------------------------------------------------------------------
		bool IsChanged();
		#endregion

		#region CommitChanges

		//---------------------------------------------------------------------
		bool CommitChanges();
		#endregion

		#region RollbackChanges

		//---------------------------------------------------------------------
		bool RollbackChanges();
		#endregion
	}

	//---------------------------------------------------------------------
	public interface IUsersAuthServerAPISessionManager
	{
		/// <summary>
		/// UsersAuthServerActivator passes its static session Guid here and keeps the returned
		/// interface as the connection.
		/// </summary>
		IUsersAuthServerAPI InitializeSession(Guid session);
        /// <summary>
        /// The activator calls this first only to force a round trip to the server, and ignores the
        /// result.
        /// </summary>
        bool IsConnected();
	}
}
