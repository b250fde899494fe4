/*
 * Shows search results in a table and builds a right-click menu for the clicked row. MenuForEvent
 * finds the row under the pointer and selects it. It then offers bookmark, hyperlink and four text
 * markup actions, all disabled unless the result is a text result in a document that allows
 * commenting. Each action first calls getContext, which alerts the user and stops when the search
 * target has no document or page. Otherwise the target becomes the application's active document
 * context before the action runs.
 */
using AppKit;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.TextData.SearchResult;
using Mirilix.PDF.Framework;
using CoreGraphics;
using Foundation;
using Mac.Common;
using System.Collections.Generic;

namespace Mac.Common
{
    /// <summary>
    /// The owning SearchTab supplies both the result list indexed by row and the target document
    /// context.
    /// </summary>
    class ResultTableView : NSTableView
    {
        /// <summary>
        /// Replaced each time a menu is requested.
        /// </summary>
        private IMenuWindow m_oContextMenu;
        private SearchTab m_oSearchTab;

        public ResultTableView(SearchTab tab)
        {
            m_oSearchTab = tab;
        }

        public override NSMenu MenuForEvent(NSEvent pEvent)
        {
            // Passing null converts from window coordinates into this view's coordinates.
            CGPoint localPoint = ConvertPointFromView(pEvent.LocationInWindow, null);
            int row = (int)GetRow(localPoint);
            // A click outside any row falls back to the default table menu.
            if(row < 0)
            {
                return base.MenuForEvent(pEvent);
            }
            // Rows beyond the tab's current result count also fall back to the default menu.
            if (m_oSearchTab.SearchResults.Count > row)
            {
                // Selects only the clicked row, replacing any existing selection.
                this.SelectRow(row, false);
                APDFSearchResult searchResult = m_oSearchTab.SearchResults[row].SearchResult;
                m_oContextMenu = Redline.Factory.GetContextMenu();
                string str = searchResult.ResultString;
                IMenuItem item;
                List<IMenuItem> list = new List<IMenuItem>();
                // The bookmark action uses the tab's search string rather than this row's result
                // text.
                item = Redline.Factory.GetMenuItem(global::Mirilix.Apple.Resources.Resources.StrAddBookmark, ResourcesMac.AddBookmark, null, delegate
               {
                   var ctx = getContext();
                   if (ctx == null)
                   {
                       return;
                   }
                   // The target becomes the active document context so the feature objects below
                   // act on the searched document.
                   PlatformCommon.AApplicationBase.Core.ActiveDocumentContext = ctx;
                   AddBookmarkFeature addBookmarkFeature = new AddBookmarkFeature();
                   addBookmarkFeature.AddNewBookmark(m_oSearchTab.SearchStringValue);
                   BookmarksTab bookmarksTab = addBookmarkFeature.BookmarksTab;
                   bookmarksTab.ShowTab();
               });
                list.Add(item);
                item = Redline.Factory.GetMenuItem(global::Mirilix.Apple.Resources.Resources.StrAddHyperlink, ResourcesMac.Hyperlink, null, delegate
                {
                    var ctx = getContext();
                    if (ctx == null)
                    {
                        return;
                    }
                    PlatformCommon.AApplicationBase.Core.ActiveDocumentContext = ctx;
                    // The hyperlink is created over the result's bounds.
                    BBRectangleF bBRectangleF = searchResult.GetBounds();
                    AddLinkPolicyMac addLinkPolicyMac = new AddLinkPolicyMac();
                    addLinkPolicyMac.CreateHyperlinkFromBounds(bBRectangleF);
                });
                list.Add(item);
                list.Add(Redline.Factory.GetMenuSeparator());
                item = createAnnotationMenuItem(global::Mirilix.Apple.Resources.Resources.StrHighlight, ResourcesMac.TextHighlight, AnnotationTypeEnu.AnnotationTypeHighlight);
                list.Add(item);
                item = createAnnotationMenuItem(global::Mirilix.Apple.Resources.Resources.StrUnderline, ResourcesMac.TextUnderline, AnnotationTypeEnu.AnnotationTypeUnderline);
                list.Add(item);
                item = createAnnotationMenuItem(global::Mirilix.Apple.Resources.Resources.StrSquiggly, ResourcesMac.Squiggly, AnnotationTypeEnu.AnnotationTypeSquiggly);
                list.Add(item);
                item = createAnnotationMenuItem(global::Mirilix.Apple.Resources.Resources.StrStrikethrough, ResourcesMac.Strikethrough, AnnotationTypeEnu.AnnotationTypeStrikeout);
                list.Add(item);
                Document document = m_oSearchTab.TargetDocumentContext?.Document;
                // When any check fails, every item in the list is disabled, including the
                // separator. The checks are: the result is not a text result, there is no target
                // document, or the document forbids commenting.
                if (!(searchResult is PDFTextResult) || document == null || !document.DocSecurityFlags.CanComment)
                {
                    foreach (IMenuItem menuItem in list)
                    {
                        menuItem.Enabled = false;
                    }
                }
                foreach (IMenuItem menuItem in list)
                {
                    m_oContextMenu.BBMenu.AddMenuItem(menuItem);
                }
                // The menu is taken from the NativeMenu form to get the AppKit NSMenu that the
                // table needs.
                return (m_oContextMenu as NativeMenu).Menu;
            }
            return base.MenuForEvent(pEvent);
        }

        /// <summary>
        /// The markup is built from the currently selected text in the document, not from the
        /// result bounds directly.
        /// </summary>
        private IMenuItem createAnnotationMenuItem(string label, string image, AnnotationTypeEnu annotEnum)
        {
            IMenuItem menuItem = Redline.Factory.GetMenuItem(label, image, null, delegate
            {
                var ctx = getContext();
                if (ctx == null)
                {
                    return;
                }

                PlatformCommon.AApplicationBase.Core.ActiveDocumentContext = ctx;
                PlatformCommon.AApplicationBase.Core.BuildTextMarkupFromSelectedText(annotEnum, null, false, true);
            });
            return menuItem;
        }

        /// <summary>
        /// Returns the tab's target context only when it has both a document and an active page.
        /// Otherwise it shows a "cannot add markup" alert and returns null, which makes every menu
        /// action stop.
        /// </summary>
        private IDocumentContext getContext()
        {
            IDocumentContext pDC = m_oSearchTab.TargetDocumentContext;
            if (pDC == null || pDC.Document == null || pDC.ActivePage == null)
            {
                PlatformCommon.AApplicationBase.Core.PresentAlertView(global::Mirilix.Apple.Resources.Resources.StrCannotAddMarkup, global::Mirilix.Apple.Resources.Resources.StrPageNotPresent, global::Mirilix.Apple.Resources.Resources.StrOk);
                return null;
            }
            return pDC;
        }
    }
}
