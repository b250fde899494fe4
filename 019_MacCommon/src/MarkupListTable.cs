using System.Collections.Generic;

namespace Mac.Common
{
    #region Using Directives

    using global::Mirilix.Framework.Menu;
    using global::Mirilix.Framework.Views;
    using global::Mirilix.PDF;
    using global::Mirilix.PDF.Annotations;
    using global::Mirilix.MacCommon.Properties;
    using global::Mirilix.Foundation.Core.Features;
    using global::Mirilix.Apple.Resources;
    using static Mirilix.Framework.Redline;
    using global::Mirilix.Framework.Util;
    using global::Mirilix.IOS.Common.MarkupMode;
    using global::Mirilix.Core.Framework.DocumentView;

    using PlatformCommon;
    using System;
    using System.Linq;
    using global::Mac.Common.Application;

    using AppKit;
    using CoreGraphics;
    using Foundation;
    using Redline = Mirilix.Framework.Redline;


    #endregion

    /// <summary>
    /// Markup list table.
    /// </summary>
    public class MarkupListTable : NSOutlineView
    {
		#region Constants and Fields

        /// <summary>
        /// Height of the section.
        /// </summary>
        public const int SECTION_HEIGHT = 16;

		/// <summary>
		/// Height of the row.
		/// </summary>
		public const int ROW_HEIGHT = 20;

        /// <summary>
        /// The m_o context menu.
        /// </summary>
        private IMenuWindow m_oContextMenu;

        /// <summary>
        /// The _views needing redraw.
        /// </summary>
        private List<NSView> _viewsNeedingRedraw;

        #endregion

		#region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkupListTable"/> class.
        /// </summary>
        public MarkupListTable()
        {
			// Pull references to the Revu.NET stuff which we'll need.
			this.MarkupList = AApplicationBase.Core.MarkupList;

			// Subscribe to any events we need to listen for, e.g. Markup Added.
			this.MarkupList.OnColumnsReordered += this.HandleOnColumnsReordered;
			this.MarkupList.OnRebuild += this.HandleOnRebuild;
            this.MarkupList.OnColumnSelected += this.HandleOnColumnSelected;
            this.MarkupList.OnAnnotationsSelected += this.HandleOnAnnotationsSelected;

            this.MarkupList.OnMarkupListLoadEnd += this.HandleOnMarkupListLoadEnd;
            this.MarkupList.OnAnnotationsAdded += this.HandleAnnotationAdded;
            this.MarkupList.OnAnnotationsDeleted += this.HandleAnnotationsDeleted;
            this.MarkupList.OnAnnotationsUpdated += this.HandleAnnotationsUpdated;
            this.MarkupList.OnStatusOrCheckmarkChange += this.HandleAnnotationsUpdated;
			this.MarkupList.OnBatchStart += this.MarkupList_OnBatchStart;
			this.MarkupList.OnBatchFinish += this.MarkupList_OnBatchFinish;

            // Subscribe to any events which we need
            AApplicationMac.Core.OnGroupAnnotationSelected += this.HandleOnGroupAnnotationSelected;
            AApplicationMac.Core.OnPageLabelChanged += this.AApplicationMac_Core_OnPageLabelChanged;

            // Do little Tweaks, which can't be done in the storyboard
            this.AllowsColumnResizing = true;
            this.AllowsColumnReordering = true;
            this.AllowsMultipleSelection = true;
            this.ColumnAutoresizingStyle = NSTableViewColumnAutoresizingStyle.None;

			this.AutoresizesOutlineColumn = false;

            this.DataSource = new MarkupListDataSource(this.MarkupList);
            this.Delegate = new MarkupListDelegate(this.MarkupList);

			this.BackgroundColor = Constants.MUTED_BLACK;

            AApplicationBase.Core.MarkupPreferenceManager.LoadSettings();

            this.HeaderView = new MarkupTableHeaderView();
        }

		#endregion

		#region Public Events

        /// <summary>
        /// Occurs when row selected.
        /// </summary>
        public event Handler OnRowSelected;

		#endregion

		#region Event Handling

        /// <summary>
        /// Handles the page label changed event of the application.
        /// </summary>
        private void AApplicationMac_Core_OnPageLabelChanged()
        {
            this.Reload();
        }

        /// <summary>
        /// Markups the list handle on batch start.
        /// </summary>
        private void MarkupList_OnBatchStart()
        {
            // Views marked for redraw during a batch are collected here and redrawn once in
            // MarkupList_OnBatchFinish. This list exists only after a batch has started.
            this._viewsNeedingRedraw = new List<NSView>();
            this.BeginUpdates();
            this.InBatchUpdate = true;
            this.IgnoreSelectionChange = true;
        }

        /// <summary>
        /// Markups the list handle on batch finish.
        /// </summary>
        private void MarkupList_OnBatchFinish()
        {
            // Views whose native handle has already been released are skipped, because the list
            // can outlive views that were disposed during the batch.
            foreach (var view in this._viewsNeedingRedraw)
            {
                if (view.Handle != IntPtr.Zero)
                {
                    view.NeedsDisplay = true;
                }
            }

            this.InBatchUpdate = false;
            // EndUpdates can fire SelectionDidChange, so the flag stays set across it and is only
            // cleared afterwards.
            this.IgnoreSelectionChange = true;
            this.EndUpdates();
            this.IgnoreSelectionChange = false;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="MarkupListTable"/> in
        /// batch update.
        /// </summary>
        /// <value>
        /// <c>true</c> if in batch update; otherwise, <c>false</c>.
        /// </value>
        public bool InBatchUpdate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether ignore selection change.
        /// </summary>
        /// <value>
        /// The ignore selection change.
        /// </value>
        public bool IgnoreSelectionChange { get; private set; }

        /// <summary>
        /// Handlers the on group annotation selected.
        /// </summary>
        /// <param name='pAnnotation'>
        /// P annotation.
        /// </param>
        private void HandleOnGroupAnnotationSelected(Annotation pAnnotation)
        {
			// The group member is found in the outline and becomes the only entry in the group
			// selection before the primary annotation switches to it.
			var path = this.MarkupList.MarkupNodes.FindPath(pAnnotation, true);
			if (path != null)
            {
		        var node = this.MarkupList.MarkupNodes.GetChildNode(path);
		        if (node != null)
                {
					AApplicationMac.Core.ActiveDocumentContext.SelectedInGroupAnnotations.Clear();
					AApplicationMac.Core.ActiveDocumentContext.SelectedInGroupAnnotations.Add(node);
	                AApplicationMac.Core.DoAnnotationPrimarySwitch(pAnnotation);
                }
            }
        }

        /// <summary>
        /// Selects all.
        /// </summary>
        /// <param name='sender'>
        /// Sender.
        /// </param>
        [Export("selectAll:")]
        public void SelectAll(NSObject sender)
        {
            AApplicationMac.Core.FeatureManager["SelectAll"].Execute(null, EventArgs.Empty);
        }

        /// <summary>
        /// Validates the proposed first responder.
        /// </summary>
        /// <returns>
        /// <c>true</c>, if proposed first responder was validated, <c>false</c> otherwise.
        /// </returns>
        /// <param name='responder'>
        /// Responder.
        /// </param>
        /// <param name='theEvent'>
        /// The event.
        /// </param>
        [Export("validateProposedFirstResponder:forEvent:")]
        public bool ValidateProposedFirstResponder(NSResponder responder, NSEvent theEvent)
        {
            return true;
        }

        /// <summary>
        /// Handle a right click event
        /// </summary>
        /// <param name="theEvent">The right click event</param>
        /// <returns>The context menu to show</returns>
        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
            CGPoint point = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            nint rowIndex = this.GetRow(point);
            nint columnIndex = this.GetColumn(point);

            NSTableColumn[] tcs = this.TableColumns();

            // GetColumn returns -1 when the click is outside every column. In that case, or when
            // the row is not a markup node, the base menu is used.
            if (tcs.Length > columnIndex && columnIndex >= 0)
            {
                var column = tcs[(long)columnIndex] as TableColumn;
                var node = this.ItemAtRow(rowIndex) as IAnnotationNode;

                if (node != null)
                {

				    // Don't deselect the current rows if right clicking a row which is already selected.

					bool pKeepExisting = false;
					// A right click inside a multi-row selection keeps that selection. A right
					// click elsewhere, or on the only selected row, replaces the selection with
					// that row.
					if (this.SelectedRowCount > 1 && this.SelectedRows.Contains((nuint)(uint)rowIndex))
				    {
					    pKeepExisting = true;
				    }

					this.SelectRow(rowIndex, pKeepExisting);

                    return this.GetContextMenu((int)rowIndex, node, column.MarkupColumn);
                }
            }

            return base.MenuForEvent(theEvent);
        }
        
        /// <summary>
        /// Gets the context menu.
        /// </summary>
        /// <returns>
        /// The context menu.
        /// </returns>
        /// <param name='pSelectedRow'>
        /// P selected row.
        /// </param>
        /// <param name='pNode'>
        /// P node.
        /// </param>
        /// <param name='pColumn'>
        /// P column.
        /// </param>
        private NSMenu GetContextMenu(int pSelectedRow, IAnnotationNode pNode, AMarkupColumn pColumn)
        {
            IMenuWindow menu = Redline.Factory.GetContextMenu();

            List<IMenuItem> items = this.GetContextMenuItems(pSelectedRow, pNode, pColumn);
            foreach (IMenuItem item in items)
            {
                menu.BBMenu.AddMenuItem(item);
            }

            // The menu wrapper is kept in a field so it stays referenced after this method returns
            // the native NSMenu.
            this.m_oContextMenu = menu;

            // The menu from Factory.GetContextMenu must be a NativeMenu, or this cast throws.
            return ((NativeMenu)menu).Menu;
        }

        /// <summary>
        /// Gets the context menu items.
        /// </summary>
        /// <returns>
        /// The context menu items.
        /// </returns>
        /// <param name='pSelectedRow'>
        /// P selected row.
        /// </param>
        /// <param name='pNode'>
        /// P node.
        /// </param>
        /// <param name='pColumn'>
        /// P column.
        /// </param>
        private List<IMenuItem> GetContextMenuItems(int pSelectedRow, IAnnotationNode pNode, AMarkupColumn pColumn)
        {
            List<IAnnotationNode> nodes = this.GetSelectedAnnotationNodes();
            List<IMenuItem> items = new List<IMenuItem>();

            var featureManager = AApplicationMac.Core.FeatureManager;
            // Copy to clipboard should be first in the list for every column
            string copyString = pColumn.GetStringValue(pNode);
			IMenuItem itemCopy = Redline.Factory.GetMenuItem(
                            string.Format(Resources.CopyX, copyString),
							ResourcesMac.Copy,
                            null,
                            (sender, e) => 
			             {
							AApplicationMac.Core.PlatformFactory.GetPasteboard().SetText(copyString);
                            });
            items.Add(itemCopy);

            IMenuItem itemCollapse = Redline.Factory.GetMenuItem(Resources.StrCollapse, string.Empty, null, this.CollapseSelectedRows);
            IMenuItem itemExpand = Redline.Factory.GetMenuItem(Resources.StrExpand, string.Empty, null, this.ExpandSelectedRows);

            if (this.IsItemExpanded(pNode as MacAnnotationNode))
            {
                items.Add(itemCollapse);
            }
            else if (pNode.Children.Count > 0)
            {
                items.Add(itemExpand);
            }
              
			// if the user doesn't have a reply selected
		    if (!AApplicationMac.Core.AnnotationPropertyProvider.ReplySelected())
		    {
				items.Add(featureManager["Markup.Group"].BuildMenuItemAllowInvisible());
			    items.Add(featureManager["Markup.UnGroup"].BuildMenuItemAllowInvisible());
		    }
            
			items.Add(Redline.Factory.GetMenuSeparator());

            // Action Items, Layer & Lock for all
            items.Add(AApplicationMac.Core.MenuManager.GetLayerMenuItem());
			IMenuItem itemLock = featureManager["Markup.ToggleLock"].BuildMenuItem();
            items.Add(itemLock);
            items.Add(Redline.Factory.GetMenuSeparator());

            // Reply + slash
            IMenuItem itemReply = featureManager["Markup.Reply"].BuildMenuItem();
            items.Add(itemReply);
			items.Add(AApplicationMac.Core.MenuManager.GetSetStatusMenuItem());

            // Checked for All and when selection are all one type
            IMenuItem itemCheck = featureManager["Markup.Check"].BuildMenuItem();
			IMenuItem itemUncheck = featureManager["Markup.Uncheck"].BuildMenuItem();

            // Check is offered when all active markups are unchecked or mixed, and Uncheck when all
            // are checked or mixed. A mixed selection shows both.
            CheckState checkable = AApplicationMac.Core.AnnotationPropertyManager.GetCheckState(AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotations);
            if (checkable == CheckState.Unchecked || checkable == CheckState.Indeterminate)
			{
                items.Add(itemCheck);
			}

            if (checkable == CheckState.Indeterminate || checkable == CheckState.Checked)
			{
                items.Add(itemUncheck);
			}
          
            // Set all to locked if not all are locked
            IAnnotationNode first = nodes.FirstOrDefault();
            // With an empty selection the lock item shows Off. If any selected node's locked state
            // differs from the first one, the item shows Mixed.
            itemLock.State = first != null ? GetState(first.Annotation.Locked) : MenuItemStateEnu.Off; // if there are more than 1 and any are not locked
            foreach (IAnnotationNode node in nodes)
            {
                if (itemLock.State != this.GetState(node.Annotation.Locked))
                {
                    itemLock.State = MenuItemStateEnu.Mixed;
                }
            }

            // Delete and Properties
            items.Add(Redline.Factory.GetMenuSeparator());
            IMenuItem itemDelete = featureManager["Delete"].BuildMenuItem();
            items.Add(itemDelete);

            var itemTab = featureManager["ShowPropertiesTab"].BuildMenuItem();
            items.Add(itemTab);
            return items;
        }

		/// <summary>
		/// Gets the state.
		/// </summary>
		/// <returns>
		/// The state.
		/// </returns>
		/// <param name='pOn'>
		/// If set to <c>true</c> p on.
		/// </param>
		private MenuItemStateEnu GetState(bool pOn)
		{
			MenuItemStateEnu state = MenuItemStateEnu.Off;
			if (pOn)
			{
				state = MenuItemStateEnu.On;
			}

			return state;
		}

        /// <summary>
        /// Gets the selected annotation nodes.
        /// </summary>
        /// <returns>
        /// The selected annotation nodes.
        /// </returns>
        public List<IAnnotationNode> GetSelectedAnnotationNodes() 
        {
            List<IAnnotationNode> nodes = new List<IAnnotationNode>();

            for (int i = 0; i < this.SelectedRowCount; i++) 
            {
                // SelectedRows is copied to an array on every pass, so the loop costs roughly the
                // square of the selection size. Rows that are sections are skipped.
                nuint[] array = this.SelectedRows.ToArray();
                var node = this.ItemAtRow((nint)array[i]) as MacAnnotationNode;

                if (node != null)
                {
                    nodes.Add(node);
                }
            }

            return nodes;
        }

		#endregion

        /// <summary>
        /// Add reply To Selected node
        /// </summary>
        public void AddReplyTo()
        {
            if (this.SelectedRows != null && this.SelectedRows.Count == 1)
            {
                var node = this.ItemAtRow(this.SelectedRow) as MacAnnotationNode;
                if (node != null)
                {
					this.MarkupList.AddReply(node.Annotation);
                }
            }
        }
    
        /// <summary>
        /// Expands the selected rows.
        /// </summary>
        /// <param name='sender'>
        /// Sender.
        /// </param>
        /// <param name='e'>
        /// E.
        /// </param>
        private void ExpandSelectedRows(object sender, EventArgs e) 
        {
            this.ExpandCollapseSelectedRows(true);
        }

        /// <summary>
        /// Expands the or collapses the selected rows.
        /// </summary>
        /// <param name='pExpand'>
        /// True to expand, false to collapse.
        /// </param>
        private void ExpandCollapseSelectedRows(bool pExpand)
        {
            for (int i = 0; i < this.SelectedRowCount; i++)
            {
                nuint[] array = this.SelectedRows.ToArray();
                var node = this.ItemAtRow((nint)array[i]);
                if (pExpand)
                {
                    this.ExpandItem(node);
                }
                else
                {
                    this.CollapseItem(node);
                }
            }
        }

        /// <summary>
        /// Collapses the selected rows.
        /// </summary>
        /// <param name='sender'>
        /// Sender.
        /// </param>
        /// <param name='e'>
        /// E.
        /// </param>
        private void CollapseSelectedRows(object sender, EventArgs e)
        {
            this.ExpandCollapseSelectedRows(false);
        }

        /// <summary>
        /// Gets or sets a value indicating whether markup list is selecting an active annotation.
        /// </summary>
        /// <value>
        /// True if selecting active annotations; otherwise, false.
        /// </value>
        public bool SelectingActiveAnnotations { get; set; }

        /// <summary>
        /// Expands all all sections and annotations.
        /// </summary>
        public void ExpandAll() 
        {
            this.ExpandItem(null, true);                
        }

        /// <summary>
        /// Collapses all all sections and annotations.
        /// </summary>
        public void CollapseAll() 
        {
            this.CollapseItem(null, true);
        }

        /// <summary>
        /// Selects the next markup.
        /// </summary>
        public void SelectNextMarkup() 
        {
            if (this.SelectedRows.Count > 0)
            {
                // LastIndex is the highest selected row. Section rows are skipped going down; past
                // the last row the selection stays as it is.
                int index = (int)this.SelectedRows.LastIndex + 1;
                var node = this.ItemAtRow(index);
                while (node is MacSectionNode)
                {
                    ++index;
                    node = this.ItemAtRow(index);
                }

                if (index < this.RowCount)
                {
                    this.SelectRow(index, false);
                }
            }
        }

        /// <summary>
        /// Selects the previous markup.
        /// </summary>
        public void SelectPreviousMarkup() 
        {
            if (this.SelectedRows.Count > 0)
            {
                // FirstIndex is the lowest selected row. Section rows are skipped going up; before
                // the first row the selection stays as it is.
                int index = (int)this.SelectedRows.FirstIndex - 1;
                var node = this.ItemAtRow(index);
                while (node is MacSectionNode)
                {
                    --index;
                    node = this.ItemAtRow(index);
                }

                if (index >= 0)
                {
                    this.SelectRow(index, false);
                }
            }
        }

		#region Private Members

		/// <summary>
		/// Handlers the on markup list load end.
		/// </summary>
		private void HandleOnMarkupListLoadEnd()
		{
		}

        /// <summary>
        /// Expands the sections.
        /// </summary>
        private void ExpandOnOpen() 
		{
            var markupNodes = this.MarkupList.MarkupNodes.GetNodes();
            foreach (var node in markupNodes)
            {
                var macNode = node as MacSectionNode;
                this.ExpandItem(macNode);
            }
        }

        /// <summary>
        /// Handlers the on annotations selected.
        /// </summary>
        /// <param name='pPaths'>
        /// P paths.
        /// </param>
        private void HandleOnAnnotationsSelected(List<IndexPath> pPaths)
        {
            // Selection can be reported from outside the main thread. Row selection and scrolling
            // are AppKit calls, so they are marshalled to the main thread.
            MainThreadInvoker.ExecuteOnMainThread(() => 
			{
				this.SelectAnnotationRows(pPaths);
                int[] indexes = this.GetIndexes(pPaths);
                if (indexes.Length > 0)
                {
                    // The row of the first path is scrolled into view, not the topmost selected
                    // row.
                    this.ScrollRowToVisible(indexes[0]);
                }
            }, false);
        }
        
        /// <summary>
        /// Gets the indexes.
        /// </summary>
        /// <returns>
        /// The indexes.
        /// </returns>
        /// <param name='pPaths'>
        /// P paths.
        /// </param>
        private int[] GetIndexes(List<IndexPath> pPaths)
        {
            int[] indexes = new int[pPaths.Count];
            for (int i = 0; i < pPaths.Count; i++)
            {
                indexes[i] = this.RowForIndexPath(pPaths[i]);
            }

            return indexes;
        }

        /// <summary>
        /// Selects the annotations' rows.
        /// </summary>
        /// <param name='pPaths'>
        /// The index paths of the selected annotations
        /// </param>
        private void SelectAnnotationRows(List<IndexPath> pPaths)
        {
            // While this flag is set, SelectionDidChange does not jump the page or refresh the
            // canvas, so selecting rows to match markups does not loop back into selecting
            // markups.
            this.SelectingActiveAnnotations = true;
			this.ExpandSections(pPaths);

            int[] indexes = this.GetIndexes(pPaths);

            this.SelectRows(NSIndexSet.FromArray(indexes), false);
            this.SelectingActiveAnnotations = false;
        }

        /// <summary>
        /// Expands the sections and markups so all selected markups are visible.
        /// </summary>
        /// <param name='pPaths'>
        /// P paths.
        /// </param>
        private void ExpandSections(List<IndexPath> pPaths) 
        {
            for (int i = 0; i < pPaths.Count; i++)
            {
                var path = pPaths[i];
                var node = this.MarkupList.MarkupNodes.GetSection(path.Section) as MacNode;
                this.ExpandItem(node);
                IndexPath childPath = new IndexPath(path.Section, path.Row);
                // Starting at j = 1, each ancestor markup on the path is opened before the path is
                // extended, so the selected markup ends up visible at any depth.
                for (int j = 1; j < path.Rows.Count; j++)
                {
                    var child = this.MarkupList.MarkupNodes.GetChildNode(childPath) as MacNode;
                    this.ExpandItem(child, true);

                    childPath.Rows.Add(path.Rows[j]);
                }
            }
        }

        /// <summary>
        /// Alls the visible children count.
        /// Tells how many children there are to the markupList
        /// </summary>
        /// <returns>
        /// The visible children count.
        /// </returns>
        /// <param name='pNode'>
        /// P node.
        /// </param>
        private int AllVisibleChildrenCount(MacNode pNode) 
        {
            // A leaf or a collapsed node returns early, so descendants are counted only under
            // expanded nodes. For example, an expanded node with 2 children, one of them expanded
            // with 3 children, gives 2 + 3 = 5.
            if (pNode.Children.Count == 0 || !this.IsItemExpanded(pNode))
            {
                return 0;
            }

            int count = 0;
            if (this.IsItemExpanded(pNode))
            {
                count += pNode.Children.Count;
            }

            foreach (var child in pNode.Children)
            {
                count += this.AllVisibleChildrenCount(child as MacNode);
            }

            return count;
        }

        /// <summary>
        /// Rows for index path.
        /// </summary>
        /// <returns>
        /// The for index path.
        /// </returns>
        /// <param name='pPath'>
        /// P path.
        /// </param>
        private int RowForIndexPath(IndexPath pPath) 
        {
            // Rows are counted from 1 because a section header row comes before its first child.
            // For example, with section 0 expanded and holding 3 top-level markups and no open
            // children, the path (section 1, row 0) gives 1 + (3 + 1) = 5.
            int row = 1;
            for (int i = 0; i < pPath.Section; i++) 
            {
                var node = this.MarkupList.MarkupNodes.GetSection(i) as MacNode;
                // AllVisibleChildrenCount only counts children under expanded nodes, so the row is
                // only right after ExpandSections has opened every ancestor of the path.
                row += this.AllVisibleChildrenCount(node) + 1; //plus one for the section header
            }

            MacNode thisNode = null;
            // This section's row within section is greater than 0, so we need to get all the child nodes
            for (int i = 0; i < pPath.Row; i++)
            {
                thisNode = this.MarkupList.MarkupNodes.GetAnnotationNode(pPath.Section, i) as MacNode;
                row += this.AllVisibleChildrenCount(thisNode) + 1;
            }

            row = this.GetChildRow(row, pPath);

            return row;
        }

        /// <summary>
        /// Gets the child row.
        /// </summary>
        /// <returns>
        /// The child row.
        /// </returns>
        /// <param name='pRow'>
        /// P row.
        /// </param>
        /// <param name='pPath'>
        /// P path.
        /// </param>
        private int GetChildRow(int pRow, IndexPath pPath)
        {
            // For each deeper level, every earlier sibling adds its own row plus its visible
            // descendants, and then one more row is added for stepping into the chosen child. For
            // example, Rows [2, 1] adds the subtree of child [2, 0] and then 1.
            var indexPath = new List<int>();
            indexPath.Add(pPath.Rows[0]);
            for (int x = 1; x < pPath.Rows.Count; x++)
            {
                var indexInRow = pPath.Rows[x];
                for (int j = 0; j < indexInRow; j++)
                {
                    indexPath.Add(j);
                    var path = new IndexPath(pPath.Section, indexPath);
                    var child = this.MarkupList.MarkupNodes.GetChildNode(path) as MacNode;
                    pRow += this.AllVisibleChildrenCount(child) + 1;
                    indexPath.RemoveAt(indexPath.Count - 1);
                }

                indexPath.Add(indexInRow);
                pRow++;
            }

            return pRow;
        }

        /// <summary>
        /// Selects the nodes for active annotations.
        /// </summary>
        private void SelectActiveAnnotations() 
        {
            var paths = this.MarkupList.IndexPathsForSelectedAnnotations();
            this.SelectAnnotationRows(paths);
        }
        
        /// <summary>
        /// Markups the list handles the on column selected event
        /// </summary>
        private void HandleOnColumnSelected()
        {
            this.Reload();
        }

        /// <summary>
        /// Reload this instance.
        /// </summary>
        private void Reload() 
        {
            // ClearViewCache disposes every view handed out so far, so it must run before
            // ReloadData asks for new ones. Active annotations are selected again after the
            // reload.
            MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
    			{
    				var nodeDelegate = this.Delegate as MarkupListDelegate;
    				if (nodeDelegate != null)
    				{
    					nodeDelegate.ClearViewCache();
    				}

                    this.ReloadData();
                    this.SelectActiveAnnotations();
                });
        }

        /// <summary>
        /// Markups the list handles the on rebuild event
        /// </summary>
        private void HandleOnRebuild() 
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
			{
				// Reload is asynchronous, so the expansion below can run before the new data is
				// loaded.
				this.BeginUpdates();
    			this.Reload();
    			var nodes = new List<INode>();
                var markupListSection = this.MarkupList.MarkupNodes.GetNodes();
                foreach (var node in markupListSection)
                {
                    nodes.Add(node);
                }

                this.ExpandAllExceptGroups(nodes);

				this.EndUpdates();
            }, false);
            
        }

        /// <summary>
        /// Markups the list handles the on updated event
        /// </summary>
        private void HandleOnMarkupListUpdated()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
			{
				this.Reload();

    			var nodes = new List<INode>();
                var markupListSection = this.MarkupList.MarkupNodes.GetNodes();
                foreach (var node in markupListSection)
                {
                    nodes.Add(node);
                }

                this.ExpandAllExceptGroups(nodes);
            }, false);
        }

        /// <summary>
        /// Handles annotations being added.
        /// </summary>
        /// <param name='pPaths'>
        /// P paths.
        /// </param>
        private void HandleAnnotationAdded(List<IndexPath> pPaths)
        {
			MainThreadInvoker.ExecuteInvokeOnMainThread(() => 
			{
				// If batch update don't begin a new one
				if (!this.InBatchUpdate)
				{
					this.BeginUpdates();
				}

				for (int i = 0; i < pPaths.Count; i++)
                {
                    var path = pPaths[i];
					this.InsertRowsAndParents(path);
				}

				if (!this.InBatchUpdate)
				{
					this.EndUpdates();    
				}
            });
        }

        /// <summary>
        /// Inserts the rows for the path and any missing parents.
        /// </summary>
        /// <param name='pPath'>
        /// P path.
        /// </param>
        private void InsertRowsAndParents(IndexPath pPath) 
        {
            if (pPath != null)
            {
                var node = this.MarkupList.MarkupNodes.GetSection(pPath.Section) as MacNode;
                nint selectedRow = this.RowForItem(node);
                // -1 means the section row is not in the outline yet, so it is inserted before any
                // of its children.
                if (selectedRow == -1)
                {
                    this.InsertItems(NSIndexSet.FromIndex(pPath.Section), null, NSTableViewAnimation.None);
                }

                var indexPath = new List<int>();
                // The path is walked from the top level down so that each missing ancestor is
                // inserted before its child. Each step inserts at most one child.
                for (int i = 0; i < pPath.Rows.Count; i++)
                {
                    indexPath.Add(pPath.Rows[i]);
                    var path = new IndexPath(pPath.Section, indexPath);
                    node = this.MarkupList.MarkupNodes.GetParentFromPath(path) as MacNode;
                    selectedRow = this.RowForItem(node);

                    var child = this.MarkupList.MarkupNodes.GetChildNode(path) as MacNode;
                    nint childRow = this.RowForItem(child);
                    if (childRow == -1)
                    {
                        this.InsertItems(NSIndexSet.FromIndex(pPath.Rows[i]), node, NSTableViewAnimation.None);
                        // The parent is reloaded and redrawn so that its own cells, such as a
                        // child count, show the new total.
                        this.ReloadItem(node);
						this.RedrawRow(node);
                        // Sections are expanded after an insert so a new markup is visible. Deeper
                        // parents keep whatever expand state they had.
                        if (node is MacSectionNode)
                        {
                            this.ExpandItem(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles annotations being deleted.
        /// </summary>
        /// <param name='pPaths'>
        /// P paths.
        /// </param>
        /// <param name='pParent'>
        /// P parent.
        /// </param>
        private void HandleAnnotationsDeleted(List<IndexPath> pPaths, INode pParent)
        {
            MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
            {
				try
				{
					// Selection changes caused by removing rows are not passed on to
					// SetSelectedInGroupAnnotations or JumpToSelection. The finally block clears
					// the flag even if a removal throws.
					this.IgnoreSelectionChange = true;
					if (!this.InBatchUpdate)
					{
						this.BeginUpdates();
					}

					for (int i = 0; i < pPaths.Count; i++)
					{
						var path = pPaths[i];
						if (path != null)
						{
							// Only the last index of the path is removed, relative to pParent, so
							// every path in the list must share that parent. Several paths are
							// removed one by one, so each index must already allow for the rows
							// removed before it.
							int[] rows = new int[] { path.Rows[path.Rows.Count - 1] };
							var indexSet = NSIndexSet.FromArray(rows);
							this.RemoveItems(indexSet, pParent as MacNode, NSTableViewAnimation.None);

							// There are no more annotations in this parent, so the section is now empty, so
							// remove the section
							if (pParent is MacSectionNode && pParent.Children.Count == 0)
							{
								this.RemoveItems(NSIndexSet.FromIndex(path.Section), null, NSTableViewAnimation.None);
							}
							else if(pParent is ISectionNode || this.MarkupList.MarkupNodes.FindPath(pParent as IAnnotationNode, true) != null)
							{
								// We remove the annotation from it's parent list, but we must still reload the
								// parents row for data changes, such as an updated count.
								this.ReloadRow(pParent as MacNode);
							}
						}
					}

					if (!this.InBatchUpdate)
					{
						this.EndUpdates();
					}
				}
				finally
				{
					this.IgnoreSelectionChange = false;
				}
            });
        }

        /// <summary>
        /// Handles annotations being updated.
        /// </summary>
        /// <param name='pPaths'>
        /// The index paths of the updated annotations.
        /// </param>
        private void HandleAnnotationsUpdated(List<IndexPath> pPaths) 
        {
            // This needs to be invoked on the main thread since it happens as a result of a network thread under certain circumstances.
            MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
            {
				if (!this.InBatchUpdate)
				{
					this.BeginUpdates();
				}

				for (int i = 0; i < pPaths.Count; i++)
				{
					var path = pPaths[i];
                    if (path != null)
                    {
                        var child = this.MarkupList.MarkupNodes.GetChildNode(path) as MacNode;
                        var parent = this.MarkupList.MarkupNodes.GetParentFromPath(path) as MacNode;

						// RowForItem returns -1 for an item that is not currently shown, such as
						// one under a collapsed parent. Those markups only get their parent and
						// section redrawn.
						int index = (int)this.RowForItem(child);
						if (index != -1)
						{
							// If the height changed, redraw the entire table for the updated markup
							nfloat height = this.Delegate.GetRowHeight(this, child);
							var columnsView = this.GetView(0, this.RowForItem(child), false);
							nfloat oldHeight = columnsView == null ? 0 : columnsView.Frame.Height;
							if (height != oldHeight)
							{
								// Reload clears the view cache and reloads all data, which also
								// happens inside a batch. It is the only way used here to pick up
								// a changed row height.
								this.Reload();
							}
							else
							{
								this.RedrawRow(child);
							}
						}

						if (parent != null)
						{
							this.RedrawRow(parent);

							// The parent could actually the section
							var section = this.MarkupList.MarkupNodes.GetSection(path.Section) as MacNode;
							if (section != parent)
							{
								this.RedrawRow(section);
							}
						}
					}
				}

				if (!this.InBatchUpdate)
				{
					this.EndUpdates();
				}
            });
        }

        /// <summary>
        /// Redraws the row.
        /// </summary>
        /// <param name='pNode'>
        /// P node.
        /// </param>
        private void RedrawRow(MacNode pNode) 
        {
            NSTableColumn[] columns = this.TableColumns();
            var index = (int)this.RowForItem(pNode);
            if (index != -1)
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    // GetView with true makes the view if it is missing, so a row that is visible
                    // always gets its cells refreshed.
                    var view = this.GetView(i, index, true);
                    if (view is SectionHeaderView)
                    {
                        var header = view as SectionHeaderView;
						// The section header shows the count of the node's direct children only,
						// not of nested children.
						header.Number = pNode.Children.Count.ToString();
                    }

					if (view is ColumnSectionView)
					{
						((ColumnSectionView)view).ResetSectionString();
					}

                    if (view != null)
                    {
                        // During a batch, NeedsDisplay is deferred to MarkupList_OnBatchFinish.
                        // The Contains check keeps each view from being added twice.
                        if (this.InBatchUpdate)
                        {
                            // Add the view for later action.
                            if (!this._viewsNeedingRedraw.Contains(view))
							{
								this._viewsNeedingRedraw.Add(view);                            
							}
                        }
                        else
                        {
                            view.NeedsDisplay = true;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Reloads a single row.
		/// </summary>
		/// <param name="pNode">PNode.</param>
        private void ReloadRow(MacNode pNode)
        {
            var row = (int)this.RowForItem(pNode);
            if (row != -1)
            {
                var indices = NSIndexSet.FromArray(new int[]{row});

				NSTableColumn[] columns = this.TableColumns();
				int[] columnIndices = new int[columns.Length];
				for (int i = 0; i < columns.Length; i++)
				{
					columnIndices[i] = i;
				}

                // Reloading the row's data for every column index and then reloading the item
                // picks up both cell content and changes to the item's children.
                this.ReloadData(indices, NSIndexSet.FromArray(columnIndices));
                this.ReloadItem(pNode);
            }
        }

        /// <summary>
        /// Expands all except groups.
        /// </summary>
        /// <param name='pNodes'>
        /// The nodes.
        /// </param>
        private void ExpandAllExceptGroups(List<INode> pNodes)
        {
            foreach (var node in pNodes)
            {
                // Do not expand Groups as groups are already expanded when added
                if (!(node is IGroupNode) &&
                    !(node is ISubGroupNode))
                {
                    this.ExpandItem(node as MacNode);
                    this.ExpandAllExceptGroups(node.Children);
                }
            }
        }

        /// <summary>
        /// Handlers the on columns reordered.
        /// </summary>
        private void HandleOnColumnsReordered()
        {
            MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
			{
				if (this.ColumnsNeedReload())
				{
					this.BeginUpdates();
    				// The throwaway column is never added to the table. It is only used as the
    				// outline column while the real columns are removed.
    				var tableColumn = new NSTableColumn("dummy");
    				this.OutlineTableColumn = tableColumn;
                    // Every row is removed while the outline column points at a throwaway column,
                    // so no row view is left bound to a column that is about to be removed.
                    var indexSet = NSIndexSet.FromNSRange(new NSRange(0, this.RowCount));
                    this.RemoveRows(indexSet, NSTableViewAnimation.None);

    				var tableColumns = this.TableColumns();
    				foreach (var tc in tableColumns)
    				{
    					this.RemoveColumn(tc);
    				}

    				this.Reload();
    				this.AddColumns();

    				// After AddColumns the first visible column becomes the outline column again,
    				// matching what DidDragTableColumn does after a drag.
    				tableColumn = this.TableColumns()[0];
    				this.OutlineTableColumn = tableColumn;
                    this.Reload();
					this.EndUpdates();
				}
			});
        }

        /// <summary>
        /// Columnses the need reload.
        /// </summary>
        /// <returns>
        /// The need reload.
        /// </returns>
        private bool ColumnsNeedReload()
        {
            var columns = this.MarkupList.GetVisibleColumns();
            var tableCols = this.TableColumns();

            // Column identity is compared by position using SerializationKey against the column
            // Title. Any change in count or order means a full rebuild.
            if (columns.Count != tableCols.Length)
            {
                return true;
            }

            for (int i = 0; i < tableCols.Length; i++)
            {
                if (columns[i].SerializationKey != tableCols[i].Title)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the columns.
        /// </summary>
        private void AddColumns() 
        {
            var columns = this.MarkupList.GetVisibleColumns();

            int i = 0;
            foreach (var column in columns)
            {
				this.AddMarkupColumn(column, i);
				i++;
            }
        }

        /// <summary>
        /// Adds the markup column.
        /// </summary>
        /// <returns>
        /// The markup column.
        /// </returns>
        /// <param name='pColumn'>
        /// P column.
        /// </param>
        private NSTableColumn AddMarkupColumn(AMarkupColumn pColumn, int pIndex) 
        {
            // The column Title carries SerializationKey, which ColumnsNeedReload compares with the
            // visible columns.
            var tableColumn = new TableColumn(pColumn.SerializationKey, pColumn);
            this.AddColumn(tableColumn);

            var visCols = this.MarkupList.GetVisibleColumns();
            int selectedIndex = visCols.IndexOf(this.MarkupList.SelectedColumn);
            // The header cell of the selected column is marked, so the sort indicator survives a
            // column rebuild.
            if (selectedIndex == pIndex)
            {
                var cell = tableColumn.HeaderCell as HeaderCell;
                cell.Selected = true;
            }

            return tableColumn;
        }

        /// <summary>
        /// Raises the table row selected event
        /// </summary>
        public void DoRowSelected()
        {
            if (this.OnRowSelected != null)
            {
                this.OnRowSelected();
            }
        }
        #endregion

		#region MarkupList


		/// <summary>
        /// Gets the markup list the table view will bind to
        /// </summary>
        /// <value>
        /// The markup list.
        /// </value>
        public MarkupList MarkupList { get; private set; }

        /// <summary>
        /// Data Source for the MarkupList
        /// </summary>
        private class MarkupListDataSource : NSOutlineViewDataSource
		{
			/// <summary>
			/// Initializes a new instance of the MarkupListTable.MarkupListDataSource class.
			/// </summary>
			/// <param name="pMarkupList">The markup list to display data from</param>
			public MarkupListDataSource(MarkupList pMarkupList)
			{
				this.MarkupList = pMarkupList;
			}

			/// <summary>
			/// Gets the markup list the table view will bind to
			/// </summary>
			/// <value>
			/// The markup list.
			/// </value>
			private MarkupList MarkupList { get; set; }

			/// <summary>
			/// Get the annotations/sections based on child index and parent
			/// </summary>
			/// <param name="outlineView">The outline view</param>
			/// <param name="childIndex">Index of the child</param>
			/// <param name="item">The parent node</param>
			/// <returns>Section if parent is null, else Child annotation</returns>
			public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
			{
				var parent = item as MacNode;

				// A null parent means the top level, whose children are sections. Any other item
				// must be a MacNode, or the Children access fails.
				return item == null ? this.MarkupList.MarkupNodes.GetSection((int)childIndex) as MacSectionNode : parent.Children[(int)childIndex] as MacNode;
			}

			/// <summary>
			/// Determines if this node can expanded
			/// </summary>
			/// <param name="outlineView">The outline view</param>
			/// <param name="item">The parent</param>
			/// <returns>True if the node has children</returns>
			public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
			{
				var parent = item as MacNode;
				if (parent != null && parent.Children.Count > 0)
				{
					return true;
				}

				return false;
			}

			/// <summary>
			/// Gets the children for markup list.
			/// </summary>
			/// <param name="outlineView">The outline view</param>
			/// <param name="item">The parent</param>
			/// <returns>Number of sections if the parent is null, else it is the number of children under the parent</returns>
			public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
			{
				var parent = item as MacNode;
				if (parent == null)
				{
					return this.MarkupList.MarkupNodes.Count;
				}

				return parent.Children.Count;
			}
		}

		#endregion

        /// <summary>
        /// Table view which binds to the MarkupList data for the MarkupListWindow
        /// </summary>
        private class MarkupListDelegate : NSOutlineViewDelegate
		{
			/// <summary>
			/// The table cell identifier used for reusing table view cells
			/// </summary>
			private const string TableCellIdentifier = "TableCellIdentifier";

            /// <summary>
            /// Contains the views for ColumnView in the tableview in order to dispose of them when the tableview is reloading
            /// Address a memory leak issue
            /// </summary>
            private List<NSView> columnViews = new List<NSView>();

			/// <summary>
			/// Initializes a new instance of the MarkupListTable.MarkupListDelegate class the markupList.
			/// </summary>
			/// <param name="pMarkupList">P markup list.</param>
			public MarkupListDelegate(MarkupList pMarkupList)
			{
				this.MarkupList = pMarkupList;
			}

			/// <summary>
			/// Gets the markup list.
			/// </summary>
			/// <value>
			/// The markup list.
			/// </value>
			private MarkupList MarkupList { get; set; }

            /// <summary>
            /// Clears the view cache.
            /// </summary>
            public void ClearViewCache()
            {
                foreach (var view in this.columnViews)
                {
                    view.Dispose();
                }

                this.columnViews.Clear();
            }

			/// <summary>
			/// Gets the view for a given column and item
			/// </summary>
			/// <param name="outlineView">The outline view</param>
			/// <param name="tableColumn">The table Column of the view</param>
			/// <param name="item">The data item</param>
			/// <returns>
			/// the view to show
			/// </returns>
			public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
			{
				MacSectionNode section = item as MacSectionNode;
				var column = (tableColumn as TableColumn).MarkupColumn;
				if (section != null)
				{
					// Section rows get a header view in the first column and a per-column section
					// view in every other column.
					if (!this.IsFirstColumn(outlineView, tableColumn))
					{
						var view = new ColumnSectionView(section, column);
                        this.columnViews.Add(view);
						return view;
					}

					var header = new SectionHeaderView(section.Column, section.GetFirstChild(), section.Children.Count);
                    this.columnViews.Add(header);
					return header;
				}
				else
				{
					// Every view returned is added to columnViews, including reused ones.
					// ClearViewCache disposes them all, so a later reload must not reuse a view
					// that was disposed.
					ColumnView view = outlineView.MakeView(TableCellIdentifier, this) as ColumnView;
					var node = item as MacAnnotationNode;
					if (view == null)
					{
						view = new ColumnView();
						view.Identifier = TableCellIdentifier;
					}
					view.Annotation = node;
					view.Column = column;
					// Only the cell in the current outline column is marked as primary, so it
					// follows a column drag.
					view.IsPrimaryColumn = outlineView.OutlineTableColumn == tableColumn;
                    this.columnViews.Add(view);
					return view;
				}
			}

			/// <summary>
			/// Determines whether the tableColumn is first column of the outlineView.
			/// </summary>
			/// <returns>
			/// <c>true</c> if this instance is first column the specified outlineView tableColumn; otherwise, <c>false</c>.
			/// </returns>
			/// <param name='outlineView'>
			/// Outline view.
			/// </param>
			/// <param name='tableColumn'>
			/// Table column.
			/// </param>
			private bool IsFirstColumn(NSOutlineView outlineView, NSTableColumn tableColumn) 
			{
				var cols = outlineView.TableColumns();
				// Columns are matched by Identifier, so two columns sharing an identifier would
				// both count as first.
				return tableColumn.Identifier == cols[0].Identifier;
			}

			/// <summary>
			/// Notifies the delegate that the user clicked a table column header.
			/// </summary>
			/// <param name='outlineView'>
			/// The outline view.
			/// </param>
			/// <param name='tableColumn'>
			/// The table column.
			/// </param>
			public override void DidClickTableColumn(NSOutlineView outlineView, NSTableColumn tableColumn)
			{
				// sorting
				MarkupList.ColumnSelected((tableColumn as TableColumn).MarkupColumn);
				var cols = outlineView.TableColumns();
				foreach (var col in cols)
				{
					var cell = col.HeaderCell as HeaderCell;
					cell.Selected = false;
				}

				var headerCell = tableColumn.HeaderCell as HeaderCell;
				headerCell.Selected = true;
				headerCell.Ascending = MarkupList.SortAscending;

				outlineView.HeaderView.NeedsDisplay = true;
			}

			/// <summary>
			/// Handles the user dropping the column into another location
			/// </summary>
			/// <param name='outlineView'>
			/// Outline view.
			/// </param>
			/// <param name='tableColumn'>
			/// Table column.
			/// </param>
			public override void DidDragTableColumn(NSOutlineView outlineView, NSTableColumn tableColumn)
			{
				// Make the first column the outline column
				var firstColumn = outlineView.TableColumns()[0];
				// After a drag, the column now in position 0 becomes the outline column, so the
				// disclosure triangles stay at the left edge.
				outlineView.OutlineTableColumn = firstColumn;

				// Tell the markup list about the new column position
				this.MarkupList.MoveColumn((tableColumn as TableColumn).MarkupColumn, (int)outlineView.FindColumn(new NSString(tableColumn.Identifier)));
                (outlineView as MarkupListTable).Reload();
			}

			/// <summary>
			/// Ons the row height.
			/// </summary>
			/// <returns>
			/// The row height.
			/// </returns>
			/// <param name='outlineView'>
			/// Outline view.
			/// </param>
			/// <param name='item'>
			/// Item.
			/// </param>
			public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
			{
				if (item is MacSectionNode)
				{
					return MarkupListTable.SECTION_HEIGHT;
				}

				var node = item as MacAnnotationNode;

				var columns = this.MarkupList.GetVisibleColumns();
				int height = MarkupListTable.ROW_HEIGHT;
				bool first = true;
				foreach (var column in columns)
				{
					// Each column's own height gets 4 added, and ROW_HEIGHT is the minimum. The
					// first column is marked, which may give it a different height.
					int tempHeight = column.GetHeight(node, first) + 4;

                    if (height < tempHeight)
                    {
                        height = tempHeight;
                    }

				    first = false;
				}

				return height;
			}

			/// <summary>
			///  Process Expansion of rows on full row selection
			/// </summary>
			/// <param name="outlineView">The Table View</param>
			/// <param name="item">The selected item/node</param>
			/// <returns>False for sections toggled by the click, otherwise true</returns>
			public override bool ShouldSelectItem(NSOutlineView outlineView, NSObject item)
			{
				// A plain click on a section toggles it open or closed instead of selecting it.
				// Holding Shift lets sections be selected.
				if (item is MacSectionNode &&
                   !AApplicationMac.Core.InputManager.SHIFTDown)
				{
					if (outlineView.IsItemExpanded(item))
					{
						outlineView.CollapseItem(item);
					}
					else
					{
						outlineView.ExpandItem(item);
					}

					return false;
				}

				return true;
			}

			/// <summary>
			/// Row View for Item
			/// </summary>
			/// <param name="outlineView">Outline View Table</param>
			/// <param name="item">Item/Node</param>
			/// <returns>RowView from Item</returns>
			public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
			{
				return new RowView();
			}

            /// <summary>
            /// Disposes a removed row view.
            /// </summary>
            /// <param name="outlineView">The outline view</param>
            /// <param name="rowView">The removed row view</param>
            /// <param name="row">The row</param>
            public override void DidRemoveRowView(NSOutlineView outlineView, NSTableRowView rowView, nint row)
            {
                // Row views made in RowViewForItem are disposed as soon as AppKit removes them.
                rowView.Dispose();
            }

			/// <summary>
			/// Columns the did resize.
			/// </summary>
			/// <param name='notification'>
			/// Notification.
			/// </param>
			public override void ColumnDidResize(Foundation.NSNotification notification)
			{
				// The new width is written back to the markup column, and the table reloads so
				// cells are rebuilt at that width.
				var column = notification.UserInfo[new NSString("NSTableColumn")] as TableColumn;
				column.MarkupColumn.SetWidth((int)column.Width);

				var tableView = notification.Object as MarkupListTable;// Needed to redraw the columns                          
				tableView.Reload();
			}

			/// <summary>
			/// Selections the did change.
			/// </summary>
			/// <param name='notification'>
			/// Notification.
			/// </param>
			public override void SelectionDidChange(Foundation.NSNotification notification)
			{
				// If ignoring selection change or if selection change is the result of switching active annotations, don't do anything
				var table = notification.Object as MarkupListTable;
                // The group selection is updated unless changes are being ignored. The page jump
                // and canvas refresh are also skipped while active annotations are being selected
                // from the document side.
                if (!table.IgnoreSelectionChange)
				{
				    this.SetSelectedInGroupAnnotations(table);   
				}

				if (!table.SelectingActiveAnnotations && !table.IgnoreSelectionChange)
				{
					this.JumpToSelection(table);
				    (AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas).Refresh();
				}

                // OnRowSelected fires for every selection change, including ones that are ignored
                // or set from code.
                table.DoRowSelected();
			}

            /// <summary>
            /// Determines whether is cloud plus the specified pAnnotation.
            /// </summary>
            /// <param name="pAnnotation">P annotation.</param>
            /// <returns>Bool value</returns>
            private bool IsCloudPlus(Annotation pAnnotation)
            {
                var cloudPlus = pAnnotation as AnnotationFreeText;

                return cloudPlus != null && cloudPlus.IsValidCloud9();
            }

			/// <summary>
			/// Sets the selected in group annotations.
			/// </summary>
			/// <param name='pTableView'>
			/// P table view.
			/// </param>
			private void SetSelectedInGroupAnnotations(MarkupListTable pTableView) 
			{
				if (pTableView.SelectedRows.Count > 0)
				{
				    var selected = new SelectedInGroupAnnotations();

				    Annotation primary = null;
				    foreach (int index in pTableView.SelectedRows)
				    {
					    // Plain markups are only kept when every selected one has the same group
					    // parent. Any other row, or a different parent, clears the group
					    // selection.
					    if (pTableView.ItemAtRow(index) is MacAnnotationNode && !(pTableView.ItemAtRow(index) is IGroupNode))
					    {
						    AnnotationMarkup currentAnnotation = ((MacAnnotationNode)pTableView.ItemAtRow(index)).AnnNode.Annotation;
							if (primary == null)
							{
								//	pPrimaryAnnotation must be set before IsGrouped();
							    primary = this.GetGroupedParent(currentAnnotation);
							}

						    if (currentAnnotation.IsGrouped && primary == GetGroupedParent(currentAnnotation))  // group member of the same parent
						    {
							    // Skip adding measure count to the selected list
							    // Skip adding annots that belong to Cloud9
							    if (!selected.Contains(((MacAnnotationNode)pTableView.ItemAtRow(index)).Annotation) && !(currentAnnotation is AnnotationMeasureCount) &&
                                    !IsCloudPlus(primary))
							    {
								    selected.Add(((MacAnnotationNode)pTableView.ItemAtRow(index)));
							    }
						    }
						    else
						    {
							    this.ClearSelectedGroupAnnotations();
							    return;
						    }
					    }
                        else if (pTableView.ItemAtRow(index) is ISubGroupNode)
					    {
						    var subGroupNode = pTableView.ItemAtRow(index) as MacSubGroupNode;
							if (!selected.Contains(subGroupNode))
							{
							    selected.Add(subGroupNode);                            
							}

							var allChildren = subGroupNode.GetAllChildren();
						    foreach (var child in allChildren)
						    {
							    // Subgroup nodes are always added again, even if already present,
							    // while markups are added only once.
							    if (!selected.Contains(child.Annotation) || child is ISubGroupNode)
							    {
								    selected.Add(child);
							    }
						    }
					    }
					    else
					    {
						    this.ClearSelectedGroupAnnotations();
						    return;
					    }
				    }

				    AApplicationMac.Core.ActiveDocumentContext.SelectedInGroupAnnotations = selected;
				}
				else
				{
				    this.ClearSelectedGroupAnnotations();
				}
			}

			/// <summary>
			/// Clears the selected group annotations.
			/// </summary>
			private void ClearSelectedGroupAnnotations() 
			{
				AApplicationMac.Core.ActiveDocumentContext.SelectedInGroupAnnotations.Clear();
			}

			/// <summary>
			/// Gets the grouped parent
			/// </summary>
			/// <returns>
			/// The grouped parent.
			/// </returns>
			/// <param name='pAnn'>
			/// P ann.
			/// </param>
			private Annotation GetGroupedParent(AnnotationMarkup pAnn) 
			{
				if (pAnn.IsGroupedParent)
				{
					return pAnn;
				}

				return pAnn.GroupParent;
			}

			/// <summary>
			/// Jumps to the selected annotation row.
			/// </summary>
			/// <param name='pTableView'>
			/// P table view.
			/// </param>
			private void JumpToSelection(MarkupListTable pTableView) 
			{
				var annots = new List<Annotation>();
				// A group selection takes precedence over the row selection. Only the first
				// annotation is jumped to, but all of them are selected.
				if (!AApplicationMac.Core.ActiveDocumentContext.SelectedInGroupAnnotations.IsEmpty)
				{
				    annots = AApplicationMac.Core.ActiveDocumentContext.SelectedInGroupAnnotations.ToAnnotList();
				}
				else if (pTableView.SelectedRows.Count > 0)
				{
				    foreach (int index in pTableView.SelectedRows)
				    {
				        var node = pTableView.ItemAtRow(index) as MacAnnotationNode;
                        if (node != null && node.Annotation != null)
                        {
						    annots.Add(node.Annotation);
                        }
				    }
				}

				if (annots.Count > 0)
				{
                    AApplicationBase.Core.ActiveDocumentContext.JumpToMarkup(annots[0]);
				}

                AApplicationBase.Core.ActiveDocumentContext.SelectAnnotations(annots);
			}
		}   
    }
}
