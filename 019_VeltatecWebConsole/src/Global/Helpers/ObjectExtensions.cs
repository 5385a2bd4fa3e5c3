using System.Collections.Generic;
using System.ComponentModel;

namespace Veltatec.WebConsole
{
    /// <summary>
    /// The value an intervention row keeps in its object column for a text setting: {"S": value}.
    /// </summary>
    public class DataContainer<T>
    {
        public T S { get; set; }

        public DataContainer(T value)
        {
            S = value;
        }
    }

    public static class ObjectExtensions
    {
        /// <summary>
        /// Stores the settable properties of simple type (numbers, text, enums, ids) of a form model as
        /// parameters, in the text form that Tools' DictionaryHelpers.Get reads back.
        /// </summary>
        public static void FillFromObject(this IDictionary<string, string> parameters, object source)
        {
            foreach (var property in source.GetType().GetProperties())
            {
                var type = property.PropertyType;
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0
                    || !(type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(System.Guid)))
                    continue;
                var value = property.GetValue(source);
                if (value != null)
                    parameters[property.Name] = TypeDescriptor.GetConverter(type).ConvertToString(value);
            }
        }
    }
}
