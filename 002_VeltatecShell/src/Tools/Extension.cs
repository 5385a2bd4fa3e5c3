using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Text;

namespace Veltatec.Shell.Tools
{
    /// <summary>
    /// Generic helpers extension methods.
    /// </summary>
    public static class Extension
    {
        /// <summary>
        /// Gets application key.
        /// </summary>
        /// <remarks>
        /// Throws ConfigurationErrorsException when the key is missing or empty.
        /// </remarks>
        /// <typeparam name="T">Application key type.</typeparam>
        /// <param name="collection">Used NameValueCollection instance.</param>
        /// <param name="key">Current key.</param>
        /// <returns>Existed key value.</returns>
        public static T Get<T>(this NameValueCollection collection, string key)
        {
            // A missing key yields null; whitespace-only values are treated as missing too.
            string valueBuffer = collection[key];
            if (String.IsNullOrWhiteSpace(valueBuffer))
            {
                throw new ConfigurationErrorsException(key);
            }
            // Invariant culture, so "1.5" parses the same on every locale. Text the converter
            // rejects throws an exception that the defaulting overload does not catch.
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(valueBuffer);
        }
        /// <summary>
        /// Gets application key without exceptions.
        /// </summary>
        /// <remarks>
        /// Exceptions included:
        /// NotSupportedException - This NameValueCollection instance is read-only.
        /// ConfigurationErrorsException - Configuration file could not be loaded.
        /// </remarks>
        /// <typeparam name="T">Application key type.</typeparam>
        /// <param name="collection">Used NameValueCollection instance.</param>
        /// <param name="key">Current key.</param>
        /// <param name="defaultValue">Default value for key.</param>
        /// <returns>Existed key or default value.</returns>
        public static T Get<T>(this NameValueCollection collection, string key, T defaultValue)
        {
            try
            {
                // Only missing or blank keys, a null key argument, or config load failures fall
                // back to the default.
                return Get<T>(collection, key);
            }
            catch (ArgumentNullException)
            {
                return defaultValue;
            }
            catch (NotSupportedException)
            {
                return defaultValue;
            }
            catch (ConfigurationErrorsException)
            {
                return defaultValue;
            }
        }
    }
}
