using AppKit;
using Foundation;

namespace Mac.Common
{
    /// <summary>
    /// A single section for the Search tab's view. Each section has a title, and then the view for the section itself.
    /// </summary>
    public class SearchViewSection : NSObject
    {
        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="pTitle">The title for the section.</param>
        /// <param name="pView">The view for the entire section.</param>
        public SearchViewSection(string pTitle, NSView pView)
        {
            Title = pTitle;
            View = pView;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The title of the section.
        /// </summary>
        public string Title
        {
            get;
            private set;
        }

        /// <summary>
        /// The view for the entire section.
        /// </summary>
        public NSView View
        {
            get;
            private set;
        }
        #endregion Properties
    }
}
