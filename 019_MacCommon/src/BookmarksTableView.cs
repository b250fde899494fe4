/*
 * An outline view for the bookmarks tab that builds its own right-click menu. MenuForEvent finds
 * the row under the click and selects it while IgnoreNavigation is raised. It then asks
 * GetContextMenu for a menu whose items depend on whether a bookmark lies under the cursor.
 */
using System;
using AppKit;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Mac.Common.Application;

namespace Mac.Common
{
    public class BookmarksTableView : NSOutlineView
    {
        /// <summary>
        /// Keeps the last built menu wrapper referenced after its native menu has been handed back
        /// to AppKit.
        /// </summary>
        private IMenuWindow m_oContextMenu;
        private BookmarksTab m_oBookmarkTab;
        
        public BookmarksTableView(BookmarksTab pTab)
        {
            m_oBookmarkTab = pTab;
        }

        /// <summary>
        /// True only while a right-click changes the selection, so listeners can tell that
        /// selection apart from normal navigation.
        /// </summary>
        public bool IgnoreNavigation { get; set; }

        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
            CoreGraphics.CGPoint lCoordinate = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            nint index = this.GetRow(lCoordinate);

            var lBookmark = this.ItemAtRow(index) as PlatformCommon.Bookmark;

            // A click inside an existing multi-row selection keeps that selection. Any other click
            // replaces it with the clicked row alone.
            bool keepOriginalSelections = false;
            if (this.SelectedRowCount > 1 && this.SelectedRows.Contains((nuint)(uint)index))
            {
                keepOriginalSelections = true;
            }

            // The finally block clears the flag even if SelectRow throws.
            try
            {
                this.IgnoreNavigation = true;
                this.SelectRow(index, keepOriginalSelections);
            }
            finally
            {
                this.IgnoreNavigation = false;
            }

            return GetContextMenu(lBookmark);
        }

        private NSMenu GetContextMenu(PlatformCommon.Bookmark pBookmark)
        {
            var lContextMenu = Mirilix.Framework.Redline.Factory.GetContextMenu();
            var lFeatureManager = AApplicationMac.Core.FeatureManager;

            lContextMenu.BBMenu.AddMenuItem(lFeatureManager["AddBookmark"].BuildMenuItem());
            
            // A click on empty space yields no bookmark, so only "AddBookmark" is offered.
            if (pBookmark != null)
            {
                lContextMenu.BBMenu.AddMenuItem(lFeatureManager["AddChildBookmark"].BuildMenuItem());
                lContextMenu.BBMenu.AddMenuItem(lFeatureManager["DeleteBookmark"].BuildMenuItem());
                lContextMenu.BBMenu.AddMenuItem(lFeatureManager["EditBookmark"].BuildMenuItem());
            }

            m_oContextMenu = lContextMenu;

            return (m_oContextMenu.BBMenu as NativeMenu).Menu;
        }
    }
}
