/*
 * Shows recent files as an outline in the dock, with one section header at the root and a row for
 * each recent item under it. The hosting view owns the list of section nodes. Its private data
 * source and delegate reach that list and the view through weak references. On each reload the
 * root reports one child, and GetChild creates or refreshes the recents section. The delegate then
 * supplies a bold label for the header and each node's own view for the rows. Selecting a row
 * opens or activates that file and then clears the selection.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using Mac.Common.Application;
using Mirilix.Foundation.Core.FileAccess;
using SelleTro.Framework;
using Mac.Common.Util;
using MacUIControls;
using CoreGraphics;
using Mirilix.Apple.Resources;
using Mirilix.PDF;
using Mac.Common.Windows.View;
using static Mirilix.Framework.Redline;
using VeldaTix;
using Mirilix.Apple.PDF;
using Mirilix.MacCommon.Properties;

namespace Mac.Common.Dock.FileAccess
{
    public class FileAccessHostingView : NSOutlineView
    {
        /// <summary>
        /// Section nodes shown at the root. The data source fills this list on first request and
        /// keeps it, so later reloads reuse the same section.
        /// </summary>
        private List<FileAccessSectionNode> m_oSectionNodes;

        public FileAccessHostingView() : base() 
        {
            m_oSectionNodes = new List<FileAccessSectionNode>();
            AllowsColumnResizing = false;
            AllowsColumnReordering = false;
            AllowsColumnSelection = false;
            // Both helpers receive this view so they can reach m_oSectionNodes and the outline
            // itself.
            DataSource = new FileAccessDataSource(this);
            Delegate = new FileAccessDelegate(this);
        }

        public void Refresh()
        {
            // ReloadData rebuilds rows from the data source, which refreshes the recents section.
            // Expanding from the root with children included opens the header again, so its recent
            // rows stay visible.
            ReloadData();
            ExpandItem(null, true);
		}

        [Export("validateProposedFirstResponder:forEvent:")]
        public bool ValidateProposedFirstResponder(NSResponder responder, NSEvent theEvent)
        {
            // Returning true lets any subview inside a row take first responder when clicked.
            return true;
        }

        [Export("selectAll:")]
        public void SelectAll(NSObject sender)
        {
            // Routes the Select All command to the application's SelectAll feature rather than
            // selecting outline rows.
            AApplicationMac.Core.FeatureManager["SelectAll"].Execute(null, EventArgs.Empty);
        }

        private class FileAccessDataSource : NSOutlineViewDataSource
		{
            /// <summary>
            /// Weak link to the host, so the data source does not keep the view alive.
            /// </summary>
            private WeakReference<FileAccessHostingView> m_oHost;

            public FileAccessDataSource(FileAccessHostingView pHost)
            {
                m_oHost = new WeakReference<FileAccessHostingView>(pHost);
            }

            #region NSOutlineViewDataSource 

			public override bool ItemExpandable(NSOutlineView outlineView, NSObject item) 
			{
                // Only section nodes have children; recent rows are leaves.
                FileAccessSectionNode node = item as FileAccessSectionNode;
				if (node != null) 
				{
					return true;
				}
				return false;
			}

            public List<FileAccessSectionNode> Sections
			{
				get 
				{
                    // Reads the host's list directly, so sections added here persist across
                    // reloads.
                    return m_oHost.GetTarget().m_oSectionNodes;
				}
			}

            private FileAccessSectionNode GetSectionNode(int pIndex)
            {
                // Builds the recents section from the factory's view model and appends it to the
                // host's list. For the single root index 0 it becomes Sections[0].
                FileAccessRecentsSection section = new FileAccessRecentsSection(Mirilix.Framework.Redline.Factory.FileAccessFactory.FileAccessViewModel);
                Sections.Add(section);
                return section;
            }

            public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
			{
                FileAccessSectionNode node = item as FileAccessSectionNode;

				int count = Sections.Count;
				// A section node answers for its own rows; any other item means the request is for
				// a root child.
				if (node != null) 
				{
					return node.GetNode((int)childIndex);
				}
				// Example: on the first reload Sections is empty, so count 0 is not greater than
				// index 0 and the section is created. On every later reload 1 > 0, so the existing
				// section is updated, rebuilding its rows from the current recents, and returned.
				if (count > childIndex) 
				{
                    FileAccessSectionNode rv = Sections[(int)childIndex];
                    rv.Update();
					return rv;
				} 
				else
				{
                    return GetSectionNode((int)childIndex);
				}
			}

			public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item) 
			{
                // Matches ItemExpandable: sections report their row count, and anything else is
                // treated as the root.
                FileAccessSectionNode node = item as FileAccessSectionNode;
				if (node != null) 
				{
					return node.Children.Count;
				}
				// only ever have one root item 
				return 1;
        }
        #endregion NSOutlineViewDataSource
    }

    private class FileAccessDelegate : NSOutlineViewDelegate
    {
        private WeakReference<FileAccessHostingView> m_oHost;

        public FileAccessDelegate(FileAccessHostingView pHost)
        {
            m_oHost = new WeakReference<FileAccessHostingView>(pHost);
        }

        /// <summary>
        /// Header row content: a non-editable, borderless bold label on the dark grey background
        /// showing the section's Label.
        /// </summary>
        private NSTextField GetTopLevelNodeLabel(FileAccessSectionNode pNode)
        {
            NSFont font = NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize);
            
            NSTextField label = new NSTextField()
            {
                BackgroundColor = Constants.DARK_GREY,
                DrawsBackground = true,
                Editable = false,
                Bordered = false,
                StringValue = pNode.Label,
                Font = font
            };

            return label;
        }

        public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
        {
            // Every row gets a new RowView instance.
            RowView view = new RowView();

            return view;
        }

        public override void DidRemoveRowView(NSOutlineView outlineView, NSTableRowView rowView, nint row)
        {
            // Disposes the managed row view once the outline drops it, releasing its native
            // object.
            rowView.Dispose();
        }

        public override bool ShouldSelectItem(NSOutlineView outlineView, NSObject item)
        {
            // Every row is selectable; the selection only serves as a click signal in
            // SelectionDidChange.
            return true;
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            var hostingView = notification.Object as NSOutlineView;

            // Header rows are not FileAccessRecentsPanelNode, so selecting one yields null and
            // just clears the selection.
            FileAccessRecentsPanelNode tab = hostingView.ItemAtRow(hostingView.SelectedRow) as FileAccessRecentsPanelNode;

            if (tab != null)
            {
                DocumentTabsView tabs = AApplicationMac.Core.ActiveViewManager.DocumentTabs;
                // If the recent file is already open in a tab, that tab is activated instead of
                // loading the file again.
                ADocumentTab docTab = tabs.GetTabForPath(tab.Recent.FullPath);

                if (docTab != null)
                {
                    AApplicationMac.Core.ActiveViewManager.ActiveTab = docTab;
                    hostingView.DeselectAll(null);
                    return;
                }

                // Otherwise the view model loads the recent item.
                AApplicationMac.Core.FileAccessViewModel.LoadRecent(tab.Recent);
            }

            // Selection is cleared on every path, so clicking the same row again raises another
            // change.
            hostingView.DeselectAll(null);
        }

        private NSView GetView(FileAccessPanelNode pNode)
        {
            // For recents rows the node creates its view on first use and returns the same one
            // afterwards.
            return pNode.GetView();
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            // Sections get a fresh header label each time; every other item is treated as a panel
            // node.
            FileAccessSectionNode node = item as FileAccessSectionNode;
            if (node != null)
            {
                return GetTopLevelNodeLabel(node);
            }
            else
            {
                FileAccessPanelNode cell = item as FileAccessPanelNode;

                return GetView(cell);
            }
        }

        public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
        {
            // Rows take their node's Height, which is 20 for recents rows; section headers use a
            // fixed 15.
            FileAccessPanelNode cell = item as FileAccessPanelNode;

            if (cell != null)
            {
                FileAccessPanelNode info = cell;
                return info.Height;
            }
            else
            {
                return 15;
            }
        }
    }
}
}
