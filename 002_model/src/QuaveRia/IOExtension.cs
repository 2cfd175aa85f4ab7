/*
 * Extension methods on BinaryReader and BinaryWriter for length-prefixed, one-byte-per-character
 * strings, plus an end-of-stream test.
 */
using System.IO;
using System.Text;

namespace QuaveRia
{
    public static class IOExtension
    {
        // A Blitz string is its length as int32 followed by that many single-byte characters
        public static string ReadBlitzString(this BinaryReader reader)
        {
            var bytes = reader.ReadBytes(reader.ReadInt32());
            var text = new StringBuilder(bytes.Length);
            foreach (var b in bytes)
            {
                // Each byte becomes the char with the same code, so 0xE9 reads as 'é', never as
                // UTF-8.
                text.Append((char)b);
            }
            return text.ToString();
        }

        public static void WriteBlitzString(this BinaryWriter writer, string text)
        {
            // null is written as an empty string of length 0.
            text = text ?? "";
            writer.Write(text.Length);
            foreach (var c in text)
            {
                // The cast keeps only the low byte, so characters above 255 do not read back the
                // same.
                writer.Write((byte)c);
            }
        }

        public static bool EndOfFile(this BinaryReader reader)
        {
            return reader.BaseStream.Position >= reader.BaseStream.Length;
        }
    }
}
