/*
 * Query interpretation modes; their numeric values 0 to 2 are passed to native ExecuteSearch as a
 * 4-byte integer.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public enum SearchQueryMode
    {
        Bool,
        AnyWords,
        AllWords
    }
}
