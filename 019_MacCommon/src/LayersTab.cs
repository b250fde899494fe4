/*
 * Shows the active document's layer tree in an outline view, with a toolstrip to add and delete
 * layers, double-click renaming and drag reordering. LayersViewModel holds the layer tree. When
 * its LayerTree property changes, UpdateRootNode wraps it in a new root LayerTreeNode, which the
 * nested delegate and data source read back through weak references to the tab. Every edit changes
 * the LayerModel and then applies the same change to the parallel LayerTreeNode child list, so
 * both stay in step by index. Document rebuilds, context switches and markup imports rebuild the
 * tree through the view model, and RefreshLayerButtons re-applies edit permission to the
 * toolstrip.
 */
using System;
using System.Collections.Generic;

using ObjCRuntime;
using Foundation;
using AppKit;
using CoreGraphics;

using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Application.ViewModels.Layers;
using Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Util;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.OptionalContent;
using Mirilix.PDF.Dependencies;

using SelleTro.Framework;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using MacUIControls;
using PlatformCommon;

using Mac.Common.Dock;
using Mac.Common.ToolStrip;
using Mac.Common.User;
using Mac.Common.Application;

namespace Mac.Common
{
	/// <summary>
	/// The outline's actual delegate and data source are the nested LayerDelegate and
	/// LayerDataSource objects assigned in SetupUI, not the tab itself.
	/// </summary>
	public class LayersTab : DockTab, INSOutlineViewDelegate, INSOutlineViewDataSource
	{
		/// <summary>
		/// The docktab identifier for this class.
		/// </summary>
		public const string DOCK_TAB_KEY = "Layers";

		/// <summary>
		/// Supplies row heights, cell views and row views, and pushes the outline selection into
		/// the view model; it reaches the tab only through a weak reference.
		/// </summary>
		private class LayerDelegate : NSOutlineViewDelegate
		{
			private WeakReference<LayersTab> _tab;

			public LayerDelegate(LayersTab pTab)
			{
				_tab = new WeakReference<LayersTab>(pTab);
			}

			public LayerTreeNode Root
			{
				get { return _tab.GetTarget().Root; }
			}

			/// <summary>
			/// Every row has the same fixed height of 20 points, whatever its depth.
			/// </summary>
			public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
			{
				return 20;
			}

			/// <summary>
			/// A new LayerCell is built from the node's model on every call; items are expected to
			/// be LayerTreeNode instances.
			/// </summary>
			public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
			{
				var cell = item as LayerTreeNode;
				return new LayerCell(cell.Model as LayerModel);
			}

			/// <summary>
			/// When the selected row holds no LayerTreeNode, SelectedLayer is cleared; the buttons
			/// are then recomputed so Remove follows the selection.
			/// </summary>
			public override void SelectionDidChange(NSNotification notification)
			{
				var outline = notification.Object as NSOutlineView;
				var node = outline.ItemAtRow(outline.SelectedRow) as LayerTreeNode;
				_tab.GetTarget().ViewModel.SelectedLayer = node != null ? node.Model : null;
				_tab.GetTarget().RefreshLayerButtons();
			}

			public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
			{
				return new RowView();
			}
		}

		/// <summary>
		/// Serves the tree by child index and handles drag reordering. _draggedItems is filled when
		/// a drag starts and cleared when it ends, and ValidateDrop and AcceptDrop act only on that
		/// list.
		/// </summary>
		private class LayerDataSource : NSOutlineViewDataSource
		{
			/// <summary>
			/// Marks drags that start in this outline; it is registered in the constructor, written
			/// for each dragged item and looked for in DragIsLocalReorder.
			/// </summary>
			private const string LOCAL_REORDER_PASTEBOARD_TYPE = "MyCustomOutlineViewPboardType";
			/// <summary>
			/// AppKit passes this child index when the drop lands on an item rather than between
			/// its children.
			/// </summary>
			private const int DROP_ON_ITEM_INDEX = -1;
			private WeakReference<LayersTab> _tab;
			private List<LayerTreeNode> _draggedItems;

			public LayerDataSource(LayersTab pTab)
			{
				_tab = new WeakReference<LayersTab>(pTab);
				// Reads the outline through the tab, so the tab's _outline must be assigned before
				// this data source is built, as SetupUI does.
				OutlineView.RegisterForDraggedTypes(new string[] { LOCAL_REORDER_PASTEBOARD_TYPE });
				_draggedItems = new List<LayerTreeNode>();
			}

			public LayerTreeNode Root
			{
				get { return _tab.GetTarget().Root; }
			}

			public NSOutlineView OutlineView
			{
				get { return _tab.GetTarget().Outline; }
			}

			/// <summary>
			/// A null item stands for the top level, so for example childIndex 2 with a null item
			/// returns Root.Children[2].
			/// </summary>
			public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
			{
				var cell = item as LayerTreeNode;
				NSObject child = null;

				if (item == null)
				{
					child = Root.Children[(int)childIndex];
				}
				else
				{
					child = cell.Children[(int)childIndex];
				}

				return child;
			}

			/// <summary>
			/// Only a node with at least one tree child shows a disclosure triangle.
			/// </summary>
			public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
			{
				var cell = item as LayerTreeNode;

				if (cell != null && cell.Children.Count > 0)
				{
					return true;
				}

				return false;
			}

			public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
			{
				var cell = item as LayerTreeNode;

				// With no layer tree there is no Root, and the outline shows no rows.
				if (Root == null)
				{
					return 0;
				}

				if (cell == null)
				{
					return Root.Children.Count;
				}
				else
				{
					return cell.Children.Count;
				}
			}

			/// <summary>
			/// The item's ToString text is stored under the local type; DragIsLocalReorder checks
			/// only that the type is present, not the text.
			/// </summary>
			public override INSPasteboardWriting PasteboardWriterForItem(NSOutlineView outlineView, NSObject item)
			{
				var cellIdentifier = item.ToString();
				var pasteboard = new NSPasteboardItem();
				pasteboard.SetStringForType(cellIdentifier, LOCAL_REORDER_PASTEBOARD_TYPE);

				return pasteboard;
			}

			/// <summary>
			/// When the document can't be edited nothing is recorded, so a later AcceptDrop has no
			/// nodes to move.
			/// </summary>
			public override void DraggingSessionWillBegin(NSOutlineView outlineView, NSDraggingSession session,
														  CGPoint screenPoint, NSArray draggedItems)
			{
				var layerTree = _tab.GetTarget();
				if (!layerTree.CanEdit())
				{
					return;
				}

				for (nuint index = 0; index < draggedItems.Count; index++)
				{
					var node = draggedItems.GetItem<LayerTreeNode>(index);
					_draggedItems.Add(node);
				}

				// Empty data under the local type marks the session pasteboard as a local reorder.
				session.DraggingPasteboard.SetDataForType(new NSData(), LOCAL_REORDER_PASTEBOARD_TYPE);
			}

			/// <summary>
			/// The list is cleared whatever the outcome, so a cancelled drag leaves no nodes behind
			/// for the next one.
			/// </summary>
			public override void DraggingSessionEnded(NSOutlineView outlineView, NSDraggingSession session, CGPoint screenPoint, NSDragOperation operation)
			{
				_draggedItems.Clear();
			}

			/// <summary>
			/// A null item means a drop at the top level, so the target becomes Root. Each dragged
			/// node is checked and moved in turn. A node that is the target or an ancestor of it
			/// stops the loop with false, and nodes moved before it stay moved.
			/// </summary>
			public override bool AcceptDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
			{
				var targetNode = item as LayerTreeNode;

				if (targetNode == null)
				{
					targetNode = Root;
				}

				foreach (var draggedNode in _draggedItems)
				{
					if (TargetIsDescendantOfNode(targetNode, draggedNode))
					{
						return false;
					}

					this.RearrangeLayers(targetNode, draggedNode, index);
				}

				_tab.GetTarget().Outline.ReloadData();

				return true;
			}

			private void RearrangeLayers(LayerTreeNode pTargetNode, LayerTreeNode pDraggedNode, nint pIndex)
			{
				// The dragged layer is detached from its old parent in both the model and the tree
				// before its new position is found, so "count" reflects the target without the
				// dragged node when it is dragged within the same parent; the drop index counts
				// the dragged row still in place, so a drop below its old place is one less.
				int oldIndex = pDraggedNode.Parent.Children.IndexOf(pDraggedNode);
				// The model child is removed before the tree child; Parent still points at the old
				// parent until it is reassigned below.
				pDraggedNode.Parent.Model.Children.Remove(pDraggedNode.Model);
				pDraggedNode.Parent.Children.Remove(pDraggedNode);
				int count = pTargetNode.Children.Count;
				// Example: dragging A from [A,B,C] to index 2, between B and C. Removal leaves
				// [B,C] with count 2, the index drops to 1, and the final branch inserts A before
				// C.
				if (pDraggedNode.Parent == pTargetNode && pIndex > oldIndex)
					pIndex--;

				// Parent is set before the model calls so the node already belongs to the target
				// while it is placed.
				pDraggedNode.Parent = pTargetNode;
				if (pIndex == DROP_ON_ITEM_INDEX || count == 0)
				{
					// drop on item, inside item so add as last child
					pTargetNode.Model.ReorderChildren(pTargetNode.Model, pDraggedNode.Model, AApplicationMac.Core.ActiveDocument);
					pTargetNode.Children.Add(pDraggedNode);
				}
				else if (count > 0 && pIndex >= count)
				{
					// add to end of list so needs to add after last index
					pTargetNode.Model.RearrangeSiblings(pTargetNode.Children[count - 1].Model, pDraggedNode.Model, AApplicationMac.Core.ActiveDocument, false, (int)pIndex);
					pTargetNode.Children.Add(pDraggedNode);
				}
				else
				{
					// The node now at pIndex is the reference sibling, and true pairs with
					// inserting the tree node at that same index; the end branch above passes
					// false with the last child and appends.
					pTargetNode.Model.RearrangeSiblings(pTargetNode.Children[(int)pIndex].Model, pDraggedNode.Model, AApplicationMac.Core.ActiveDocument, true, (int)pIndex);
					pTargetNode.Children.Insert((int)pIndex, pDraggedNode);
				}
				pDraggedNode.Parent = pTargetNode;
			}
			/// <summary>
			/// Only local reorders are checked; any other drag is offered Move. A drop is refused
			/// when it lands on a dragged node, or when it would leave a dragged node where it
			/// already is. Example with [A,B,C], dragging B: index 1 (between A and B) and index 2
			/// (between B and C) are both refused.
			/// </summary>
			public override NSDragOperation ValidateDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
			{
				var targetNode = item as LayerTreeNode;
				if (targetNode == null)
				{
					targetNode = Root;
				}

				if (DragIsLocalReorder(info))
				{
					foreach (var draggedItem in _draggedItems)
					{
						if (targetNode == draggedItem)
						{
							return NSDragOperation.None;
						}

						// The position checks below index into Children, so they are only
						// evaluated when the target has children.
						bool expandableDrop = targetNode.Children.Count > 0;

						// A drop at index 0 is refused when the dragged node is already the first
						// child.
						bool topLevelDrop = expandableDrop && ((index == 0) && targetNode.Children[(int)index] == draggedItem);
						// end level drop needs to know if end level, valid if prev level is not self
						bool endLevelDrop = expandableDrop && ((index == -1 || index >= targetNode.Children.Count) &&
															   targetNode.Children[targetNode.Children.Count - 1] == draggedItem);
						// Index -1 (on the item) and any index past the end both count as an end
						// drop, refused when the dragged node is already the last child.
						bool betweenLevels = expandableDrop && (index >= 1 && index < targetNode.Children.Count &&
																(targetNode.Children[(int)index] == draggedItem ||
																 targetNode.Children[(int)index - 1] == draggedItem));
						if (topLevelDrop || endLevelDrop || betweenLevels)
						{
							return NSDragOperation.None;
						}

						//check for root drop onto itself
						if (index == 0 && targetNode.Children[(int)index] == draggedItem && targetNode != this.Root && TargetIsDescendantOfNode(targetNode, draggedItem))
						{
							return NSDragOperation.None;
						}
					}
				}

				return NSDragOperation.Move;
			}

			private bool DragIsLocalReorder(NSDraggingInfo pInfo)
			{
				// The drag must come from this same outline and carry the local pasteboard type.
				if (pInfo.DraggingSource == OutlineView && _draggedItems != null &&
				   pInfo.DraggingPasteboard.GetAvailableTypeFromArray(new[] { LOCAL_REORDER_PASTEBOARD_TYPE }) != null)
				{
					return true;
				}

				return false;
			}

			/// <summary>
			/// Walks Parent links up from the target and stops at Root or null. It returns true
			/// when it meets the dragged node, meaning the target is that node or lies under it.
			/// Example: target C under B, dragging B gives C, then B, then true. Root itself is
			/// never compared.
			/// </summary>
			private bool TargetIsDescendantOfNode(LayerTreeNode pTargetNode, LayerTreeNode pDraggedNode)
			{
				while (pTargetNode != null && pTargetNode != this.Root)
				{
					if (pDraggedNode == pTargetNode)
					{
						return true;
					}
					else
					{
						pTargetNode = pTargetNode.Parent;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Inline rename editor placed over a row cell. Escape (cancelOperation:) and the end of
		/// editing both go to EndEditTextBox, which applies the field's current text.
		/// </summary>
		class LayerTextField : NSTextField
		{
			private WeakReference<LayersTab> _LayersTab;

			public LayerTextField(CGRect pFrame, LayersTab pTab) : base(pFrame)
			{
				_LayersTab = new WeakReference<LayersTab>(pTab);
				Delegate = new LayerTextFieldDelegate(pTab);
			}

			public LayersTab LayersTab
			{
				get { return _LayersTab.GetTarget(); }
			}

			/// <summary>
			/// AppKit sends this selector for the Escape key to the field acting as first
			/// responder.
			/// </summary>
			[Export("cancelOperation:")]
			public void CancelOperation(NSObject pObject)
			{
				this.LayersTab.EndEditTextBox(this);
			}
		}

		/// <summary>
		/// Passes the field that ended editing, so EndEditTextBox can match it against the tab's
		/// active editor.
		/// </summary>
		class LayerTextFieldDelegate : NSTextFieldDelegate
		{
			private WeakReference<LayersTab> _LayerListTab;

			public LayerTextFieldDelegate(LayersTab pTab)
			{
				_LayerListTab = new WeakReference<LayersTab>(pTab);
			}

			public LayersTab LayersTab
			{
				get { return _LayerListTab.GetTarget(); }
			}

			public override void EditingEnded(NSNotification notification)
			{
				this.LayersTab.EndEditTextBox(notification.Object as NSTextField);
			}
		}

		/// <summary>
		/// Created in SetupUI before the delegate and data source, which read it through the tab.
		/// </summary>
		private LayerOutlineView _outline;

		private ToolStripView _toolStrip;
		private ToolStripButtonDropDown _configurationsButton;
		private ToolStripSplitButton _addButton;
		private ToolStripButton _removeButton;
		/// <summary>
		/// _addBefore and _addChild are set by the drop-down items before AddLayerHandler, read in
		/// AddLayerDialogCompletion and reset once the dialog closes.
		/// </summary>
		private bool _addBefore;
		private bool _addChild;
		/// <summary>
		/// The active rename field, or null when no rename is in progress.
		/// </summary>
		private LayerTextField _editLayerTextField;
		/// <summary>
		/// _deleteAnnotations and _deleteContent keep the last choices from the delete dialog and
		/// are passed back as its defaults next time.
		/// </summary>
		private bool _deleteAnnotations;
		private bool _deleteContent;
		/// <summary>
		/// The context whose project source read-only event is subscribed, kept so the handler can
		/// be removed on a context switch.
		/// </summary>
		private IDocumentContextCore _currentDocContext;

		/// <summary>
		/// Gets the Layer root node.
		/// </summary>
		public LayerTreeNode Root { get; private set; }

		/// <summary>
		/// Constructor.
		/// </summary>
		public LayersTab()
		{
			_editLayerTextField = null;
			_addBefore = false;
			_addChild = false;

			_deleteContent = false;
			_deleteAnnotations = false;

            // Captured here so the read-only subscription below matches the one
            // DocumentContextSwitch later removes.
            this._currentDocContext = AApplicationMac.Core?.ActiveDocumentContext;


            // Document refreshes requested by layer models are marshalled onto the main thread
            // before the display is redrawn.
            LayerDescriptor descriptor = new LayerDescriptor
            {
                RefreshDocument = () => MainThreadInvoker.ExecuteOnMainThread
                    (() => AApplicationMac.Core.RefreshDocumentDisplay()),
                        Documents = PlatformRedlineBase.Core.Documents,
            };

			ViewModel = new LayersViewModel(descriptor, AApplicationMac.Core.ActiveDocumentContext);

			ViewModel.PropertyChanged += ViewModel_PropertyChanged;

			// UpdateRootNode reloads _outline, so the UI must be built first.
			SetupUI();
			UpdateRootNode();

			// The selector name matches the Export on LayerTabDoubleClickAction.
			_outline.DoubleAction = new Selector("LayerTabDoubleClick:");

			// Rebuilds, context switches and markup imports each lead back to UpdateRootLayer,
			// which replaces the tree.
			PlatformRedlineBase.Platform.OnDocumentRebuildEvent += HandleOnDocumentRebuildEvent;
            			PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Subscribe(DocumentContextSwitch);

            AApplicationMac.Core.OnFinishedImportingMarkup += AApplicationMac_Core_OnFinishedImportingMarkup;

            if (_currentDocContext?.Document?.DMSDocument is ProjectDocumentSource prTarget)
            {
                prTarget.OnReadOnlyChanged += RefreshLayerButtons;
            }
        }

		/// <summary>
		/// Reloads Cloud Layers when Markup is imported.
		/// </summary>
		private void AApplicationMac_Core_OnFinishedImportingMarkup(object sender, EventArgs e)
		{
			ReloadActiveTree();
		}

		/// <summary>
		/// Returns true iff the document can be edited.
		/// Useful for determining whether a user can edit or create layers.
		/// </summary>
		public bool CanEdit()
		{
			// With no active document nothing is editable. Otherwise the document's security flags
			// decide; the toolstrip, drag start and rename all depend on this.
			if (AApplicationMac.Core.ActiveDocument == null)
				return false;

			Mirilix.PDF.Security.DocSecurityFlags flags = AApplicationMac.Core.ActiveDocument?.DocSecurityFlags;

			return flags.CanEdit;
		}

        /// <summary>
        /// Moves the read-only subscription from the old context to the new one, then rebuilds the
        /// tree from the new document's OCProperties, passing null when there is no document.
        /// </summary>
        public void DocumentContextSwitch(DocumentContextSwitchEventArgs e)
        {
            if (_currentDocContext?.Document?.DMSDocument is ProjectDocumentSource prTarget)
            {
                prTarget.OnReadOnlyChanged -= RefreshLayerButtons;
            }

            this._currentDocContext = e?.DocumentContext;

            if (_currentDocContext?.Document?.DMSDocument is ProjectDocumentSource source)
            {
                source.OnReadOnlyChanged += RefreshLayerButtons;
            }

            ViewModel.UpdateRootLayer(_currentDocContext?.Document?.DocCatalog.OCProperties);
            RefreshLayerButtons();
        }

        public void RefreshLayerButtons()
        {
            // Remove needs a document, a selected row and edit rights; Add needs only a document
            // and edit rights. This method also runs when a project source's read-only state
            // changes.
            _removeButton.Enabled = AApplicationMac.Core.ActiveDocument != null && _outline.SelectedRow != -1 && CanEdit();
			_addButton.Enabled = AApplicationMac.Core.ActiveDocument != null && CanEdit();
			_toolStrip.Refresh();
		}

		/// <summary>
		/// Returns the Layers outline view.
		/// </summary>
		public LayerOutlineView Outline
		{
			get { return _outline; }
		}

		/// <summary>
		/// Returns the Layers ViewModel.
		/// </summary>
		public LayersViewModel ViewModel { get; private set; }

		/// <summary>
		/// The outline sits in a scroll view with one column that serves as the outline column and
		/// no header.
		/// </summary>
		private void SetupUI()
		{
			NSScrollView scrollView = new NSScrollView();

			scrollView.TranslatesAutoresizingMaskIntoConstraints = false;
			scrollView.HasVerticalScroller = true;
			scrollView.HasHorizontalScroller = true;

			_outline = new LayerOutlineView();
			_outline.Delegate = new LayerDelegate(this);
			_outline.DataSource = new LayerDataSource(this);

			_outline.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			_outline.BackgroundColor = Constants.DARK_GREY;

			var column = new NSTableColumn("Column");

			_outline.AddColumn(column);
			_outline.OutlineTableColumn = column;
			_outline.HeaderView = null;

			scrollView.DocumentView = _outline;
			scrollView.BackgroundColor = Constants.DARK_GREY;

			View.AddSubview(scrollView);
			View.ApplyEqualWidthConstraint(scrollView);

			var toolStrip = BuildToolStrip();

			// Stacks a 32-point toolstrip above the scroll view, which fills the rest of the
			// height; widths are set by the equal-width constraints.
			var dict = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { toolStrip, scrollView }, new NSString[] { (NSString)"ToolStrip", (NSString)"ScrollView" });
			var constraints = NSLayoutConstraint.FromVisualFormat("V:|[ToolStrip(==32)][ScrollView]|", NSLayoutFormatOptions.None, null, dict);
			View.AddConstraints(constraints);
		}

		/// <summary>
		/// The split button's main action adds after the selection, and its menu offers before,
		/// after and child. Enabled states set here are only initial; AddButton_OnBeforeDropDown
		/// and RefreshLayerButtons update them later.
		/// </summary>
		private ToolStripView BuildToolStrip()
		{
			_toolStrip = new ToolStripView(32f);

			View.AddSubview(_toolStrip);
			_toolStrip.TranslatesAutoresizingMaskIntoConstraints = false;
			View.ApplyEqualWidthConstraint(_toolStrip);

			_addButton = new ToolStripSplitButton(ResourcesMac.CreateLayerIconPath, Mirilix.Apple.Resources.Resources.StrAddLayer, AddLayerHandler, null, null);
			_addButton.OnBeforeDropDown += AddButton_OnBeforeDropDown;

			IMenuItem addBeforeButton = Redline.Factory.GetMenuItem(Resources.StrAddBefore, string.Empty, null, AddButton_OnClickAddBefore);
			addBeforeButton.Enabled = CanEdit();
			_addButton.AddMenuItem(addBeforeButton);

			IMenuItem addAfterButton = Redline.Factory.GetMenuItem(Resources.StrAddAfter, string.Empty, null, AddButton_OnClickAddAfter);
			addAfterButton.Enabled = CanEdit();
			_addButton.AddMenuItem(addAfterButton);

			IMenuItem addChildButton = Redline.Factory.GetMenuItem(Resources.StrAddChild, string.Empty, null, AddButton_OnClickAddChild);
			addChildButton.Enabled = CanEdit() && _outline.SelectedRow != -1;
			_addButton.AddMenuItem(addChildButton);

			_addButton.Enabled = AApplicationMac.Core.ActiveDocument != null && CanEdit();
			_toolStrip.Add(_addButton);
			ToolStripItems.Add(_addButton);

            _removeButton = new ToolStripButton(ResourcesMac.RemoveLayerIconPath, Resources.StrDeleteLayer, DeleteLayerHandler, null, string.Empty);
            _removeButton.Enabled = AApplicationMac.Core.ActiveDocument != null && _outline.SelectedRow != -1 && CanEdit();
            _toolStrip.Add(_removeButton);
            ToolStripItems.Add(_removeButton);

            return _toolStrip;
		}

		[Export("LayerTabDoubleClick:")]
		public void LayerTabDoubleClickAction(NSOutlineView pOutlineView)
		{
			// The cell in column 0 of the selected row receives the overlaid rename field.
			if (pOutlineView.SelectedRow != -1)
			{
				var cell = pOutlineView.GetView(0, pOutlineView.SelectedRow, false);
				EditTextBox(cell);
			}
		}

		/// <summary>
		/// Menu states are recomputed just before the menu opens; the child item is found by
		/// matching its title text.
		/// </summary>
		private void AddButton_OnBeforeDropDown(object sender, EventArgs e)
		{
			foreach (var item in _addButton.SubItems)
			{
				if (item.Title == Resources.StrAddChild)
				{
					item.Enabled = CanEdit() && _outline.SelectedRow != -1;
				}
				else
				{
					item.Enabled = CanEdit();
				}
			}
		}

		private void AddButton_OnClickAddAfter(object sender, EventArgs e)
		{
			// With both mode flags false, the completion adds after the selection.
			AddLayerHandler(sender, e);
		}

		private void AddButton_OnClickAddBefore(object sender, EventArgs e)
		{
			_addBefore = true;
			AddLayerHandler(sender, e);
		}

		private void AddButton_OnClickAddChild(object sender, EventArgs e)
		{
			_addChild = true;
			AddLayerHandler(sender, e);
		}

		private void AddLayerHandler(object sender, EventArgs e)
		{
			// A pending rename is applied first, so the typed name reaches the selected layer
			// before the tree changes.
			if (_editLayerTextField != null)
			{
				EndEditTextBoxBeforeAdd(_editLayerTextField);
			}

			// RunModal blocks until the dialog closes, so the completion reads the mode flags
			// while they are still set.
			var addLayerDialog = new AddBlankLayerDialog(AddLayerDialogCompletion);
			addLayerDialog.RunModal();
			// The mode flags are reset once the dialog closes, its completion run or cancelled,
			// so the next plain Add inserts after the selection.
			_addBefore = false;
			_addChild = false;
		}

		private void DeleteLayerHandler(object sender, EventArgs e)
		{
			// this is generally disabled already when nothing is selected. to cover it when disabled is broken.
			if (_outline.SelectedRow == -1)
			{
				return;
			}

			// Clearing the reference makes a later EndEditTextBox from the old field do nothing.
			_editLayerTextField = null;
			LaunchDeleteDialog();
		}

		public void LaunchDeleteDialog()
		{
			// Assumes a selected row whose node has a parent; the dialog gets the parent and child
			// models plus the last delete choices.
			var node = _outline.ItemAtRow(_outline.SelectedRow) as LayerTreeNode;
			LayerModel childToDelete = node.Model as LayerModel;
			LayerModel parentModel = node.Parent.Model as LayerModel;

			var dialog = new DeleteLayerDialog(parentModel, childToDelete, DeleteLayerDialogCompletion, _deleteAnnotations, _deleteContent);
			dialog.RunModal(); //show warning box asking for user comformation
		}

		private void AddLayerDialogCompletion(string pTitleLabel)
		{
			// A blank or whitespace title adds nothing.
			if (string.IsNullOrWhiteSpace(pTitleLabel))
			{
				return;
			}

			if (ViewModel.LayerTree == null)
			{
				// With no layer tree, the new model is built straight on the document and the
				// whole tree is then rebuilt from its OCProperties instead of patched in place.
				LayerModel newLayer = new LayerModel(pTitleLabel, AApplicationMac.Core.ActiveDocument, ViewModel.Descriptor);
				ReloadActiveTree();
			}
			else
			{
				if (_outline.SelectedRow != -1)
				{
					if (_addBefore)
					{
						AddNewLayerBeforeSelected(pTitleLabel);
					}
					else if (_addChild)
					{
						AddNewChildLayerToSelected(pTitleLabel);
					}
					else
					{
						AddNewLayerAfterSelected(pTitleLabel);
					}
				}
				else
				{
					// With no selection, the new layer goes first only for Add Before; Add Child
					// and Add After both append at the top level.
					var layerChildrenCount = Root.Children.Count;

					// only add child if root has no children
					if (layerChildrenCount == 0)
					{
						Root.Model.AddNewChild(AApplicationMac.Core.ActiveDocument, pTitleLabel);
						Root.Children.Add(new LayerTreeNode(Root.Model.Children[0], Root));
					}
					else
					{
						if (_addBefore)
						{
							Root.Model.AddNewSiblings(Root.Children[0].Model,
							                          AApplicationMac.Core.ActiveDocument, true, 0,
							                          pTitleLabel);
							Root.Children.Insert(0, new LayerTreeNode(Root.Model.Children[0], Root));
						}
						else
						{
							// Example: with 3 top-level layers, the last child (index 2) is the
							// reference and 3 is the new index, and the tree node then wraps the
							// model's Children[3].
							Root.Model.AddNewSiblings(Root.Children[layerChildrenCount - 1].Model,
							                          AApplicationMac.Core.ActiveDocument, false, layerChildrenCount,
							                          pTitleLabel);
							Root.Children.Add(new LayerTreeNode(Root.Model.Children[layerChildrenCount], Root));
						}
					}
				}

				_outline.ReloadData();
			}
		}

		private void DeleteLayerDialogCompletion(bool pDeleteContent, bool pDeleteAnnotations)
		{
			// The tree changes only when a row is still selected and the parent model reports
			// DeleteSuccess; the stored choices and the cleared active annotation apply either
			// way.
			if (_outline.SelectedRow != -1 && ((_outline.ItemAtRow(_outline.SelectedRow) as LayerTreeNode).Parent.Model as LayerModel).DeleteSuccess)
			{
				LayerTreeNode node = _outline.ItemAtRow(_outline.SelectedRow) as LayerTreeNode;

				// The root node is never removed from the tree.
				if (node == Root)
				{
					return;
				}

				node.Parent.Children.Remove(node);
				ClearChildren(node);
				Root?.Model.RefreshDocument();
				_outline.ReloadData();
			}

			_deleteAnnotations = pDeleteAnnotations;
			_deleteContent = pDeleteContent;
			AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotation = null;
		}

		/// <summary>
		/// Depth first, clears the Parent links and child lists of the whole removed subtree.
		/// </summary>
		private void ClearChildren(LayerTreeNode pNode)
		{
			pNode.Parent = null;

			foreach (var child in pNode.Children)
			{
				ClearChildren(child);
			}

			pNode.Children.Clear();
			pNode = null;
		}

		private void AddNewLayerAfterSelected(string pTitleLabel)
		{
			var node = _outline.ItemAtRow(_outline.SelectedRow) as LayerTreeNode;
			// Example: a selected layer at sibling index 1 gets the new layer at index 2, and the
			// tree node wraps the model's Children[2].
			var selectedIndex = node.Parent.Children.IndexOf(node) + 1;
			node.Parent.Model.AddNewSiblings(node.Model,
				AApplicationMac.Core.ActiveDocument, false,
				selectedIndex, pTitleLabel);
			node.Parent.Children.Insert(selectedIndex, new LayerTreeNode(node.Parent.Model.Children[selectedIndex], node.Parent));
		}

		private void AddNewLayerBeforeSelected(string pTitleLabel)
		{
			var node = _outline.ItemAtRow(_outline.SelectedRow) as LayerTreeNode;
			// The new layer takes the selected layer's index, pushing the selected layer down by
			// one.
			var selectedIndex = node.Parent.Children.IndexOf(node);
			node.Parent.Model.AddNewSiblings(node.Model,
				AApplicationMac.Core.ActiveDocument, true,
				selectedIndex, pTitleLabel);
			node.Parent.Children.Insert(selectedIndex, new LayerTreeNode(node.Parent.Model.Children[selectedIndex], node.Parent));
		}

		private void AddNewChildLayerToSelected(string pTitleLabel)
		{
			var node = _outline.ItemAtRow(_outline.SelectedRow) as LayerTreeNode;
			// With existing children, the new layer goes in at index 0, and the tree reads the
			// model's Children[0] as that new layer.
			var selectedIndex = 0;

			if (node.Model.Children.Count == 0)
			{
				node.Model.AddNewChild(AApplicationMac.Core.ActiveDocument, pTitleLabel);
				node.Children.Add(new LayerTreeNode(node.Model.Children[0], node));
			}
			else
			{
				node.Model.AddNewSiblings(node.Model.Children[0], AApplicationMac.Core.ActiveDocument, false,
					selectedIndex, pTitleLabel);
				node.Children.Insert(selectedIndex, new LayerTreeNode(node.Model.Children[selectedIndex], node));
			}
		}

		private void ReloadActiveTree()
		{
			// UpdateRootLayer changes LayerTree, which reaches UpdateRootNode through
			// ViewModel_PropertyChanged.
			var doc = AApplicationMac.Core.ActiveDocumentContext.Document;
			ViewModel.UpdateRootLayer(doc.DocCatalog.OCProperties);
		}

		public void EditTextBox(NSView pCellview)
		{
			if (!CanEdit())
			{
				return;
			}

			// The field covers the whole cell, is prefilled with the layer title and becomes first
			// responder so typing goes into it.
			_editLayerTextField = new LayerTextField(new CGRect(pCellview.Bounds.X, pCellview.Bounds.Y, pCellview.Bounds.Width, pCellview.Bounds.Height), this);
			_editLayerTextField.StringValue = (Outline.ItemAtRow(Outline.SelectedRow) as LayerTreeNode).Model.Title;
			pCellview.AddSubview(_editLayerTextField);
			AApplicationMac.Core.MainViewController.Window.MakeFirstResponder(_editLayerTextField);
		}

		public void EndEditTextBox(NSTextField pTextField)
		{
			// Only the active editor is handled, so a second end notification for the same field
			// is ignored once the reference is cleared.
			if (_editLayerTextField == pTextField)
			{
				// The row index is taken before ReloadData so the same row can be selected again
				// afterwards.
				var index = Outline.SelectedRow;
				var node = (Outline.ItemAtRow(Outline.SelectedRow) as LayerTreeNode).Model as LayerModel;
				node.RenameLayer(AApplicationMac.Core.ActiveDocument, pTextField.StringValue);

				pTextField.RemoveFromSuperview();
				_outline.ReloadData();

				// The markup list is rebuilt so it shows the new layer name.
				AApplicationMac.Core.MarkupList.Rebuild();
				_editLayerTextField = null;

				Outline.SelectRow(index, false);
			}
		}

		/// <summary>
		/// Applies the rename without a reload or reselect, because the add path that calls it
		/// reloads the outline itself.
		/// </summary>
		public void EndEditTextBoxBeforeAdd(NSTextField pTextField)
		{
			if (pTextField != null)
			{
				var node = (Outline.ItemAtRow(Outline.SelectedRow) as LayerTreeNode).Model as LayerModel;
				node.RenameLayer(AApplicationMac.Core.ActiveDocument, pTextField.StringValue);

				pTextField.RemoveFromSuperview();
				_editLayerTextField = null;
			}
		}

		private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only LayerTree changes act; configuration changes need no handling here.
			switch (e.PropertyName)
			{
				case nameof(LayersViewModel.LayerTree):
					UpdateRootNode();
					break;
				case nameof(LayersViewModel.ActiveConfig):
					break;
				case nameof(LayersViewModel.Configurations):
					break;
			}
		}

		private void HandleOnDocumentRebuildEvent(Mirilix.PDF.Document pDocument)
        {
            // The document passed in is ignored; the tree is rebuilt from the active context's
            // document.
            ViewModel.UpdateRootLayer(AApplicationMac.Core.ActiveDocumentContext.Document.DocCatalog.OCProperties);
        }

		private void UpdateConfigDropDown()
		{
			_configurationsButton.RemoveAllItems();

			if (ViewModel.Configurations != null)
			{
				foreach (OCConfiguration config in ViewModel.Configurations)
				{
					// Each menu item's lambda captures its own loop variable, so each item
					// activates its own configuration.
					_configurationsButton.AddMenuItem(GetConfigName(config), string.Empty, (s, evt) => { ViewModel.ActiveConfig = config; }, false);
				}
			}
		}

		private string GetConfigName(OCConfiguration pConfig)
		{
			// A configuration without a name is shown under the default label.
			return pConfig.Name == null ? Resources.Default : pConfig.Name;
		}

		private void UpdateActiveConfig()
		{
			if (ViewModel.ActiveConfig != null)
			{
				_configurationsButton.Title = GetConfigName(ViewModel.ActiveConfig);
			}
		}

		private void UpdateRootNode()
		{
			// Each call replaces the root with a new parentless node, or null when there is no
			// tree, so nodes from the previous root are no longer used.
			Root = ViewModel.LayerTree != null ? new LayerTreeNode(ViewModel.LayerTree, null) : null;
			_outline.ReloadData();
		}
	}
}
