using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Reflection;
using FirebirdSql.Data.FirebirdClient;

using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UsersAuthServer
{
	/// <remarks> Доступ к базе данных сервера авторизации (встроенный Firebird).
	/// Changes are made in one transaction, begun by the first change and ended by
	/// CommitTransaction or RollbackTransaction; reads see the changes of that transaction.
	/// </remarks>
	public class DAL_Firebird : IDisposable
	{
		#region Fields

		private const int DataType_Phone = 1;
		private const int DataType_EMail = 2;
		private const int DataType_ICQUin = 3;
		private const int DataType_SkypeAccount = 4;
		private const int DataType_MSNLogin = 5;
		private const int DataType_IPAddressLease = 6;

		private static readonly object _creationSynchronizer = new object();

		private readonly FbConnection _connection;
		private FbTransaction _transaction;

		#endregion

		#region Constructor etc

		/// <summary>
		/// Opens the database file, creating it from Database.sql when it does not exist yet.
		/// </summary>
		public DAL_Firebird(string path)
		{
			var connectionString = new FbConnectionStringBuilder
				{
					Database = path,
					ServerType = FbServerType.Embedded,
					ClientLibrary = ProjectCommonInformation.FirebirdClientLibraryPath,
					UserID = "SYSDBA",
					Charset = "UTF8"
				}.ToString();

			// Static lock: instances in one process do not race to create the same file.
			lock (_creationSynchronizer)
			{
				if (!File.Exists(path))
					CreateDatabase(path, connectionString);
			}

			_connection = new FbConnection(connectionString);
			_connection.Open();
		}

		private static void CreateDatabase(string path, string connectionString)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			FbConnection.CreateDatabase(connectionString);

			string schemaPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Database.sql");
			// Whole-line "--" comments are removed before splitting.
			string schema = System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(schemaPath), @"^--.*$", string.Empty, System.Text.RegularExpressions.RegexOptions.Multiline);
			using (var connection = new FbConnection(connectionString))
			{
				connection.Open();
				// A semicolon splits only where it ends a line; one inside a line stays in its
				// statement. The empty piece after the last one is skipped.
				foreach (string statement in System.Text.RegularExpressions.Regex.Split(schema, @";\s*$", System.Text.RegularExpressions.RegexOptions.Multiline))
				{
					if (statement.Trim().Length == 0)
						continue;
					// Tables must be committed before rows can go into them.
					using (var command = new FbCommand(statement, connection))
						command.ExecuteNonQuery();
				}
			}
			Log.MainLog.InfoFormat("Database {0} created.", path);
		}

		public void Dispose()
		{
			// Uncommitted changes are discarded, and the transaction is ended before its
			// connection is disposed.
			RollbackTransaction();
			_connection.Dispose();
		}

		#endregion

		#region Transaction

		public bool IsTransactionStarted
		{
			get { return (_transaction != null); }
		}

		public void CommitTransaction()
		{
			if (_transaction == null)
				return;
			_transaction.Commit();
			_transaction.Dispose();
			_transaction = null;
		}

		public void RollbackTransaction()
		{
			if (_transaction == null)
				return;
			_transaction.Rollback();
			_transaction.Dispose();
			_transaction = null;
		}

		private FbCommand Command(string sql, params object[] parameters)
		{
			// Runs inside the open transaction when there is one, so reads see changes not yet
			// committed.
			var command = new FbCommand(sql, _connection, _transaction);
			for (int i = 0; i < parameters.Length; i++)
				command.Parameters.AddWithValue("@p" + i, parameters[i] ?? DBNull.Value);
			return (command);
		}

		private void Execute(string sql, params object[] parameters)
		{
			// Only changes start the transaction; reads before any change run outside one.
			if (_transaction == null)
				_transaction = _connection.BeginTransaction();
			using (var command = Command(sql, parameters))
				command.ExecuteNonQuery();
		}

		private List<object[]> Query(string sql, params object[] parameters)
		{
			var rows = new List<object[]>();
			using (var command = Command(sql, parameters))
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					var row = new object[reader.FieldCount];
					reader.GetValues(row);
					rows.Add(row);
				}
			}
			return (rows);
		}

		private int MaxID(string table)
		{
			using (var command = Command("SELECT MAX(ID) FROM " + table))
			{
				object id = command.ExecuteScalar();
				// An empty table gives NULL, returned as 0.
				return (id is DBNull ? 0 : Convert.ToInt32(id));
			}
		}

		private static string Text(object value)
		{
			// A NULL column reads as an empty string.
			return (value is DBNull ? string.Empty : (string)value);
		}

		#endregion

		#region Keys

		public int GetUserID()
		{
			// The highest ID in use, 0 when there are no users.
			return (MaxID("USERS"));
		}

		public int GetGroupID()
		{
			return (MaxID("GROUPS"));
		}

		public int GetUserDataID()
		{
			return (MaxID("USER_DATA"));
		}

		#endregion

		#region Settings

		public AuthenticationMode GetAuthenticationMode()
		{
			List<object[]> rows = Query("SELECT SETTING_VALUE FROM SETTINGS WHERE NAME = 'AuthenticationMode'");
			// No row means Internal; the stored value is the enum's number as text, e.g. "1".
			return (rows.Count == 0 ? AuthenticationMode.Internal : (AuthenticationMode)int.Parse(Text(rows[0][0])));
		}

		public void SetAuthenticationMode(AuthenticationMode authenticationMode)
		{
			// Only an existing row is updated; none is inserted.
			Execute("UPDATE SETTINGS SET SETTING_VALUE = @p0 WHERE NAME = 'AuthenticationMode'", ((int)authenticationMode).ToString());
		}

		#endregion

		#region Access rights

		public IList<AccessRight> AllAccessRights()
		{
			var rights = new List<AccessRight>();
			foreach (object[] row in Query("SELECT ID, NAME FROM ACCESS_RIGHTS ORDER BY ID"))
				rights.Add(new AccessRight(Convert.ToInt32(row[0]), Text(row[1])));
			return (rights);
		}

		#endregion

		#region Users

		public ObservableCollection<User> AllUsers()
		{
			var users = new ObservableCollection<User>();
			foreach (object[] row in Query("SELECT ID FROM USERS ORDER BY ID"))
				users.Add(GetUser(Convert.ToInt32(row[0])));
			return (users);
		}

		/// <summary>
		/// Null when there is no such user.
		/// </summary>
		public User GetUser(int id)
		{
			List<object[]> rows = Query("SELECT ID, IS_SYSTEM, FIRST_NAME, LAST_NAME, MIDDLE_NAME, ORGANIZATION, DEPARTMENT, JOB_POSITION, " +
				"ADDRESS, COMMENTS, PHOTO, AD_ACCOUNT, USER_NAME, USER_PASSWORD FROM USERS WHERE ID = @p0", id);
			if (rows.Count == 0)
				return (null);

			object[] row = rows[0];
			var user = new User
				{
					ID = Convert.ToInt32(row[0]),
					IsSystemUser = Convert.ToInt32(row[1]) == 1,
					FirstName = Text(row[2]),
					LastName = Text(row[3]),
					MiddleName = Text(row[4]),
					Organization = Text(row[5]),
					Department = Text(row[6]),
					JobPosition = Text(row[7]),
					Address = Text(row[8]),
					Comments = Text(row[9]),
					Photo = Text(row[10]),
					ADAccount = Text(row[11]),
					UserName = Text(row[12]),
					Password = Text(row[13])
				};

			foreach (object[] data in Query("SELECT DATA_TYPE, DATA_VALUE, FROM_DATE, TO_DATE FROM USER_DATA WHERE USER_ID = @p0 ORDER BY ID", id))
			{
				string value = Text(data[1]);
				// Rows of a DATA_TYPE not listed here are ignored.
				switch (Convert.ToInt32(data[0]))
				{
					case DataType_Phone: user.Phones.Add(value); break;
					case DataType_EMail: user.EMails.Add(value); break;
					case DataType_ICQUin: user.ICQUINs.Add(value); break;
					case DataType_SkypeAccount: user.SkypeAccounts.Add(value); break;
					case DataType_MSNLogin: user.MSNLogins.Add(value); break;
					case DataType_IPAddressLease:
						user.IPAddressLeases.Add(new IPAddressLease
							{
								IPAddress = value,
								FromDate = data[2] is DBNull ? (DateTime?)null : (DateTime)data[2],
								ToDate = data[3] is DBNull ? (DateTime?)null : (DateTime)data[3]
							});
						break;
				}
			}
			return (user);
		}

		public void AddUser(User user)
		{
			// Users added here are never system users; ModifyUser writes every other column.
			Execute("INSERT INTO USERS (ID, IS_SYSTEM) VALUES (@p0, 0)", user.ID);
			ModifyUser(user);
		}

		public void ModifyUser(User user)
		{
			Execute("UPDATE USERS SET FIRST_NAME = @p1, LAST_NAME = @p2, MIDDLE_NAME = @p3, ORGANIZATION = @p4, DEPARTMENT = @p5, " +
				"JOB_POSITION = @p6, ADDRESS = @p7, COMMENTS = @p8, PHOTO = @p9, AD_ACCOUNT = @p10, USER_NAME = @p11, USER_PASSWORD = @p12 WHERE ID = @p0",
				user.ID, user.FirstName, user.LastName, user.MiddleName, user.Organization, user.Department, user.JobPosition,
				user.Address, user.Comments, user.Photo, user.ADAccount, user.UserName, user.Password);

			// All identifiers are deleted and written again from the lists, so one removed from
			// the card leaves USER_DATA.
			Execute("DELETE FROM USER_DATA WHERE USER_ID = @p0", user.ID);
			AddUserData(user.ID, DataType_Phone, user.Phones);
			AddUserData(user.ID, DataType_EMail, user.EMails);
			AddUserData(user.ID, DataType_ICQUin, user.ICQUINs);
			AddUserData(user.ID, DataType_SkypeAccount, user.SkypeAccounts);
			AddUserData(user.ID, DataType_MSNLogin, user.MSNLogins);
			foreach (IPAddressLease lease in user.IPAddressLeases.AddressLeases)
			{
				Execute("INSERT INTO USER_DATA (ID, USER_ID, DATA_TYPE, DATA_VALUE, FROM_DATE, TO_DATE) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
					DAL_Firebird_IDSynchronizer.Instance.ID_UserData, user.ID, DataType_IPAddressLease, lease.IPAddress, lease.FromDate, lease.ToDate);
			}
		}

		private void AddUserData(int userID, int dataType, IEnumerable<string> values)
		{
			foreach (string value in values)
			{
				Execute("INSERT INTO USER_DATA (ID, USER_ID, DATA_TYPE, DATA_VALUE) VALUES (@p0, @p1, @p2, @p3)",
					DAL_Firebird_IDSynchronizer.Instance.ID_UserData, userID, dataType, value);
			}
		}

		public void DeleteUser(int userID)
		{
			// Rows that refer to the user go first, so no USER_DATA or GROUP_USERS row is left
			// pointing at a removed ID.
			Execute("DELETE FROM USER_DATA WHERE USER_ID = @p0", userID);
			Execute("DELETE FROM GROUP_USERS WHERE USER_ID = @p0", userID);
			Execute("DELETE FROM USERS WHERE ID = @p0", userID);
		}

		#endregion

		#region Groups

		public ObservableCollection<Group> AllGroups()
		{
			var groups = new ObservableCollection<Group>();
			foreach (object[] row in Query("SELECT ID FROM GROUPS ORDER BY ID"))
				groups.Add(GetGroup(Convert.ToInt32(row[0])));
			return (groups);
		}

		/// <summary>
		/// Null when there is no such group.
		/// </summary>
		public Group GetGroup(int id)
		{
			List<object[]> rows = Query("SELECT ID, NAME, IS_SYSTEM FROM GROUPS WHERE ID = @p0", id);
			if (rows.Count == 0)
				return (null);

			var group = new Group
				{
					ID = Convert.ToInt32(rows[0][0]),
					Name = Text(rows[0][1]),
					IsSystemGroup = Convert.ToInt32(rows[0][2]) == 1
				};
			foreach (object[] row in Query("SELECT R.ID, R.NAME FROM GROUP_RIGHTS GR JOIN ACCESS_RIGHTS R ON R.ID = GR.RIGHT_ID WHERE GR.GROUP_ID = @p0 ORDER BY R.ID", id))
				group.Rights.Add(new AccessRight(Convert.ToInt32(row[0]), Text(row[1])));
			foreach (object[] row in Query("SELECT USER_ID FROM GROUP_USERS WHERE GROUP_ID = @p0 ORDER BY USER_ID", id))
				group.Users.Add(GetUser(Convert.ToInt32(row[0])));
			return (group);
		}

		public void AddGroup(Group group)
		{
			Execute("INSERT INTO GROUPS (ID, NAME, IS_SYSTEM) VALUES (@p0, @p1, 0)", group.ID, group.Name);
			SetGroupMembers(group);
		}

		public void ModifyGroup(Group group)
		{
			Execute("UPDATE GROUPS SET NAME = @p1 WHERE ID = @p0", group.ID, group.Name);
			SetGroupMembers(group);
		}

		/// <summary>
		/// Rights and members are replaced as a whole by the group's current lists.
		/// </summary>
		private void SetGroupMembers(Group group)
		{
			Execute("DELETE FROM GROUP_RIGHTS WHERE GROUP_ID = @p0", group.ID);
			foreach (AccessRight right in group.Rights)
				Execute("INSERT INTO GROUP_RIGHTS (GROUP_ID, RIGHT_ID) VALUES (@p0, @p1)", group.ID, right.ID);
			Execute("DELETE FROM GROUP_USERS WHERE GROUP_ID = @p0", group.ID);
			foreach (User user in group.Users)
				Execute("INSERT INTO GROUP_USERS (GROUP_ID, USER_ID) VALUES (@p0, @p1)", group.ID, user.ID);
		}

		public void DeleteGroup(int groupID)
		{
			// Referring rows go before the group itself.
			Execute("DELETE FROM GROUP_RIGHTS WHERE GROUP_ID = @p0", groupID);
			Execute("DELETE FROM GROUP_USERS WHERE GROUP_ID = @p0", groupID);
			Execute("DELETE FROM GROUPS WHERE ID = @p0", groupID);
		}

		public ObservableCollection<Group> GetUserMembership(int userID)
		{
			var groups = new ObservableCollection<Group>();
			foreach (object[] row in Query("SELECT GROUP_ID FROM GROUP_USERS WHERE USER_ID = @p0 ORDER BY GROUP_ID", userID))
				groups.Add(GetGroup(Convert.ToInt32(row[0])));
			return (groups);
		}

		public void SetUserMembership(int userID, IEnumerable<Group> groups)
		{
			// Replaces all of the user's memberships with the given groups.
			Execute("DELETE FROM GROUP_USERS WHERE USER_ID = @p0", userID);
			foreach (Group group in groups)
				Execute("INSERT INTO GROUP_USERS (GROUP_ID, USER_ID) VALUES (@p0, @p1)", group.ID, userID);
		}

		#endregion
	}
}
