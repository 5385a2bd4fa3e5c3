using System.Collections.Generic;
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
            return ResourceReader.ByPrefix(Prefix);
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
