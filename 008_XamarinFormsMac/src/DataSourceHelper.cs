using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Mac
{
    public static class DataSourceHelper
    {
        /// <summary>
        /// Retrieves the index of the first element in <paramref name="source"/> that is equal to <paramref name="item"/>
        /// </summary>
        /// <returns>The zero-based index of the found item, or -1 if not found.</returns>
        /// <param name="source"><see cref="IEnumerable{T}"/>the source to look at.</param>
        /// <param name="item">Item to look for in <paramref name="source"/></param>
        /// <typeparam name="TItem">The type of item in the source.</typeparam>
        public static int IndexOf<TItem>(this IEnumerable<TItem> source, TItem item)
        {
            // Default equality uses Equals overrides or IEquatable when the item type has them.
            return source.IndexOf(item, EqualityComparer<TItem>.Default);
        }

        /// <summary>
        /// Retrieves the index of the first element in <paramref name="source"/> that resolves to be equal to <paramref name="item"/> using the <paramref name="comparer"/>
        /// </summary>
        /// <returns>The zero-based index of the found item, or -1 if not found.</returns>
        /// <param name="source"><see cref="IEnumerable{T}"/>the source to look at.</param>
        /// <param name="item">Item to look for in <paramref name="source"/>.</param>
        /// <param name="comparer">An <see cref="IEqualityComparer{T}"/> used to check for equality.</param>
        /// <typeparam name="TItem">The type of item in the source.</typeparam>
        public static int IndexOf<TItem>(this IEnumerable<TItem> source, TItem item, IEqualityComparer<TItem> comparer)
        {
            // A null source is rejected here; a null comparer only fails once a non-list sequence
            // is enumerated.
            if (source == null)
            {
                throw new ArgumentException("source");
            }

            // A list short-circuits to IList.IndexOf, which uses the list's own equality, when
            // comparer is null or the default comparer.
            if (source is IList<TItem> list && (comparer == null || comparer == EqualityComparer<TItem>.Default))
            {
                return list.IndexOf(item);
            }

            // Other sequences are walked once in order; the first match wins and an empty source
            // gives -1.
            var index = 0;
            foreach (var loopItem in source)
            {
                if (comparer.Equals(loopItem, item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}
