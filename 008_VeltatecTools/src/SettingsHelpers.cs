using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Veltatec.Tools
{
    /// <summary>
    /// Класс расширения конфигурации приложения
    /// </summary>
    public static class SettingsHelpers
    {
        public static T Get<T>(this NameValueCollection settings, string name, T def) => Get(settings, name, "", def);

        /// <summary>
        /// Метод получения параметра из конфигурации по ключу name + suffix
        /// </summary>
        public static T Get<T>(this NameValueCollection settings, string name, string suffix, T def) => Convert(settings[name + suffix], def);

        internal static T Convert<T>(string value, T def)
        {
            // An empty or whitespace-only value counts as unset and gives the default.
            if (string.IsNullOrWhiteSpace(value))
            {
                return def;
            }

            try
            {
                // Conversion goes through the type's TypeConverter, so enums such as Parity can be
                // given by member name, e.g. "Even".
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));

                return (T) converter.ConvertFromString(value);
            }
            catch (Exception)
            {
                // Number converters throw a plain Exception on bad text.
            }

            // Reached only after an unparsable value; a bad entry silently turns into the default
            // instead of failing startup.
            return def;
        }
    }
}
