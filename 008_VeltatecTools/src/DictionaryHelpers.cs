using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Veltatec.Tools
{
    public static class DictionaryHelpers
    {
        /// <summary>
        /// The value of key converted to T; def when it is absent, blank or unparsable.
        /// </summary>
        public static T Get<T>(this IDictionary<string, string> parameters, string key, T def)
        {
            if (!parameters.TryGetValue(key, out var value) || string.IsNullOrWhiteSpace(value))
                return def;
            // Through the type's TypeConverter (enums by member name); number converters throw a plain Exception on bad text.
            try { return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(value); }
            catch (Exception) { return def; }
        }

        public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue def = default)
            => dictionary.TryGetValue(key, out var value) ? value : def;
    }
}
