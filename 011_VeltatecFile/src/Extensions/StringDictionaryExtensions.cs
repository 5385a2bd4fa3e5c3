/*
 * Fills a string dictionary from a count-prefixed list of key/value string pairs. How it does so
 * depends on the format version: below 3 nothing is read, version 3 skips empty or repeated keys,
 * and later versions add every pair.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Veltatec.File.Extensions
{
    internal static class StringDictionaryExtensions
    {
        public static void Load(this Dictionary<string,string> dictionary, BinaryReader reader, int ver)
        {
            if (ver < 3)
                return;
            uint count = reader.ReadUInt32();
            // A zero count empties the dictionary. A nonzero count adds to the existing entries
            // without clearing them first.
            if (count == 0)
                dictionary.Clear();
            else if (ver == 3)
            {
                for (int i = 0; i < count; ++i)
                {
                    string key = reader.ReadCString();
                    string value = reader.ReadCString();
                    if (!String.IsNullOrEmpty(key) && !dictionary.ContainsKey(key))
                        dictionary.Add(key, value);
                }
            }
            else
            {
                for (int i = 0; i < count; ++i)
                {
                    string key = reader.ReadCString();
                    string value = reader.ReadCString();
                    // Add throws on a key that is already present, and the reader is then left
                    // partway through the list.
                    dictionary.Add(key, value);
                }
            }
        }

    }
}
