/*
 * Translates component trend ids through resource keys that share the ComponentTrend_ prefix.
 * GetList reads the whole resource set for the current UI culture, falling back to parent
 * cultures, and strips the prefix to build id-to-text pairs. GetName adds the prefix back to look
 * up a single id.
 */
using System.Collections.Generic;
using System.Globalization;
using Veltatec.WebConsole.Resources;

namespace Veltatec.WebConsole.Models
{
    public static class ComponentTrendNames
    {
        private const string Prefix = "ComponentTrend_";

        /// <summary>
        /// Список всех доступных трендов с переводами.
        /// </summary>
        /// <returns> Словарь трендов. Ключ – id тренда, значение – перевод тренда. </returns>
        public static Dictionary<string, string> GetList()
        {
            var rs = Resources.Resources.ResourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
            var enumerator = rs.GetEnumerator();

            var result = new Dictionary<string, string>();

            while (enumerator.MoveNext())
            {
                var key = (string)enumerator.Key;
                // Keys without the prefix are skipped, so a key ComponentTrend_Avg yields the id
                // Avg.
                if (key.StartsWith(Prefix))
                {
                    result[key.Substring(Prefix.Length)] = (string)enumerator.Value;
                }
            }

            return result;
        }

        public static string GetName(string nameId)
        {
            // Unlike GetList, this uses Resources.Culture rather than CurrentUICulture, and it
            // returns the id itself when no entry matches.
            return Resources.Resources.ResourceManager.GetString(Prefix + nameId, Resources.Resources.Culture) ?? nameId;
        }
    }
}
