/*
 * Reads length-prefixed strings from a binary stream. ReadCString asks AfxReadStringLength for a
 * character count and a width, reads that many bytes, and decodes them as single-byte text or
 * UTF-16.
 */
using System.IO;
using System.Text;

namespace Veltatec.File.Extensions
{
    internal static class BinaryReaderExtensions
    {
        public static string ReadCString(this BinaryReader reader, Encoding ansi = null)
        {
            int charSize;
            var length = AfxReadStringLength(reader, out charSize);
            byte[] buffer = reader.ReadBytes((int)(length * (ulong)charSize));
            // Single-byte text uses the encoding passed in, or Encoding.Default when none is
            // given.
            return charSize == 1
                ? (ansi ?? Encoding.Default).GetString(buffer)
                : Encoding.Unicode.GetString(buffer);
        }

        /// <summary>
        /// The prefix grows in steps. A byte below 0xFF is the count itself. Otherwise a UInt16
        /// follows: 0xFFFE switches to two-byte characters and starts again with a byte, 0xFFFF
        /// moves on to a UInt32, and 0xFFFFFFFF moves on to a UInt64. For example, bytes FF FE FF
        /// 05 give a width of 2 and a length of 5, so ReadCString reads 10 bytes.
        /// </summary>
        private static ulong AfxReadStringLength(BinaryReader reader, out int charSize)
        {
            charSize = 1;
            var v = reader.ReadByte();
            if (v < 0xFF)
                return v;
            var w = reader.ReadUInt16();
            if (w == 0xFFFE)
            {
                charSize = 2;
                v = reader.ReadByte();
                if (v < 0xFF)
                    return v;
                else
                    w = reader.ReadUInt16();
            }
            if (w < 0xFFFF)
                return w;
            var d = reader.ReadUInt32();
            if (d < 0xFFFFFFFF)
                return d;
            return reader.ReadUInt64();
        }

    }
}
