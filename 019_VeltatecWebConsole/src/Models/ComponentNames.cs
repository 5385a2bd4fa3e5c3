using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase.Models;

namespace Veltatec.WebConsole.Models
{
    /// <summary>
    /// Names of the components ("Component_" resources); the console shows those in WebOptions.Components.
    /// </summary>
    public class ComponentNames
    {
        private const string Prefix = "Component_";

        public WebOptions WebOptions { get; set; }

        public ComponentNames(WebOptions webOptions)
        {
            WebOptions = webOptions;
        }

        public static string GetResourcesName(string nameId)
        {
            return nameId == null ? null : Resources.Resources.ResourceManager.GetString(Prefix + nameId, Resources.Resources.Culture);
        }

        /// <summary>
        /// All components that have a name, ordered by name.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GetResourcesList()
        {
            return ResourceReader.ByPrefix(Prefix).OrderBy(x => x.Value).ToList();
        }

        public string GetName(string nameId)
        {
            return GetResourcesName(nameId) ?? nameId;
        }

        /// <summary>
        /// The shown components (all named ones when <paramref name="all"/>), with the current one
        /// kept in the list when it is a component not among them.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetList(string current = "", bool all = false)
        {
            var list = all || WebOptions == null
                ? GetResourcesList().ToList()
                : WebOptions.Components.Select(x => new KeyValuePair<string, string>(x, GetName(x))).OrderBy(x => x.Value).ToList();
            if (GetResourcesName(current) != null && list.All(x => x.Key != current))
                list.Insert(0, new KeyValuePair<string, string>(current, GetName(current)));
            return list;
        }
    }
}
