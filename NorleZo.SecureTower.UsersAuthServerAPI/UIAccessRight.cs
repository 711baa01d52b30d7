using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    /// <summary>
    /// Wraps an access right for the rights list, adding the check-box state and a translated
    /// display name.
    /// </summary>
    public class UIAccessRight
    {
        public UIAccessRight(AccessRight accessRight)
        {
            Right = accessRight;
        }

        public AccessRight Right { get;private set; }
        public bool IsRightChecked { get; set; }
        /// <summary>
        /// Maps each known right ID to a translation key; an ID not matched here is translated from
        /// an empty key.
        /// </summary>
        public string Name
        {
            get
            {
                string value = "";

                if (ID == UsersAuthServerOptions.AccessRight_AllowConfigureInterceptionServer)
                    value = "AccessRight.AllowConfiguringInterception";
                if (ID == UsersAuthServerOptions.AccessRight_AllowConfigureEventReportsServer)
                    value = "AccessRight.AllowConfiguringEvents";
                if (ID == UsersAuthServerOptions.AccessRight_AllowConfigureSearchServer)
                    value = "AccessRight.AllowConfiguringSearch";
                if (ID == UsersAuthServerOptions.AccessRight_AllowConfigureAuthenticationServer)
                    value = "AccessRight.AllowConfiguringAuth";
                if (ID == UsersAuthServerOptions.AccessRight_AllowConnectionToClientConsole)
                    value = "AccessRight.AllowConnectClient";
                if (ID == UsersAuthServerOptions.AccessRight_AllowConfigurationUserCardOnClientConsole)
                    value = "AccessRight.AllowConfigureClientInformation";
                if (ID == UsersAuthServerOptions.AccessRight_AllowConfigurationAlertsOnClientConsole)
                    value = "AccessRight.AllowConfigureNotification";

                return TranslationManager.Instance.Translate(value).ToString();
            }
        }
        /// <summary>
        /// Comes from the wrapped right, so ticking by ID matches the server's right IDs.
        /// </summary>
        public int ID { get { return Right.ID; } }
    }
}
