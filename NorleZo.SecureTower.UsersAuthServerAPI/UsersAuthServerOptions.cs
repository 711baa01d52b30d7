/*
 * Fixed IDs for access rights, the built-in groups and the administrator user, plus the service
 * name. They are static fields rather than const or readonly, so any code can reassign them at run
 * time.
 */
namespace NorleZo.SecureTower.UsersAuthServerAPI
{
	public static class UsersAuthServerOptions
	{
		#region Access rights

		public static int AccessRight_AllowConfigureInterceptionServer = 1;

		public static int AccessRight_AllowConfigureEventReportsServer = 2;

		public static int AccessRight_AllowConfigureSearchServer = 3;

		public static int AccessRight_AllowConfigureAuthenticationServer = 4;

		public static int AccessRight_AllowConnectionToClientConsole = 5;

		public static int AccessRight_AllowConfigurationUserCardOnClientConsole = 6;

		public static int AccessRight_AllowConfigurationAlertsOnClientConsole = 7;
		#endregion

		#region Groups

		public static int Group_Administrators = 1;

		public static int Group_Users = 2;
		#endregion

		#region Users

		public static int User_Administrator = 1;

		#endregion

		#region Service Name

		public static string UsersAuthServerServiceName = "FgStUsersAuthServerService";
		#endregion
	}
}
