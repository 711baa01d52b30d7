/*
 * Hands out new primary-key values for users, groups and user data from one instance shared across
 * the process. The first read of Instance opens the database, reads the current value of each
 * counter and closes the connection. Each later property read increments its own counter under the
 * shared lock and returns the new value, so values are not repeated within this process.
 */
using System;

using Log = NorleZo.SecureTower.CommonInformation.Log;

namespace NorleZo.SecureTower.UsersAuthServer
{
	/// <remarks> Класс для синхронизации значений первичных ключей.
	/// </remarks>
	public class DAL_Firebird_IDSynchronizer
	{
		#region Fields

		private static readonly Object _synchronizer = new object();

		static private DAL_Firebird_IDSynchronizer _instance = null;

		private int _id_user;
		private int _id_group;
		private int _id_userData;

		#endregion

		#region Constructor etc

		private DAL_Firebird_IDSynchronizer()
		{
			var db = new DAL_Firebird(AuthServer.DatabasePath);

			_id_user = db.GetUserID();
			_id_group = db.GetGroupID();
			_id_userData = db.GetUserDataID();
			db.Dispose();
		}

		#endregion

		#region Methods

		public static DAL_Firebird_IDSynchronizer Instance
		{
			get
			{
				lock (_synchronizer)
				{
					if (_instance == null)
						_instance = new DAL_Firebird_IDSynchronizer();

					return (_instance);
				}
			}
		}

		public int ID_User
		{
			get
			{
				lock (_synchronizer)
				{
					// Pre-increment: if the database reported 41, the first read returns 42.
					return (++_id_user);
				}
			}
		}

		public int ID_Group
		{
			get
			{
				lock (_synchronizer)
				{
					return (++_id_group);
				}
			}
		}

		public int ID_UserData
		{
			get
			{
				lock (_synchronizer)
				{
					return (++_id_userData);
				}
			}
		}
		
		#endregion
	}
}
