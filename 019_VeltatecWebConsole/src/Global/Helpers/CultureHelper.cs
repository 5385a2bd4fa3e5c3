/*
 * Sets the thread's culture and UI culture and the resource culture from a name, falling back to
 * the first implemented culture.
 */
using System.Globalization;
using System.Threading;

namespace Veltatec.WebConsole.Global.Helpers
{
    public static class CultureHelper
    {
        /// <summary>
        /// The cultures the resources are written for; the first is the default.
        /// </summary>
        public static readonly string[] CulturesImplemented = { "ru-RU" };

        public static void SetCulture(string cultureName)
        {
            // A blank name falls back to ru-RU; an unknown name makes GetCultureInfo throw.
            var culture = CultureInfo.GetCultureInfo(string.IsNullOrWhiteSpace(cultureName) ? CulturesImplemented[0] : cultureName);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            // Resources.Culture is static, so this setting affects lookups in every request.
            Resources.Resources.Culture = culture;
        }

        public static CultureInfo GetCurrentCultureInfo()
        {
            return Thread.CurrentThread.CurrentCulture;
        }
    }
}
