using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
	#region IGroups

	public interface IGroups
	{
		#region AllGroups

		//---------------------------------------------------------------------
		/// <summary>
		/// Retrieves all groups.
		/// </summary>
		ObservableCollection<Group> AllGroups();
		#endregion

		#region Group

		//---------------------------------------------------------------------
		/// <summary>
		/// Retrieves a specific group
		/// </summary>
		/// <param name="ID">Identifier of the group</param>
		Group Group(int ID);
		#endregion

		#region AddGroup

		//---------------------------------------------------------------------
		/// <summary>
		/// Creates a new group.
		/// </summary>
		/// <param name="group">The new group, which is to be created</param>
		/// <returns>The group ID.</returns>
		int AddGroup(Group group);
		#endregion

		#region ModifyGroup

		//---------------------------------------------------------------------
		/// <summary>
		/// Modifies the existing group.
		/// </summary>
		/// <param name="group">Group which is to be modified.</param>
		/// <returns>True if operation succeeded, false if operation failed.</returns>
		bool ModifyGroup(Group group);
		#endregion

		#region DeleteGroup

		//---------------------------------------------------------------------
		/// <summary>
		/// Deletes an existing group.
		/// </summary>
		/// <param name="group">Group which is to be deleted.</param>
		/// <returns>True if operation succeeded, false if operation failed.</returns>
		bool DeleteGroup(Group group);
		#endregion

		#region IsEditAvailable

		//---------------------------------------------------------------------
		/// <summary>
		/// Checks if a group can be edited
		/// </summary>
		bool IsEditAvailable(Group group);
		#endregion

		#region GetUserMembership

		//---------------------------------------------------------------------
		ObservableCollection<Group> GetUserMembership(User user);
		#endregion

		#region SetUserMembership

		//---------------------------------------------------------------------
		/// <summary>
		/// Updates the set of groups, in which the user is member of.
		/// </summary>
		/// <param name="user">User, who's group membership is to be changed.</param>
		/// <param name="groups">Set of groups, in which the user is to be a member of.</param>
		/// <returns>True if operation succeeded, false if operation failed.</returns>
		bool SetUserMembership(User user, List<Group> groups);
		#endregion

	}
	#endregion
}
