/*
 * Content forms of a document. By declaration order, Original is 0, Extracted 1 and Converted 2,
 * matching the int content-type arguments in External.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public enum WithContentTypes
    {
        Original,
        Extracted,
        Converted
    }
}
