using AppKit;
using Foundation;

namespace Mac.Common
{
    /// <summary>
    /// Two-level outline: the root's children are sections, and each section has exactly one child,
    /// which is its view.
    /// </summary>
    public class SearchOutlineViewDataSource : NSOutlineViewDataSource
    {
        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="pModel">The model this datasource should be pulling data from.</param>
        public SearchOutlineViewDataSource(SearchOutlineViewModel pModel)
        {
            Model = pModel;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The model for the outline view.
        /// </summary>
        private SearchOutlineViewModel Model
        {
            get; set;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Returns the child's view for the given item.
        /// </summary>
        /// <param name="outlineView">The outline view this is being called from.</param>
        /// <param name="childIndex">The child's index.</param>
        /// <param name="item">The section header for the requested child view.</param>
        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            SearchViewSection header = item as SearchViewSection;
            NSObject retval;
            // A null item is the root, so childIndex indexes Model.Sections.
            if (header == null)
            {
                retval = Model.Sections[(int)childIndex];
            }
            else
            {
                retval = header.View;
            }
            return retval;
        }

        /// <summary>
        /// Returns whether or not the given item is expandable. Only the root and the section headers are expandable.
        /// </summary>
        /// <param name="outlineView">Not used.</param>
        /// <param name="item">The item to check.</param>
        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            SearchViewSection header = item as SearchViewSection;
            // The root and the sections are expandable; section views are leaves.
            return (item == null || header != null);
        }

        /// <summary>
        /// Gets the number of children the given item has.
        /// </summary>
        /// <param name="outlineView">Not used.</param>
        /// <param name="item">The item whose children are counted.</param>
        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            SearchViewSection header = item as SearchViewSection;
            if (item == null)
            {
                return Model.Sections.Count;
            }
            else if (header != null)
            {
                return 1;
            }
            else {
                // A section's view has no children.
                return 0;
            }
        }
        #endregion
    }
}
