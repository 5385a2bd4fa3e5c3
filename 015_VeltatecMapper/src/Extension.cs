/*
 * Two XML and list helpers: Join appends each ushort of a collection to a non-generic list, and
 * Get reads a typed attribute from an XML node, falling back to a default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Veltatec.Mapper
{
    internal static class Extension
    {
        public static void Join(this IList data, ICollection<ushort> val)
        {
            if (val == null)
                return;

            foreach (ushort v in val)
                data.Add(v);
        }

        public static T Get<T>(this XmlNode node, string param, T dval = default(T))
        {
            if (node.Attributes == null)
                return dval;

            var attr = node.Attributes[param];
            if (attr == null)
                return dval;

            try
            {
                // Enums parse case-insensitively and other types convert with the invariant
                // culture; a missing attribute or a failed conversion returns dval.
                if (typeof (T).IsEnum)
                    return (T) Enum.Parse(typeof (T), attr.Value, true);

                return (T) Convert.ChangeType(attr.Value, typeof (T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return dval;
            }
        }
    }
}
