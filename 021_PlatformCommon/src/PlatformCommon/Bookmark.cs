using System;
using Mirilix.PDF.Outlines;
using Foundation;
using System.Collections.Generic;
using Mirilix.Core.Framework;
using Mirilix.Core.PDF;
using Mirilix.Core.Graphics;
using ValviDor.ViewModel.Core;
using Mirilix.Core.Utilities;
using SelleTro.Framework;
using Mirilix.PDF.Actions;
using System.Linq;

namespace PlatformCommon
{
    public class Bookmark : NSObject, Mirilix.Types.Core.Interfaces.IBookmarkVisual
    {
        public Bookmark(OutlineItem outlineItem, Bookmark pParent = null)
        {
            // Starts stale so the first read of Children fills the child list.
            Parent = pParent;            
            OutlineItem = outlineItem;
            ResetOutline = true;
        }
        #region Properties
        /// <summary>
        /// The display option for the bookmark
        /// </summary>
        public string Title
        {
            get { return OutlineItem.Title; }
            set { OutlineItem.Title = value; }
        }


        /// <summary>
        /// Does this node have child nodes
        /// </summary>
        public bool HasChildren { get { return OutlineItem.First != null; } }

        /// <summary>
        /// The destination of the selected bookmark
        /// </summary>
        public Mirilix.PDF.Actions.Destination Destination
        {
            get
            {
                var dest = OutlineItem.Destination;
                // Some outlines give no direct destination; a go-to action is used then, and any
                // other action gives null.
                if (dest == null) // No direct destination, fall back to a go-to action
                {
                    var action = OutlineItem.Action as ActionGoTo;
                    if (action == null) return null;
                    return action.Destination;
                }
                return dest;
            }
        }

        /// <summary>
        /// If the bookmark has children this call will return a list of the results
        /// </summary>
        public Bookmarks Children 
        { 
            get 
            {
                if (m_oBookmarks == null)
                {
                    m_oBookmarks = new Bookmarks(this);
                }
                // Only rebuild when flagged; SetCurrentOutlineItem re-flags every child it keeps,
                // so edits spread down lazily as each level is opened.
                if (ResetOutline)
                {
                    // The item itself is passed as the outline whose First/Next chain supplies the
                    // children.
                    m_oBookmarks.SetCurrentOutlineItem(OutlineItem);
                    ResetOutline = false;
                }
                return m_oBookmarks; 
            }
        }

        /// <summary>
        /// Bookmark Configuration, like Bold, Italic and Expand by default
        /// </summary>
        public Mirilix.Types.Core.Enums.OutlineItemFlagEnu Flags
        {
            get { return OutlineItem.Flags; }
            set { OutlineItem.Flags = value; }
        }

        /// <summary>
        /// Color of bookmark 
        /// </summary>
        public BBColor? Color
        {
            get { return OutlineItem.Color; }
            set { OutlineItem.Color = value; }
        }

        /// <summary>
        /// Current pdf outline
        /// </summary>
        public OutlineItem OutlineItem { get; set; }

        /// <summary>
        /// When bookmarks are edited need to set the pdf outline
        /// </summary>
        public bool ResetOutline { get; set; }

        /// <summary>
        /// Parent bookmark
        /// </summary>
        public Bookmark Parent { get { return m_oParent.GetTarget(); } 
            // Weak so a child does not keep its parent alive, and the tree holds no parent-child
            // reference cycle.
            private set { m_oParent = new WeakReference<Bookmark>(value); }
        }
        #endregion

        #region Member Variables
        private Bookmarks m_oBookmarks;
        WeakReference<Bookmark> m_oParent;
        #endregion
    }

    /// <summary>
    /// Defines the bookmark list for a parent bookmark
    /// </summary>
    public class Bookmarks
    {
        public Bookmarks(Bookmark pParent)
        {
            // Weak for the same reason as Bookmark.Parent; new bookmarks get this parent when they
            // are created.
            m_oParent = new WeakReference<Bookmark>(pParent);
            m_oBookmarkItems = new List<Bookmark>();
        }

        public Bookmarks() : this(null)
        {
        }

        private Mirilix.PDF.Outlines.Outline Outline { get; set; }

        public void SetCurrentOutlineItem(Mirilix.PDF.Outlines.Outline outline)
        {
            Outline = outline;
            // A null outline empties the list, so Count becomes zero.
            if (outline == null)
            {
                m_oBookmarkItems.Clear();
                return;
            }
            // Built in a new list and swapped in only at the end, so Find still searches the old
            // entries and can reuse them.
            var list = new List<Bookmark>();
            for(var outlineItem = outline.First; outlineItem != null; outlineItem = outlineItem.Next)
            {
                // Reuse matches on Index anywhere in the old subtree; an entry that moved
                // levels gets a new Bookmark object so its Parent is current.
                var item = Find(outlineItem);
                if(item == null || !ReferenceEquals(item.Parent, m_oParent.GetTarget())) item = new Bookmark(outlineItem, m_oParent.GetTarget());
                // A reused bookmark is pointed at the new outline item, since only Index matched.
                item.OutlineItem = outlineItem;
                list.Add(item);
                // Its own children may have changed, so they are rebuilt on next access.
                item.ResetOutline = true;
            }
            m_oBookmarkItems = list;
        }

        /// <summary>
        /// Depth-first search by outline Index; returns null if none matches.
        /// </summary>
        public Bookmark Find(OutlineItem pOutline)
        {
            foreach (var item in BookmarkItems)
            {
                if (item.OutlineItem.Index == pOutline.Index) return item;
                if (item.HasChildren)
                {
                    // Reading Children can rebuild a flagged child list during the search.
                    var child = item.Children.Find(pOutline);
                    if (child != null) return child;
                }
            }
            return null;
        }

        /// <summary>
        /// List of bookmarks
        /// </summary>
        public List<Bookmark> BookmarkItems { get { return m_oBookmarkItems; } }

        /// <summary>
        /// Number of root bookmarks
        /// </summary>
        public int Count { get { return BookmarkItems.Count; } }


        /// <summary>
        /// Indexer to get the bookmarks
        /// </summary>
        /// <param name="pIndex">Index of selected bookmark</param>
        /// <returns>Selected bookmark</returns>
        public Bookmark this[int pIndex] { get { return m_oBookmarkItems[pIndex]; } }

        // Member Variables
        private List<Bookmark> m_oBookmarkItems;
        WeakReference<Bookmark> m_oParent;
    }
}
