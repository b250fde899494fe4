using System;
using System.Collections.Generic;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// A page of items together with the link to the next page and the total count.
    /// </summary>
    /// <typeparam name="T">Type of the items in the page.</typeparam>
    public class PageResult<T>
    {
        /// <summary>
        /// Properties have private setters, so deserialization must go through this constructor,
        /// whose parameter names must match the property names.
        /// </summary>
        public PageResult(IEnumerable<T> items, Uri nextPageLink, long? count)
        {
            // Items is stored as given; a lazy sequence is enumerated again each time it is read.
            Items = items;
            NextPageLink = nextPageLink;
            // Count is null when the service did not return a total.
            Count = count;
        }

        /// <summary>
        /// Gets the items of the page.
        /// </summary>
        public IEnumerable<T> Items { get; private set; }

        /// <summary>
        /// Gets the total count of items.
        /// </summary>
        public long? Count { get; private set; }

        /// <summary>
        /// Gets the link to the next page.
        /// </summary>
        public Uri NextPageLink { get; private set; }
    }
}
