/*
 * Read-only view of the server's access rights: Count and GetAccessRight read them by position,
 * while GetAccessRightByID looks one up by its ID.
 */
namespace NorleZo.SecureTower.UsersAuthServerAPI
{
	public interface IAccessRights
	{
		#region Count

		//---------------------------------------------------------------------
		int Count
		{
			get;
		}
		#endregion

		#region GetAccessRight

		//---------------------------------------------------------------------
		AccessRight GetAccessRight(int index);
		#endregion

		#region GetAccessRightByID

		//---------------------------------------------------------------------
		AccessRight GetAccessRightByID(int id);
		#endregion

	}
}
