/*
 * Enumerates three user view modes: list, card and group.
 */
namespace NorleZo.SecureTower.SearchClient
{
    public enum UsersViewMode
    {
        ListView,
        CardView,
        GroupView
    }
}
