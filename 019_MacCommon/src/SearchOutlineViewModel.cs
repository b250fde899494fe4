using System.Collections.Generic;

namespace Mac.Common
{
    /// <summary>
    /// View model for the search tab's view.
    /// </summary>
    public class SearchOutlineViewModel
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SearchOutlineViewModel()
        {
            Sections = new List<SearchViewSection>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// All of the sections for the search tab's view.
        /// </summary>
        public List<SearchViewSection> Sections
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sections are shown in the order they were added.
        /// </summary>
        public void Add(SearchViewSection pSection)
        {
            Sections.Add(pSection);
        }

        #endregion
    }
}
