/*
 * Holds a recent document's title, ID and optional image and converts it to and from a Base64
 * string. ToString writes the fields in a fixed binary order and FromBase64 reads them back in
 * exactly that order, so both must change together.
 */
using System;
using System.IO;

namespace NorleZo.SecureTower.SearchClient
{    
    /// <summary>
    /// View document item, for View recent documents window.
    /// </summary>
    [Serializable]
    public class RecentDocument
    {
        #region Image

        public byte[] Image { get; set; }

        #endregion

        #region Title

        public string Title { get; set; }

        #endregion

        #region DocumentID

        public string DocumentID { get; set; }

        #endregion

        #region Serialization / Deserialization

        public override string ToString()
        {
            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream);
                // Each string is written as a presence byte and, if present, a length-prefixed
                // string; for example Title "ab" with null ID and null Image gives bytes 01 02 61
                // 62 00 00, eight Base64 characters.
                WriteString(writer, Title);
                WriteString(writer, DocumentID);
                // The image is a presence byte, then an Int32 length and the raw bytes, so an
                // empty array round-trips as empty while null stays null.
                writer.Write(Image != null);
                if (Image != null)
                {
                    writer.Write(Image.Length);
                    writer.Write(Image);
                }
                writer.Flush();
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static RecentDocument FromBase64(string stringBase64)
        {
            using (var stream = new MemoryStream())
            {
                var bytes = Convert.FromBase64String(stringBase64);
                stream.Write(bytes, 0, bytes.Length);
                stream.Seek(0, SeekOrigin.Begin);
                var reader = new BinaryReader(stream);
                var document = new RecentDocument();
                document.Title = ReadString(reader);
                document.DocumentID = ReadString(reader);
                if (reader.ReadBoolean())
                {
                    var length = reader.ReadInt32();
                    document.Image = reader.ReadBytes(length);
                }
                return document;
            }
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            writer.Write(value != null);
            if (value != null)
                writer.Write(value);
        }

        private static string ReadString(BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadString() : null;
        }

        #endregion

    }
}
