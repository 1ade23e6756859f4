/*
 * Appends each item of a sequence to a list in enumeration order; a null sequence throws when
 * enumerated.
 */
using System.Collections.Generic;

namespace Caltafen.uReset.Mobile.Reset
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this List<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
