/*
 * Integer field range restriction; either bound is nullable and may be left unset.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionOperationIntRangeSearch : IRequestRestrictionOperation, IRequestRestriction
    {
        int? StartValue { get; set; }
        int? EndValue { get; set; }
    }
}
