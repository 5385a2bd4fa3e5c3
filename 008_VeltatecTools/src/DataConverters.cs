using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Veltatec.Tools
{
    /// <summary>
    /// Values to and from 16-bit registers. Unreversed, the registers hold the value's words low
    /// word first; reverseWords puts the high word first, reverseBytes swaps the bytes of each word.
    /// </summary>
    public static class DataConverters
    {
        private static ushort[] Order(bool reverseBytes, bool reverseWords, ushort[] words)
        {
            if (reverseWords)
                Array.Reverse(words);
            if (reverseBytes)
                for (var i = 0; i < words.Length; i++)
                    words[i] = (ushort)((words[i] << 8) | (words[i] >> 8));
            return words;
        }

        /// <summary>
        /// Returns null when the value does not convert to the type.
        /// </summary>
        public static List<ushort> ConvertToUshorts(bool reverseBytes, bool reverseWords, NumericDataType type, object value)
        {
            byte[] bytes;
            try
            {
                switch (type)
                {
                    case NumericDataType.I16: bytes = BitConverter.GetBytes(Convert.ToInt16(value)); break;
                    case NumericDataType.Ui16: bytes = BitConverter.GetBytes(Convert.ToUInt16(value)); break;
                    case NumericDataType.I32: bytes = BitConverter.GetBytes(Convert.ToInt32(value)); break;
                    case NumericDataType.Ui32: bytes = BitConverter.GetBytes(Convert.ToUInt32(value)); break;
                    case NumericDataType.I64: bytes = BitConverter.GetBytes(Convert.ToInt64(value)); break;
                    case NumericDataType.Ui64: bytes = BitConverter.GetBytes(Convert.ToUInt64(value)); break;
                    case NumericDataType.Float: bytes = BitConverter.GetBytes(Convert.ToSingle(value)); break;
                    case NumericDataType.Double: bytes = BitConverter.GetBytes(Convert.ToDouble(value)); break;
                    default: return null;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return null;
            }
            var words = Enumerable.Range(0, bytes.Length / 2).Select(i => BitConverter.ToUInt16(bytes, i * 2)).ToArray();
            return Order(reverseBytes, reverseWords, words).ToList();
        }

        /// <summary>
        /// Reads a T (short, ushort, int, uint, long, ulong, float, double) from the registers at
        /// offset; too few registers give default.
        /// </summary>
        public static T ConvertFromUshorts<T>(bool reverseBytes, bool reverseWords, in ushort[] data, int offset, T def) where T : struct
        {
            var count = Marshal.SizeOf<T>() / 2;
            if (data == null || data.Length < offset + count)
                return def;
            var bytes = Order(reverseBytes, reverseWords, data.Skip(offset).Take(count).ToArray()).SelectMany(BitConverter.GetBytes).ToArray();
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }

        public static T ConvertFromUshorts<T>(this ushort[] data, bool reverseBytes, bool reverseWords, int offset = 0) where T : struct
            => ConvertFromUshorts(reverseBytes, reverseWords, data, offset, default(T));

        /// <summary>
        /// Seconds from 1970 to a date, with no time zone conversion.
        /// </summary>
        public static DateTime UnixTimeToDateTime(long unixTime) => new DateTime(1970, 1, 1).AddSeconds(unixTime);

        /// <summary>
        /// Whole seconds.
        /// </summary>
        public static int ToInteger(this TimeSpan value) => (int)value.TotalSeconds;

        /// <summary>
        /// The enum member of that name or number; default (0) when there is none.
        /// </summary>
        public static T ToEnum<T>(this string value) where T : struct => Enum.TryParse(value, out T result) ? result : default(T);
    }
}
