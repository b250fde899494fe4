using System;
using AppKit;
using Mirilix.Framework.Util;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using Mac.Common.Dock;
using Mac.Common.ToolStrip;
using MacUIControls;
using PlatformCommon.ToolChest;
using Resources = Mirilix.Apple.Resources.Resources;

namespace Mac.Common
{
    /// <summary>
    /// This is used to create the ToolChest tab in the dock.
    /// </summary>
    public class ToolChestTab : DockTab
    {
        /// <summary>
        /// The tab key used when registering, searching for, and retrieving the tab from a DockController.
        /// </summary>
        public const string DOCK_TAB_KEY = "Tool Chest";

        /// <summary>
        /// Displays all of the loaded toolsets.
        /// </summary>
        private NSOutlineView m_oOutlineView;

        /// <summary>
        /// Toolstrip to hold various buttons.
        /// </summary>
        private ToolStripView m_oToolStrip;

        /// <summary>
        /// Button for increasing the size of the tools.
        /// </summary>
        private ToolStripButton m_oIncreaseSizeButton;

        /// <summary>
        /// Button for decreasing the size of the tools.
        /// </summary>
        private ToolStripButton m_oDecreaseSizeButton;

        /// <summary>
        /// Button for deleting a selected tool.
        /// </summary>
        private ToolStripButton m_oDeleteButton;

        /// <summary>
        /// Button for setting a selected ToolChestItem to drawing mode.
        /// </summary>
        private ToolStripButton m_oDrawingModeButton;

        /// <summary>
        /// Button for setting a selected ToolChestItem to properties mode.
        /// </summary>
        private ToolStripButton m_oPropertiesModeButton;

        /// <summary>
        /// Constructor
        /// </summary>
        public ToolChestTab()
        {
            // The model is created before the data source and delegate so both share the same
            // instance and therefore the same cached ToolSetNSObject per toolset.
            ToolChestModel = new ToolChestModel();

            // Build a scrolling outline view
            NSScrollView svScrollView = new NSScrollView();
            // Position comes from the visual-format constraints below, so the autoresizing mask
            // must not generate competing constraints.
            svScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            svScrollView.HasVerticalScroller = true;
            svScrollView.HasHorizontalScroller = true;
            m_oOutlineView = new NSOutlineView();
            m_oOutlineView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            // NSOutlineView keeps its data source and delegate as weak references in AppKit; these
            // objects stay alive only while the managed wrappers hold them.
            m_oOutlineView.DataSource = new ToolChestDataSource(ToolChestModel);
            m_oOutlineView.Delegate = new ToolChestDelegate(ToolChestModel);

            NSTableColumn oNSTableColumn = new NSTableColumn("Column");
            m_oOutlineView.AddColumn(oNSTableColumn);
            // With a single column, that column must be the outline column or no disclosure
            // triangles are drawn.
            m_oOutlineView.OutlineTableColumn = oNSTableColumn;
            //Don't show the Header.
            m_oOutlineView.HeaderView = null;
            //Minimal indentation.
            m_oOutlineView.IndentationPerLevel = 1;
            //Don't allow these to change.
            m_oOutlineView.AllowsColumnResizing = false;
            m_oOutlineView.AllowsColumnReordering = false;
            //Don't allow more than one selected object [and 'no' selected object].
            m_oOutlineView.AllowsMultipleSelection = false;
            //Our color.
            m_oOutlineView.BackgroundColor = Constants.DARK_GREY;
            // The outline view becomes the scroll view's document, so it scrolls within the space
            // left below the toolstrip.
            svScrollView.DocumentView = m_oOutlineView;

            //Add the scroll view to the view
            View.AddSubview(svScrollView);

            //Build the toolstrip with buttons
            m_oToolStrip = BuildToolStrip();
            // BuildToolStrip has already added the toolstrip to View, which the visual-format
            // constraints below require of both views.
            m_oToolStrip.BackgroundColor = Constants.DARK_GREY;

            //Make both the toolstrip and scroll view the same width as the parent.
            ConstraintUtilities.ApplyEqualWidthConstraint(View, svScrollView, View);

            //Create the dictionary of views to constrain with the visual format.
            NSMutableDictionary oViews = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { m_oToolStrip, svScrollView },
                new NSString[] { new NSString("ToolStrip"), new NSString("ScrollView") });
            //Make the toolstrip above the scroll view
            NSLayoutConstraint[] aConstraints = NSLayoutConstraint.FromVisualFormat("V:|[ToolStrip(==32)][ScrollView]|",
                NSLayoutFormatOptions.None, null, oViews);
            // The toolstrip is pinned to 32 points, matching the height passed to its constructor,
            // and the scroll view takes the remaining height down to the bottom edge.
            View.AddConstraints(aConstraints);

            // Refresh runs only after the buttons exist, since it sets their enabled and hidden
            // states.
            Refresh();
            AApplicationMac.Core.ToolChest.OnToolChestAddItem += ToolChest_OnAddItem;
            AApplicationMac.Core.ToolChest.OnDetailsModeToggle += ToolChest_OnDetailsModeToggle;
            AApplicationMac.Core.ToolChest.OnToolsetImported += ToolChest_OnToolsetImported;
            AApplicationMac.Core.ToolChest.OnToolChestLoad += ToolChest_OnToolChestLoad;
            // Deletion is routed to the add handler, so it is skipped while the tool chest reports
            // Updating; ToolChest_OnDeleteItem is not subscribed.
            AApplicationMac.Core.ToolChest.OnToolChestDeleteItem += ToolChest_OnAddItem;
            // Expansion must follow construction of the outline view so the saved collapsed state
            // of each toolset is applied to the first display.
            ExpandCollapseToolsets();
        }

        public ToolChestModel ToolChestModel { get; private set; } 

        public NSOutlineView OutlineView { get { return m_oOutlineView; } }

        /// <summary>
        /// The delete button view. Used by Properties tab to bind an enabled condition to the state of the delete button.
        /// </summary>
        public ToolStripButton DeleteButton { get { return m_oDeleteButton; } }

        /// <summary>
        /// The drawing mode view. Used by Properties t  ab to bind an enabled condition to the state of the drawing mode button.
        /// </summary>
        public ToolStripButton DrawingModeButton { get { return m_oDrawingModeButton; } }

        /// <summary>
        /// The properties mode view. Used by Properties tab to bind an enabled condition to the state of the properties button. 
        /// </summary>
        public ToolStripButton PropertiesButton { get { return m_oPropertiesModeButton; } }

        /// <summary>
        /// Helper method for laying out the toolstrip
        /// </summary>
        /// <returns></returns>
        private ToolStripView BuildToolStrip()
        {
            // The 32-point height here and the ToolStrip(==32) constraint in the constructor
            // describe the same strip and should change together.
            ToolStripView toolStrip = new ToolStripView(32f);
            View.AddSubview(toolStrip);
            toolStrip.TranslatesAutoresizingMaskIntoConstraints = false;
            // The toolstrip is added to View here so the constructor's visual-format constraints
            // can reference it.
            ConstraintUtilities.ApplyEqualWidthConstraint(View, toolStrip, View);

            //Decrease Size
            m_oDecreaseSizeButton = AddButton(ResourcesMac.DecreaseSize, Resources.StrReduceIconSize, DecreaseSize, toolStrip);
            //Increase Size
            m_oIncreaseSizeButton = AddButton(ResourcesMac.IncreaseSize, Resources.StrIncreaseIconSize, IncreaseSize, toolStrip);
            //Delete
            m_oDeleteButton = AddButton(ResourcesMac.ToolChestDelete, Resources.StrDeleteTool, DeleteActiveItem, toolStrip);
            //Drawing Mode
            m_oDrawingModeButton = AddButton(ResourcesMac.ToolChestDrawingMode, Resources.StrDrawingMode, SetDrawingMode, toolStrip);
            //Properties Mode
            m_oPropertiesModeButton = AddButton(ResourcesMac.ToolChestPropertiesMode, Resources.StrPropertiesMode, SetPropertiesMode, toolStrip);
            //Tool sets (called properties b/c open properties dialog).
            AddButton(ResourcesMac.PropertiesTab, Resources.StrManageToolSets, LaunchManageToolSetsDialog, toolStrip);
            // The manage-toolsets button is not kept in a field because Refresh never changes its
            // state.
            return toolStrip;
        }

        /// <summary>
        /// Launch the Manage Toolsets modal dialog.
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">Event arguements.</param>
        public void LaunchManageToolSetsDialog(object sender, EventArgs e)
        {
            ManageToolSetsDialog dialog = new ManageToolSetsDialog();
            dialog.RunModal();
        }

        /// <summary>
        /// Increase all tool chest item icons if necessary
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">Event arguements.</param>
        private void IncreaseSize(object sender, EventArgs e)
        {
            // Sizes step by 8 between 32 and 64, so from the usual multiples of 8 there are five
            // sizes: 32, 40, 48, 56, 64.
            if (AApplicationMac.Core.ToolChest.ItemSize < 64)
            {
                AApplicationMac.Core.ToolChest.ItemSize = AApplicationMac.Core.ToolChest.ItemSize + 8;
                // The tool sets are refreshed before the views are laid out so layout uses icons
                // at the new size.
                AApplicationMac.Core.ToolChest.RefreshToolSets();
                // RelayoutToolSetViews ends in Refresh, which re-evaluates whether the size
                // buttons stay enabled at the new bound.
                RelayoutToolSetViews();
            }
        }

        /// <summary>
        /// Reloads the tool chest and re-expands.
        /// </summary>
        public void Reload()
        {
            m_oOutlineView.ReloadData();
            // ReloadData drops the outline's expansion state, so each toolset's saved Collapsed
            // flag is reapplied.
            ExpandCollapseToolsets();
        }

        /// <summary>
        /// Layout all ToolSetView
        /// </summary>
        private void RelayoutToolSetViews()
        {
            foreach (ToolSet oToolSet in AApplicationMac.Core.ToolChest.ToolSets)
            {
                // The cached NSObject is reused so the same ToolSetView instance shown in the
                // outline is the one laid out.
                ToolSetNSObject oTSNSObject = ToolChestModel.GetToolSetNSObject(oToolSet, m_oOutlineView);
                oTSNSObject.ToolSetView.LayoutItems();
                oTSNSObject.ToolSetView.NeedsDisplay = true;
            }
            // Refresh also reapplies toolstrip constraints after button visibility may have
            // changed.
            Refresh();
        }

        /// <summary>
        /// Decrease all tool chest item icons if necessary
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">Event arguements.</param>
        private void DecreaseSize(object sender, EventArgs e)
        {
            // Lower bound 32 mirrors the 64 upper bound in IncreaseSize; Refresh disables the
            // button at the same limit.
            if (AApplicationMac.Core.ToolChest.ItemSize > 32)
            {
                AApplicationMac.Core.ToolChest.ItemSize = AApplicationMac.Core.ToolChest.ItemSize - 8;
                AApplicationMac.Core.ToolChest.RefreshToolSets();
                RelayoutToolSetViews();
            }
        }

        /// <summary>
        /// Delegate method for deleting the selected tool chest item
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">Event arguements.</param>
        private void DeleteActiveItem(object sender, EventArgs e)
        {
            AApplicationMac.Core.ToolChest.DeleteActiveItem();
        }

        /// <summary>
        /// Sets the currently selected tool chest item back to drawing mode
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">Event arguements.</param>
        private void SetDrawingMode(object sender, EventArgs e)
        {
            SetDisplayMode(ToolChestItem.ToolChestItemDisplayMode.Drawing);
        }

        /// <summary>
        /// Sets the currently selected tool chest item to properties mode.
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">Event arguements.</param>
        private void SetPropertiesMode(object sender, EventArgs e)
        {
            SetDisplayMode(ToolChestItem.ToolChestItemDisplayMode.Properties);
        }

        /// <summary>
        /// Sets the currently selected tool chest item display mode.
        /// </summary>
        /// <param name="pMode">Mode to set.</param>
        private void SetDisplayMode(ToolChestItem.ToolChestItemDisplayMode pMode)
        {
            ToolChestItem activeItem = AApplicationMac.Core.ToolChest.ActiveItem;
            // With no active item the buttons are disabled by Refresh, so nothing happens.
            if (activeItem != null)
            {
                activeItem.DisplayMode = pMode;
                // SetInteraction is called after the mode changes so the active tool's interaction
                // reflects the new mode.
                AApplicationMac.Core.ToolChest.SetInteraction();
            }
        }

        /// <summary>
        /// Refreshes the state of the view using the state of the associated AApplicationMac.
        /// </summary>
        public void Refresh()
        {
            m_oDecreaseSizeButton.Enabled = AApplicationMac.Core.ToolChest.ItemSize > 32;
            m_oIncreaseSizeButton.Enabled = AApplicationMac.Core.ToolChest.ItemSize < 64;
            ToolChestItem oToolChestItem = AApplicationMac.Core.ToolChest.ActiveItem;
            // With no active item, delete and both mode buttons are unavailable.
            if (oToolChestItem == null)
            {
                m_oDeleteButton.Enabled = false;
                DisableModeToggle();
            }
            else
            {
                m_oDeleteButton.Enabled = true;
                if (oToolChestItem.SupportsToggleMode)
                {
                    m_oPropertiesModeButton.Enabled = true;
                    m_oDrawingModeButton.Enabled = true;
                    // Only the button that switches away from the current mode is shown: in
                    // drawing mode the properties button shows, and otherwise the drawing button.
                    if (oToolChestItem.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.Drawing)
                    {
                        m_oPropertiesModeButton.Hidden = false;
                        m_oDrawingModeButton.Hidden = true;
                    }
                    else
                    {
                        m_oPropertiesModeButton.Hidden = true;
                        m_oDrawingModeButton.Hidden = false;
                    }
                }
                else
                {
                    DisableModeToggle();
                }
            }
            RefreshButtons();
            // Hiding or showing buttons changes which ones occupy the strip, so its constraints
            // are rebuilt.
            m_oToolStrip.ReApplyConstraints();
        }

        /// <summary>
        /// Expand or collapses the currently visible toolsets appropriately.
        /// </summary>
        public void ExpandCollapseToolsets()
        {
            foreach (ToolSet oToolSet in AApplicationMac.Core.ToolChest.ToolSets)
            {
                ToolSetNSObject oTSNSObject = ToolChestModel.GetToolSetNSObject(oToolSet, m_oOutlineView);
                if (oToolSet.Collapsed)
                {
                    // CollapseItem and ExpandItem trigger ItemDidCollapse and ItemDidExpand, which
                    // save the collapsed state again.
                    m_oOutlineView.CollapseItem(oTSNSObject);
                }
                else
                {
                    m_oOutlineView.ExpandItem(oTSNSObject);
                }
            }
        }

        /// <summary>
        /// Leaves the drawing button visible but disabled so the strip keeps a mode slot; the
        /// properties button stays hidden.
        /// </summary>
        private void DisableModeToggle()
        {
            m_oDrawingModeButton.Hidden = false;
            m_oPropertiesModeButton.Hidden = true;
            m_oDrawingModeButton.Enabled = false;
        }

        private void ToolChest_OnAddItem()
        {
            // Relayout is skipped while the tool chest is mid-update to avoid laying out a partial
            // state.
            if (!AApplicationMac.Core.ToolChest.Updating)
            {
                RelayoutToolSetViews();
            }
        }

        private void ToolChest_OnDeleteItem()
        {
            RelayoutToolSetViews();
        }

        private void ToolChest_OnDetailsModeToggle()
        {
            RelayoutToolSetViews();
        }

        private void ToolChest_OnToolsetImported()
        {
            Reload();
        }

        private void ToolChest_OnToolChestLoad()
        {
            // The load event may be raised off the main thread, and AppKit views must only be
            // touched on the main thread.
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                m_oOutlineView.ReloadData();
            }, false);
        }

        /// <summary>
        /// Data source for the Tool Chest outline view.
        /// </summary>
        private class ToolChestDataSource : NSOutlineViewDataSource
        {
            public ToolChestDataSource(ToolChestModel pModel)
            {
                ToolChestModel = pModel;
            }

            private ToolChestModel ToolChestModel { get; set; }

            public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
            {
                ToolSetNSObject oToolSet = item as ToolSetNSObject;
                if (oToolSet == null)
                {
                    // A null item means the root, whose children are the visible toolsets by
                    // index, wrapped through the shared cache so identity stays stable between
                    // calls.
                    return ToolChestModel.GetToolSetNSObject(AApplicationMac.Core.ToolChest.GetVisibleToolSet((int) childIndex), outlineView);
                }
                else
                {
                    // Each toolset has exactly one child row: its ToolSetView holding all its
                    // tools.
                    return oToolSet.ToolSetView;
                }
            }

            public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
            {
                ToolSetNSObject oToolSet = item as ToolSetNSObject;
                // The root and every toolset header are expandable; ToolSetView rows are leaves.
                if (item == null || oToolSet != null)
                {
                    return true;
                }
                return false;
            }

            public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
            {
                ToolSetNSObject oToolSet = item as ToolSetNSObject;
                if (item == null)
                {
                    return AApplicationMac.Core.ToolChest.VisibleToolSets;
                }
                else if (oToolSet != null)
                {
                    // Matches GetChild, which returns a single ToolSetView for any toolset.
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Delegate for the Tool Chest outline view.
        /// </summary>
        private class ToolChestDelegate : NSOutlineViewDelegate
        {
            public ToolChestDelegate(ToolChestModel pModel)
            {
                ToolChestModel = pModel;
            }

            private ToolChestModel ToolChestModel { get; set; }

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                ToolSetNSObject oToolSetHeader = item as ToolSetNSObject;
                if (oToolSetHeader != null)
                {
                    // The header is created with the current expansion state so its indicator
                    // matches on reload.
                    return new ToolChestHeaderView(oToolSetHeader, !outlineView.IsItemExpanded(item));
                }
                else
                {
                    ToolSetView oToolChestView = item as ToolSetView;
                    // The tool set view is wrapped in a fresh parent so constraints can size it;
                    // the parent fills the height and leaves up to 15 points at the trailing edge.
                    oToolChestView.TranslatesAutoresizingMaskIntoConstraints = false;
                    NSView oParentView = new NSView();
                    oParentView.TranslatesAutoresizingMaskIntoConstraints = false;
                    oParentView.AddSubview(oToolChestView);
                    ConstraintUtilities.ApplyEqualHeightConstraint(oParentView, oToolChestView, oParentView);
                    
                    NSMutableDictionary oViews = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { oToolChestView },
                        new NSString[] { new NSString("ToolSet") });
                    NSLayoutConstraint[] aConstraints = NSLayoutConstraint.FromVisualFormat("|[ToolSet]-(<=15)-|",
                        NSLayoutFormatOptions.None, null, oViews);
                    oParentView.AddConstraints(aConstraints);

                    return oParentView;
                }
            }

            public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
            {
                ToolSetView oView = item as ToolSetView;
                if (item is ToolSetNSObject)
                {
                    // Header rows are a fixed 20 points tall.
                    return 20;
                }
                else if (oView != null)
                {
                    // A view not laid out yet reports zero height, so 32 is used to avoid a
                    // zero-height row.
                    return oView.Height == 0 ? 32 : oView.Height;
                }
                return 32;
            }

            public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
            {
                // A custom row view is returned for every row, headers included.
                return new EmptySelectionRowView();
            }

            public override void ItemDidExpand(NSNotification notification)
            {
                // AppKit places the expanded item in the notification's user info under the key
                // NSObject.
                ToolSetNSObject oTSNSObject = notification.UserInfo.ObjectForKey(new NSString("NSObject")) as ToolSetNSObject;
                NSOutlineView oOutlineView = notification.Object as NSOutlineView;
                SetViewCollapsed(false, oTSNSObject, oOutlineView);

                // The flag is set on the ToolSet and saved so the state survives reloads and later
                // sessions.
                oTSNSObject.ToolSet.Collapsed = false;
                AApplicationMac.Core.ToolChest.SaveCollapsed();
            }

            public override void ItemDidCollapse(NSNotification notification)
            {
                ToolSetNSObject oTSNSObject = notification.UserInfo.ObjectForKey(new NSString("NSObject")) as ToolSetNSObject;
                NSOutlineView oOutlineView = notification.Object as NSOutlineView;
                SetViewCollapsed(true, oTSNSObject, oOutlineView);

                oTSNSObject.ToolSet.Collapsed = true;
                AApplicationMac.Core.ToolChest.SaveCollapsed();
            }

            private void SetViewCollapsed(bool pCollapsed, ToolSetNSObject pToolsetNSObject, NSOutlineView pOutlineView)
            {
                // RowForItem returns -1 when the item is not currently shown, so no header view
                // exists to update.
                nint iRow = pOutlineView.RowForItem(pToolsetNSObject);
                if (iRow > -1)
                {
                    // Column 0 is the only column; makeIfNecessary false avoids creating a view
                    // just to update it.
                    ToolChestHeaderView oToolSetHeaderView = pOutlineView.GetView(0, iRow, false) as ToolChestHeaderView;
                    if (oToolSetHeaderView != null)
                    {
                        oToolSetHeaderView.SetCollapsed(pCollapsed);
                        oToolSetHeaderView.NeedsDisplay = true;
                    }
                }
            }
        }
    }
}
