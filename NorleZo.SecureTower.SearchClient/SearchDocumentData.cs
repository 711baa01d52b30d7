/*
 * Pairs a string identifier with a byte array of document data.
 */
namespace NorleZo.SecureTower.SearchClient
{
    public class SearchDocumentData
    {
        public string ID { get; set; }
        public byte[] Data { get; set; }
    }
}
