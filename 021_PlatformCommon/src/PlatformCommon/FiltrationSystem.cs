/*
 * Holds at most one document filter per filter type and applies them as a chain to a document
 * list. The filters run in ascending FilterType order, not the order they were assigned, and each
 * filter receives the previous filter's output.
 */
using System.Collections.Generic;
using Mirilix.Framework.Doc.Interface;

namespace PlatformCommon
{
    /// <summary>
    /// classname: FiltrationSystem
    /// purpose: a replacement for FilterManager.cs that does not have ties to DocumentManagerPresenter.
    /// FiltrationSystem allows for the programmer to assign any number of filters which will all be
    /// applied in the order of their filter type to a document list.
    /// </summary>
        public class FiltrationSystem
        {
            /// <summary>
            /// Filters to apply to a document list.
            /// </summary>
            SortedDictionary<FilterType, DocumentFilter> _filters;
            /// <summary>
            /// Initializes a new instance of the <see cref="PlatformCommon.FiltrationSystem"/> class.
            /// </summary>
            public FiltrationSystem()
                : base()
            {
                // A SortedDictionary makes Values enumerate in key order, and that order fixes the
                // order in which the filters run.
                _filters = new SortedDictionary<FilterType, DocumentFilter>();
            }
            /// <summary>
            /// Assigns the filter to a document list.
            /// </summary>
            /// <param name="pType">P type.</param>
            /// <param name="pFilter">P filter.</param>
            public void AssignFilter(FilterType pType, DocumentFilter pFilter)
            {
                // One filter per type: assigning a second filter for a type replaces the first,
                // and its place in the chain stays the same.
                if (_filters.ContainsKey(pType))
                {
                    _filters[pType] = pFilter;
                }
                else
                {
                    _filters.Add(pType, pFilter);
                }
            }
            public void RemoveFilter(FilterType pType)
            {
                // Removing a type that has no filter does nothing.
                _filters.Remove(pType);
            }
            /// <summary>
            /// Gets a filtered document list.
            /// </summary>
            /// <returns>The filtered document list.</returns>
            /// <param name="pOriginalList">P original list.</param>
            public List<ACloudStorageDocument> GetFilteredDocumentList(List<ACloudStorageDocument> pOriginalList)
            {
                // A null list is returned as null. With no filters, the same list instance comes
                // back unchanged.
                if (pOriginalList != null)
                {
                    foreach (DocumentFilter filter in _filters.Values)
                    {
                        // Whatever each filter returns becomes the input of the next, so a filter
                        // placed later only sees documents that earlier filters kept.
                        pOriginalList = filter(pOriginalList);
                    }
                }
                return pOriginalList;
            }
        }
}
