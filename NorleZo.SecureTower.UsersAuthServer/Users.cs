using System;
using System.Collections.ObjectModel;

using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UsersAuthServer
{
	/// <remarks> Карточки пользователей одной сессии клиента. A user that the session changes is
	/// held for it until the session commits or rolls back.
	/// </remarks>
	public class Users : MarshalByRefObject, IUsers
	{
		#region Fields

		private const int LockType_User = 1;

		private readonly DAL_Firebird _database;
		private readonly Guid _serverObjectGUID;

		#endregion

		#region Constructor etc

		public Users(DAL_Firebird database, Guid serverObjectGUID)
		{
			_database = database;
			_serverObjectGUID = serverObjectGUID;
		}

		#endregion

		#region IUsers Members

		public ObservableCollection<User> AllUsers()
		{
			return (_database.AllUsers());
		}

		public User User(int ID)
		{
			return (_database.GetUser(ID));
		}

		public int AddUser(User user)
		{
			user.ID = DAL_Firebird_IDSynchronizer.Instance.ID_User;
			_database.AddUser(user);
			DatabaseEditRightsChecker.Instance.AddLock(_serverObjectGUID, LockType_User, user.ID);

			return (user.ID);
		}

		public bool ModifyUser(User user)
		{
			if (!IsEditAvailable(user))
				return (false);

			_database.ModifyUser(user);
			return (true);
		}

		/// <summary>
		/// The system user can't be deleted.
		/// </summary>
		public bool DeleteUser(User user)
		{
			if (user.IsSystemUser || !IsEditAvailable(user))
				return (false);

			_database.DeleteUser(user.ID);
			return (true);
		}

		/// <summary>
		/// True when no other session holds the user; the user is then held for this one.
		/// </summary>
		public bool IsEditAvailable(User user)
		{
			return (DatabaseEditRightsChecker.Instance.TakeLock(_serverObjectGUID, LockType_User, user.ID));
		}

		#endregion

		#region Overrides

		public override object InitializeLifetimeService()
		{
			return (null);
		}

		#endregion
	}
}
