/*
 * Keeps a one-to-one mapping between two key types in a pair of dictionaries, one per direction,
 * so either side can be looked up. It also copies an array of structures into one unmanaged memory
 * block. Add and both Remove overloads update the two dictionaries together. The Forward and
 * Reverse indexers read them and return the type's default on a miss instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Veltatec.Evaluation
{
    public class Map<T1, T2> : IEnumerable<KeyValuePair<T1, T2>>
    {
        private readonly Dictionary<T1, T2> _forward = new Dictionary<T1, T2>();
        private readonly Dictionary<T2, T1> _reverse = new Dictionary<T2, T1>();

        public Map()
        {
            Forward = new Indexer<T1, T2>(_forward);
            Reverse = new Indexer<T2, T1>(_reverse);
        }

        public Indexer<T1, T2> Forward { get; private set; }
        public Indexer<T2, T1> Reverse { get; private set; }

        /// <summary>
        /// Dictionary.Add throws ArgumentException for a duplicate key, so repeating either side of
        /// an existing pair raises an exception.
        /// </summary>
        public void Add(T1 t1, T2 t2)
        {
            _forward.Add(t1, t2);
            _reverse.Add(t2, t1);
        }

        public void Remove(T1 t1)
        {
            // An unknown key is ignored, since its lookup would yield default(T2) and removing
            // that default could drop an unrelated reverse entry.
            if (!Forward.Contains(t1))
                return;
            T2 t2 = Forward[t1];
            _forward.Remove(t1);
            _reverse.Remove(t2);
        }

        /// <summary>
        /// Mirror of the other Remove: finds the left key through the reverse map, then drops both
        /// entries.
        /// </summary>
        public void Remove(T2 t2)
        {
            if (!Reverse.Contains(t2))
                return;
            T1 t1 = Reverse[t2];
            _reverse.Remove(t2);
            _forward.Remove(t1);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<KeyValuePair<T1, T2>> GetEnumerator()
        {
            return _forward.GetEnumerator();
        }

        public class Indexer<T3, T4>
        {
            private readonly Dictionary<T3, T4> _dictionary;

            public Indexer(Dictionary<T3, T4> dictionary)
            {
                _dictionary = dictionary;
            }

            /// <summary>
            /// A missing key yields default(T4), such as null for reference types or 0 for numbers,
            /// so a miss looks like a stored default; use Contains when that matters.
            /// </summary>
            public T4 this[T3 index]
            {
                get
                {
                    T4 t;

                    return _dictionary.TryGetValue(index, out t) ? t : default(T4);
                }
                set
                {
                    _dictionary[index] = value;
                }
            }

            public bool Contains(T3 key)
            {
                return _dictionary.ContainsKey(key);
            }
        }
    }

    public static class MarshalHelpers
    {
        /// <summary>
        /// Returns IntPtr.Zero for an empty array, even when minLength is positive. The block comes
        /// from AllocCoTaskMem, and the caller must free it with Marshal.FreeCoTaskMem.
        /// </summary>
        public static IntPtr GetArrayPointer<T>(this T[] items, int minLength = 0)
        {
            if (items.Length < 1)
                return IntPtr.Zero;

            int len = 0, i = 0;
            foreach (var item in items)
            {
                len += Marshal.SizeOf(item);
                i++;
            }
            // Pads up to minLength elements using the first element's size, and the padding stays
            // zero because data is a freshly zeroed array. Example: three 8-byte items with
            // minLength 5 give 24 + 2*8 = 40 bytes, and the last 16 bytes are zero.
            if (i < minLength)
                len += Marshal.SizeOf(items[0]) * (minLength - i);

            var p = Marshal.AllocCoTaskMem(len);
            int ofs = 0;
            byte[] data = new byte[len];

            foreach (var item in items)
            {
                int l = Marshal.SizeOf(item);
                var val = Marshal.AllocCoTaskMem(l);
                Marshal.StructureToPtr(item, val, false);
                Marshal.Copy(val, data, ofs, l);
                ofs += l;
                Marshal.FreeCoTaskMem(val);
            }
            Marshal.Copy(data, 0, p, len);

            return p;
        }
    }
}
