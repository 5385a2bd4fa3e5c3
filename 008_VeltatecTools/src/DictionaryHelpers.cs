using System.Collections.Generic;

namespace Veltatec.Tools
{
    public static class DictionaryHelpers
    {
        /// <summary>
        /// The value of key converted to T; def when it is absent, blank or unparsable.
        /// </summary>
        public static T Get<T>(this IDictionary<string, string> parameters, string key, T def)
            => SettingsHelpers.Convert(parameters.TryGetValue(key, out var value) ? value : null, def);

        public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue def = default)
            => dictionary.TryGetValue(key, out var value) ? value : def;
    }
}
