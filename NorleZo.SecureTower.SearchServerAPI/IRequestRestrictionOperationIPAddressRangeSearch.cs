/*
 * Range form of the IP-address restriction; IPAddress2 adds the second bound.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionOperationIPAddressRangeSearch : IRequestRestrictionOperationIPAddressSearch, IRequestRestrictionOperation, IRequestRestriction
    {
        string IPAddress2 { get; set; }
    }
}
