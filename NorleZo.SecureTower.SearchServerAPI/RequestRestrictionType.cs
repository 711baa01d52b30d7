/*
 * Kinds of restriction-tree node: three logical combinators (And, Or, Not), followed by field and
 * text search operations.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public enum RequestRestrictionType
    {
        And,
        Or,
        Not,
        TextSearch,
        IntSearch,
        IntRangeSearch,
        TimeRangeSearch,
        DateTimeRangeSearch,
        IPAddressSearch,
        IPAddressRangeSearch,
        DocumentTextSearch
    };
}
