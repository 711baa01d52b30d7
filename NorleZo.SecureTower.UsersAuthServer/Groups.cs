using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UsersAuthServer
{
	/// <remarks> Группы пользователей одной сессии клиента. A group that the session changes is
	/// held for it until the session commits or rolls back.
	/// </remarks>
	public class Groups : MarshalByRefObject, IGroups
	{
		#region Fields

		private const int LockType_Group = 2;

		private readonly DAL_Firebird _database;
		private readonly Guid _serverObjectGUID;

		#endregion

		#region Constructor etc

		public Groups(DAL_Firebird database, Guid serverObjectGUID)
		{
			_database = database;
			_serverObjectGUID = serverObjectGUID;
		}

		#endregion

		#region IGroups Members

		public ObservableCollection<Group> AllGroups()
		{
			return (_database.AllGroups());
		}

		public Group Group(int ID)
		{
			return (_database.GetGroup(ID));
		}

		public int AddGroup(Group group)
		{
			group.ID = DAL_Firebird_IDSynchronizer.Instance.ID_Group;
			_database.AddGroup(group);
			DatabaseEditRightsChecker.Instance.AddLock(_serverObjectGUID, LockType_Group, group.ID);

			return (group.ID);
		}

		public bool ModifyGroup(Group group)
		{
			if (!IsEditAvailable(group))
				return (false);

			_database.ModifyGroup(group);
			return (true);
		}

		/// <summary>
		/// The system groups can't be deleted.
		/// </summary>
		public bool DeleteGroup(Group group)
		{
			if (group.IsSystemGroup || !IsEditAvailable(group))
				return (false);

			_database.DeleteGroup(group.ID);
			return (true);
		}

		/// <summary>
		/// True when no other session holds the group; the group is then held for this one.
		/// </summary>
		public bool IsEditAvailable(Group group)
		{
			return (DatabaseEditRightsChecker.Instance.TakeLock(_serverObjectGUID, LockType_Group, group.ID));
		}

		public ObservableCollection<Group> GetUserMembership(User user)
		{
			return (_database.GetUserMembership(user.ID));
		}

		public bool SetUserMembership(User user, List<Group> groups)
		{
			_database.SetUserMembership(user.ID, groups);
			return (true);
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
