using System;

namespace NorleZo.SecureTower.SearchServerAPI.Statistics
{
    /// <summary>
    /// Names a found document across processes: the ID of its index and the bytes that
    /// SearchDocument.GetSerializedData gave for it.
    /// </summary>
    [Serializable]
    public class DocumentID
    {
        public string Index { get; set; }

        public byte[] SerializedData { get; set; }
    }
}
