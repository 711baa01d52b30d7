/*
 * Keeps a field's name and index, which are fixed at construction, and a value plus an already-set
 * flag that callers change afterwards.
 */
namespace NorleZo.SecureTower.SearchServerAPI
{
    public class FieldData
    {
        public FieldData(string fieldName, int fieldIndex)
        {
            FieldName = fieldName;
            FieldIndex = fieldIndex;
        }

        public string FieldName { get; private set; }
        public int FieldIndex { get; private set; }
        public string FieldValue { get; set; }
        public bool IsFieldValueAlreadySet { get; set; }
    }
}
