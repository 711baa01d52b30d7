/*
 * Restriction that applies to one field, named by FieldName.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionOperation : IRequestRestriction
    {
        string FieldName { get; set; }
    }
}
