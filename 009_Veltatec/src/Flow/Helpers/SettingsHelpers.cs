using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;

namespace Veltatec.Flow.Helpers
{
    /// <summary>
    /// Класс расширения конфигурации приложения
    /// </summary>
    public static class SettingsHelpers
    {
        public static T Get<T>(this NameValueCollection settings, string name, T def) => GetValue(settings, name, def);

        /// <summary>
        /// Метод получения параметра из конфигурации по ключу name + suffix
        /// </summary>
        public static T Get<T>(this NameValueCollection settings, string name, string suffix, T def) => GetValue(settings, name + suffix, def);

        /// <summary>
        /// Метод получения параметра из конфигурации
        /// </summary>
        /// <typeparam name="T">Тип параметра</typeparam>
        /// <param name="settings">Объект конфигурации</param>
        /// <param name="name">Ключ параметра</param>
        /// <param name="def">Значение для параметра по умолчанию</param>
        /// <returns>Результат получения параметра из конфигурации</returns>
        public static T GetValue<T>(this NameValueCollection settings, string name, T def)
        {
            var value = settings[name];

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
            catch (FormatException)
            {
            }
            catch (ArgumentException)
            {
            }

            // Reached only after an unparsable value; a bad entry silently turns into the default
            // instead of failing startup.
            return def;
        }
    }
}
