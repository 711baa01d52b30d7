 /*
  * Serves a snapshot of access rights that is read once from the database when the object is
  * built. Later lookups by position or by ID read only that list, so rights added to the database
  * afterwards are not seen.
  */
 using System;
using System.Collections.Generic;
using System.Linq;

using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UsersAuthServer
{
	public class AccessRights : MarshalByRefObject, IAccessRights
	{
		#region Fields

		private readonly DAL_Firebird _database;
		private readonly IList<AccessRight> _availableRights;

		#endregion

		#region Constructor etc

		public AccessRights(DAL_Firebird database)
		{
			_database = database;
			_availableRights = _database.AllAccessRights();
		}

		#endregion

		#region IAccessRights Members

		public int Count
		{
			get { return (_availableRights.Count); }
		}

		public AccessRight GetAccessRight(int index)
		{
			// An index outside the list returns null instead of throwing. For example, index 5 on
			// a list of 5 items gives null.
			if (index < 0 || index >= _availableRights.Count)
				return (null);

			return (_availableRights[index]);
		}

		public AccessRight GetAccessRightByID(int id)
		{
			var requested = from right in _availableRights
							where right.ID == id
							select right;

			// When no right has the ID, the result is null. When several share it, the first in
			// list order wins.
			return (requested.Count() == 0 ? null : requested.First());
		}

		#endregion
	}
}
