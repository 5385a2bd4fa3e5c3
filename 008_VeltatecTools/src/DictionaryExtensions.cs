using System.Collections.Generic;

namespace Veltatec.Tools
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value under the key, or defaultValue when the key is absent.
        /// </summary>
        public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default)
        {
            return dictionary != null && key != null && dictionary.TryGetValue(key, out var value) ? value : defaultValue;
        }
    }
}
