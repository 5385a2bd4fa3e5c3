using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Veltatec.DataBase.Models;

namespace Veltatec.WebConsole.Models
{
    /// <summary>
    /// Names of the gas properties ("Property_" resources); the console shows those in WebOptions.Properties.
    /// </summary>
    public class PropertyNames
    {
        private const string Prefix = "Property_";

        public WebOptions WebOptions { get; set; }

        public PropertyNames(WebOptions webOptions)
        {
            WebOptions = webOptions;
        }

        public static string GetName(string nameId)
        {
            return Resources.Resources.ResourceManager.GetString(Prefix + nameId, Resources.Resources.Culture) ?? nameId;
        }

        public static IEnumerable<KeyValuePair<string, string>> GetResourcesList()
        {
            return Resources.Resources.ResourceManager.GetResourceSet(Resources.Resources.Culture ?? CultureInfo.CurrentUICulture, true, true)
                .Cast<System.Collections.DictionaryEntry>()
                .Where(x => ((string)x.Key).StartsWith(Prefix))
                .Select(x => new KeyValuePair<string, string>(((string)x.Key).Substring(Prefix.Length), (string)x.Value))
                .ToList();
        }

        /// <summary>
        /// The shown properties in their stored order, with the current one kept in the list when it is a property.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetList(string current = "")
        {
            var list = (WebOptions?.Properties ?? new List<string>()).Select(x => new KeyValuePair<string, string>(x, GetName(x))).ToList();
            if (GetName(current) != current && list.All(x => x.Key != current))
                list.Insert(0, new KeyValuePair<string, string>(current, GetName(current)));
            return list;
        }
    }
}
