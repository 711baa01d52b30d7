/*
 * Restriction node that wraps one child restriction and is the base of the binary form.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionUnary : IRequestRestriction
    {
        IRequestRestriction Operand1 { get; set; }
    }
}
