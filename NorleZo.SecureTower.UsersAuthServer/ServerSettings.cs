/*
 * Exposes the authentication mode as a property whose getter and setter go straight to the given
 * database object, keeping no copy of their own.
 */
using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UsersAuthServer
{
    public class ServerSettings
    {
        private readonly DAL_Firebird _database;

        public ServerSettings(DAL_Firebird database)
        {
            _database = database;
        }

        public AuthenticationMode AuthenticationMode
        {
            get { return _database.GetAuthenticationMode(); }
            set { _database.SetAuthenticationMode(value); }
        }
    }
}
