/*
 * Type-based lookups over sequences. OfType filters with Type.IsInstanceOfType, so subclass
 * instances match too, and Find returns the first remaining item or null. The behavior bases use
 * Find with their own concrete type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServicePlatform.Internals
{
    internal static class UtilityExtensions
    {
        public static TItem Find<TItem>(this IEnumerable<TItem> collection, Type type)
            where TItem : class
        {
            return collection.OfType(type).FirstOrDefault();
        }

        public static IEnumerable<T> OfType<T>(this IEnumerable<T> source, Type type)
            where T : class
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return source.Where(x => x == null || type.IsInstanceOfType(x));
        }
    }
}
