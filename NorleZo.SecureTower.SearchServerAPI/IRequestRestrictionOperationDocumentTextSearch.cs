/*
 * Text restriction that carries only Text, with no FieldName, unlike field operations.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public interface IRequestRestrictionOperationDocumentTextSearch : IRequestRestriction
    {
        string Text { get; set; }
    }
}
