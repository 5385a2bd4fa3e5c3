using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Veltatec.WebConsole
{
    /// <summary>
    /// Imported by the editor templates (using static); the name lists read the resources through it.
    /// </summary>
    public static class ResourceReader
    {
        /// <summary>
        /// The resources whose key starts with the prefix, as (key without the prefix, text).
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> ByPrefix(string prefix)
        {
            return Resources.Resources.ResourceManager.GetResourceSet(Resources.Resources.Culture ?? CultureInfo.CurrentUICulture, true, true)
                .Cast<System.Collections.DictionaryEntry>()
                .Where(x => ((string)x.Key).StartsWith(prefix))
                .Select(x => new KeyValuePair<string, string>(((string)x.Key).Substring(prefix.Length), (string)x.Value))
                .ToList();
        }
    }
}

namespace WebConsole.UI
{
    /// <summary>
    /// Imported by the editor templates (using static); they call none of its members.
    /// </summary>
    public static class Utils
    {
    }
}
