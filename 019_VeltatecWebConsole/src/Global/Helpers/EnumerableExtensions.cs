/*
 * Returns the element at an index, or the caller's default when the source is null or the index is
 * outside 0..Count-1.
 */
using System.Collections.Generic;
using System.Linq;

namespace Veltatec.WebConsole
{
    public static class EnumerableExtensions
    {
        public static T ElementAtOrDefault<T>(this IEnumerable<T> source, int index, T defaultValue)
        {
            return source != null && index >= 0 && index < source.Count() ? source.ElementAt(index) : defaultValue;
        }
    }
}
