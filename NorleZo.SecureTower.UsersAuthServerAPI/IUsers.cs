/*
 * Contract for the server-side user store, reached through IUsersAuthServerAPI.Users.
 * UsersAuthServerAPIObject calls AllUsers to fill its cached list. When a user card is edited, it
 * checks IsEditAvailable first, reloads the user by ID with User and saves it with ModifyUser.
 */
using System.Collections.ObjectModel;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
	#region IUsers
	/// <summary>
	/// Signature for checking an IP address against a date range; either bound may be null.
	/// </summary>
	public delegate bool CheckIPAddress(string IPAddress, System.DateTime? fromDate, System.DateTime? toDate);

	//---------------------------------------------------------------------
	public interface IUsers
	{
		#region AllUsers

		//---------------------------------------------------------------------
		ObservableCollection<User> AllUsers();
		#endregion

		#region User

		//---------------------------------------------------------------------
		User User(int ID);
		#endregion

		#region AddUser

		//---------------------------------------------------------------------
		int AddUser(User user);
		#endregion

		#region ModifyUser

		//---------------------------------------------------------------------
		bool ModifyUser(User user);
		#endregion

		#region DeleteUser

		//---------------------------------------------------------------------
		bool DeleteUser(User user);
		#endregion

		#region IsEditAvailable

		//---------------------------------------------------------------------
		bool IsEditAvailable(User user);
		#endregion

	}
	#endregion
}
