/*
 * Collects the page indices a page-range dialog should start with: the thumbnail panel's selection
 * plus the active document page, sorted ascending.
 */
using System.Collections.Generic;
using Mac.Common.Docks.Thumbnails;
using Mac.Common.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework;
using Mirilix.Framework.Views;

namespace Mac.Common
{
    public class DialogUtilities
    {
        public DialogUtilities()
        {
	    }

		public static List<int> GetSelectedPageIndices()
		{
		    var thumbnailTab = Mirilix.Framework.Redline.Core.DockTabs["Thumbnails"] as ThumbnailTab;
		    var listOfSelectedPages = new List<int>();

		    // A missing tab, a missing view model or an empty selection leaves the list empty.
		    if (thumbnailTab?.ViewModel?.SelectedThumbnailCount > 0)
		    {
			    listOfSelectedPages = thumbnailTab.ViewModel.SelectedThumbnailIndices();
		    }

            var documentContext = AApplicationMac.Core.ActiveDocumentContext;
            if (documentContext != null)
            {
                // The active page is added at most once, so selection {4, 1} with active page 2
                // gives [1, 2, 4]; with no active document only the selection remains.
                if (!listOfSelectedPages.Contains(documentContext.ActivePageIndex))
                {
                    listOfSelectedPages.Add(documentContext.ActivePageIndex);
                }
            }

            listOfSelectedPages.Sort();
		    return listOfSelectedPages;
		}
    }
}
