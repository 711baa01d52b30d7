/*
 * Which user side a search request concerns: both, local or remote.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public enum SearchRequestType
    {
        BothUsers,
        LocalUser,
        RemoteUser
    }
}
