/*
 * Static helpers for bookmarks. They build an action for the current view, a title from the active
 * page's label, a check that shows an alert and returns false when the outline may not be changed,
 * and a walk to the last sibling at the outline's first level.
 */
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Outlines;
using Mirilix.PDF.Remote;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
    public static class BookmarkCreator
    {
        public const string NO_PERMISSION_MSG = "You do not have permission to edit this document.";
        /// <summary>
        /// Format string; {0} receives the name of the attempted change.
        /// </summary>
        public const string STUDIO_DOC_MSG = "{0} is not available in Studio.";
        public static AAction GetBookmarkAction(IDocumentContext pContext)
        {
            return pContext.GenerateActionForCurrentView();
        }

        public static string GetBookmarkTitle()
        {
            IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
            Page page = context.ActivePage;
            string label = page.PageLabel(false);

            // Pages without a label fall back to the StrPageX resource with a 1-based number, so
            // index 0 becomes page 1.
            if (label == null)
            {
                label = string.Format(Resources.StrPageX, page.Index + 1);
            }
            return label;
        }

        /// <summary>
        /// Studio remote documents are rejected before the security flags are read. Either
        /// rejection shows an alert titled with pChange and returns false.
        /// </summary>
        public static bool CanChangeOutline(Document pDoc, string pChange)
        {
            if (pDoc.RemoteDocument as StudioRemoteDocument != null)
            {
                string sMsg = string.Format(STUDIO_DOC_MSG, pChange);
                return PresentErrorAlert(sMsg, pChange);
            }
            if (!pDoc.DocSecurityFlags.CanAssembleDocument)
            {
                return PresentErrorAlert(BookmarkCreator.NO_PERMISSION_MSG, pChange);
            }

            return true;
        }

        private static bool PresentErrorAlert(string pMessage, string pTitle)
        {
            AApplicationBase.Core.PresentAlertView(pTitle, pMessage, "Close");
            return false;
        }

        /// <summary>
        /// Follows Next links starting from First; an empty outline gives null, and the time taken
        /// grows with the number of siblings.
        /// </summary>
        public static OutlineItem FetchLastItemAtOutlineLevel(Outline pOutLine)
        {
            OutlineItem lastItem = pOutLine.First;
            if (lastItem == null)
            {
                return null;
            }

            while (lastItem.Next != null)
            {
                lastItem = lastItem.Next;
            }

            return lastItem;
        }
    }
}
