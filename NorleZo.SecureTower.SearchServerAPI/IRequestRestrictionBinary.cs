/*
 * Restriction node with two operands: Operand1 from the unary form, plus Operand2.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionBinary : IRequestRestrictionUnary, IRequestRestriction
    {
        IRequestRestriction Operand2 { get; set; }
    }
}
