/*
 * Adds or overwrites one appSettings key in an opened configuration and saves it immediately. Any
 * exception becomes an error message rather than propagating.
 */
using System;
using System.Configuration;

namespace Veltatec.Shell.Tools
{
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Writes an appSettings key into the configuration file; error is empty on success.
        /// </summary>
        public static void SetConfigValue(Configuration configuration, string key, string value, out string error)
        {
            error = "";
            try
            {
                var settings = configuration.AppSettings.Settings;
                // An absent key is added; an existing one only has its value replaced.
                if (settings[key] == null)
                    settings.Add(key, value);
                else
                    settings[key].Value = value;
                // Modified mode saves only what has changed.
                configuration.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
        }
    }
}
