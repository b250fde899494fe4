/*
 * Shows the active document's bookmark outline as a tree in a dock tab, with a tool strip above
 * it. The constructor builds a scroll view holding the BookmarksTableView and gives its data
 * source and delegate the same Bookmarks object. Document context switches and saves call
 * SetCurrentOutlineItem on that object and then reload the view, so both read the new tree.
 * Renaming, deleting and property edits each run inside a document transaction that rebuilds
 * bookmarks, and then reload the affected rows. Selection changes jump to the bookmark's
 * destination unless the table is ignoring navigation, and every path ends by refreshing the tool
 * strip buttons.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using Mirilix.Framework.Util;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Outlines;
using Mirilix.PDF.Dependencies;
using Mirilix.Core.Application.EventsCore;
using ElriLio.UIControls;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common
{
	public class BookmarksTab : Mac.Common.Dock.DockTab
	{
		/// <summary>
		/// Key under which the tab is registered in Redline.Core.DockTabs; the context-switch
		/// handler and the delegate look the tab up with it to call RefreshButtons.
		/// </summary>
		public const string DOCK_TAB_KEY = "Bookmarks";

		private BookmarksTableView m_oOutlineView;
		/// <summary>
		/// Holds the overlay text field of the rename in progress; each EditName call replaces it.
		/// </summary>
		private NSTextField m_oEditField;
		private Mac.Common.ToolStrip.ToolStripButton m_oPropertiesButton;

		#region Constructor

		public BookmarksTab()
		{
			BBViewLayerBacked.BackgroundColor = Constants.DARK_GREY;
			// Must exist before the data source and delegate are built, because both keep this
			// instance. Later changes go through SetCurrentOutlineItem on it; if the public setter
			// were used instead, the table would keep reading the old instance.
			Bookmarks = new PlatformCommon.Bookmarks();

			NSScrollView oScrollView = new NSScrollView();
			oScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
			oScrollView.HasVerticalScroller = true;
			oScrollView.HasHorizontalScroller = true;

			m_oOutlineView = new BookmarksTableView(this);
			m_oOutlineView.AutoresizingMask = NSViewResizingMask.WidthSizable |
											  NSViewResizingMask.HeightSizable;
			m_oOutlineView.DataSource = new BookmarksDataSource(Bookmarks);
			m_oOutlineView.Delegate = new BookmarksDelegate(Bookmarks);

			NSTableColumn oColumn = new NSTableColumn("Column");
			m_oOutlineView.AddColumn(oColumn);
			// The single column is made the outline column, so the disclosure triangles and
			// indentation are drawn in it.
			m_oOutlineView.OutlineTableColumn = oColumn;

			m_oOutlineView.HeaderView = null;
			m_oOutlineView.AllowsColumnResizing = false;
			m_oOutlineView.AllowsColumnReordering = false;
			m_oOutlineView.AllowsMultipleSelection = true;
			m_oOutlineView.AutoresizesOutlineColumn = false;
			m_oOutlineView.BackgroundColor = Constants.DARK_GREY;
			// The selector name must match the Export attribute on DoubleClickAction, and Target
			// makes AppKit send it to this tab.
			m_oOutlineView.DoubleAction = new ObjCRuntime.Selector("BookmarkDoubleClick:");
			m_oOutlineView.Target = this;

			oScrollView.DocumentView = m_oOutlineView;

			// The scroll view is added before the visual-format constraints are built, because
			// those constraints need both views in View's hierarchy; BuildToolStrip adds the tool
			// strip itself.
			View.AddSubview(oScrollView);

			Common.ToolStrip.ToolStripView oToolStrip = BuildToolStrip();
			oToolStrip.BackgroundColor = Constants.DARK_GREY;

			Foundation.NSMutableDictionary oViewsDictionary = Foundation.NSMutableDictionary.FromObjectsAndKeys(new NSObject[] {
				oToolStrip,
				oScrollView
			}, new NSObject[] {
				new Foundation.NSString("ToolStrip"),
				new Foundation.NSString("ScrollView"),
			});
			// The tool strip is pinned to the top at a fixed 32 points, and the scroll view fills
			// the rest of the height down to the bottom edge.
			NSLayoutConstraint[] oVerticalConstraints = NSLayoutConstraint.FromVisualFormat("V:|[ToolStrip(==32)][ScrollView]|", NSLayoutFormatOptions.None, null, oViewsDictionary);
			View.AddConstraints(oVerticalConstraints);

			// The scroll view gets the standard leading margin and sits flush on the trailing
			// edge; the tool strip's width comes from ApplyEqualWidthConstraint in BuildToolStrip.
			NSLayoutConstraint[] oHorizontalConstraints = NSLayoutConstraint.FromVisualFormat("|-[ScrollView]|", NSLayoutFormatOptions.None, null, oViewsDictionary);
			View.AddConstraints(oHorizontalConstraints);

			// The handler is requested on the UI thread because it reloads the table view.
			PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Subscribe(HandleOnDocumentContextSwitch, threadType: EventThreadType.UI);
            Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;
		}

		#endregion

		#region Tool Strip

		public Common.ToolStrip.ToolStripButton PropertiesButton { get { return m_oPropertiesButton; } }


		/// <summary>
		/// Adds the strip to View and sets its width equal to View's, then adds expand and collapse
		/// buttons wired to the handlers below. The add, delete and edit buttons get no handler
		/// here and are created disabled; only the edit button is kept, for PropertiesButton.
		/// </summary>
		private Common.ToolStrip.ToolStripView BuildToolStrip()
		{
			Common.ToolStrip.ToolStripView oToolStrip = new Common.ToolStrip.ToolStripView(32);
			View.AddSubview(oToolStrip);
			oToolStrip.TranslatesAutoresizingMaskIntoConstraints = false;
			MacUIControls.ConstraintUtilities.ApplyEqualWidthConstraint(View, oToolStrip, View);

			AddButton(ResourcesMac.MarkupListExpand, Mirilix.Apple.Resources.Resources.StrExpandAll, ExpandAll, oToolStrip);
			AddButton(ResourcesMac.MarkupListCollapse, Mirilix.Apple.Resources.Resources.StrCollapseAll, CollapseAll, oToolStrip);

			Common.ToolStrip.ToolStripButton oNewButton = AddButton("AddBookmark", oToolStrip);
			Common.ToolStrip.ToolStripButton oDeleteButton = AddButton("DeleteBookmark", oToolStrip);
			m_oPropertiesButton = AddButton("EditBookmark", oToolStrip);

			oNewButton.Enabled = false;
			oDeleteButton.Enabled = false;
			m_oPropertiesButton.Enabled = false;

			return oToolStrip;
		}

        /// <summary>
        /// Gathers the selected bookmarks and builds one properties view model from all of them.
        /// The dialog is modal, and on OK the same row indexes are resolved again through
        /// ItemAtRow, so the rows are expected to still hold those bookmarks. An empty selection
        /// does nothing.
        /// </summary>
        public void ShowProperties() {
            PlatformCommon.AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
            NSIndexSet oSelectedTableRows = m_oOutlineView.SelectedRows;
            if (oSelectedTableRows.Count > 0) {
                List<PlatformCommon.Bookmark> oSelected = new List<PlatformCommon.Bookmark>();
                foreach (nuint y in oSelectedTableRows) {
                    oSelected.Add(m_oOutlineView.ItemAtRow((nint)y) as PlatformCommon.Bookmark);
                }
                ValviDor.ViewModel.Core.Interfaces.IBookmarkPropertiesViewModel vm = ValviDor.ViewModel.Core.BookmarkPropertiesViewModelBuilder.BuildBookmarkPropertiesViewModel(oSelected);
                vm.DialogService.ShowModal(vm, (args) => {
                    if (args.Result == Mirilix.Core.Utilities.GUI.BBDialogResult.OK) {
                        Document oDocument = PlatformCommon.AApplicationBase.Core.ActiveDocument;
                        try {
                            oDocument.TransactionStart(Mirilix.Apple.Resources.Resources.StrEditBookmarkProperties, DocTransRebuildEnum.TransRebuildBookmarks);
                            foreach (nuint y in oSelectedTableRows) {
                                PlatformCommon.Bookmark oBookmark = m_oOutlineView.ItemAtRow((nint)y) as PlatformCommon.Bookmark;
                                // Each field is written only when the view model reports it as
                                // set, so with several bookmarks selected any field left unset
                                // keeps each bookmark's own value. For example, bold plus italic
                                // gives BuildFlags(true, true).
                                if (vm.IsColorSet) {
                                    oBookmark.Color = vm.Color;
                                }
                                if (vm.AreFlagsSet) {
                                    oBookmark.Flags = ValviDor.ViewModel.Core.OutlineItemFlagEnuHelper.BuildFlags(vm.IsBold, vm.IsItalic);
                                }
                                if (vm.IsTitleSet) {
                                    oBookmark.Title = vm.BookmarkTitle;
                                }
                            }
                            // Reloads only the edited rows in column 0 rather than the whole tree.
                            m_oOutlineView.ReloadData(oSelectedTableRows, new NSIndexSet(0));
                        }
                        finally {
                            // Runs in finally so the transaction is closed even when one of the
                            // setters throws.
                            oDocument.TransactionEnd();
                        }
                    }
                });
            }
        }


        public void ExpandAll(object sender, EventArgs e)
		{
            // A null item stands for the root, so the whole tree is expanded recursively.
            m_oOutlineView.ExpandItem(null, expandChildren: true);
		}

        public void CollapseAll(object sender, EventArgs e)
		{
			m_oOutlineView.CollapseItem(null, collapseChildren: true);
		}

		#endregion

        /// <summary>
        /// Reloads from the saved document's outline, which may not be the active document.
        /// </summary>
        private void Documents_OnDocSaved(Document pDocument)
        {
            ReloadOutLine(pDocument.DocCatalog.Outline);
		}

		/// <summary>
		/// A null context, meaning no document, clears the tree. The buttons are refreshed on the
		/// tab registered in DockTabs, not on this instance.
		/// </summary>
		private void HandleOnDocumentContextSwitch(DocumentContextSwitchEventArgs e)
		{
			IDocumentContextCore oContext = e.DocumentContext;
			if (oContext == null)
			{
                Bookmarks.SetCurrentOutlineItem(null);
			}
			else
			{
				Bookmarks.SetCurrentOutlineItem(oContext.Document.DocCatalog.Outline);
			}

			m_oOutlineView.ReloadData();

			BookmarksTab oTab = Mirilix.Framework.Redline.Core.DockTabs[BookmarksTab.DOCK_TAB_KEY] as BookmarksTab;
			oTab.RefreshButtons();
		}

        /// <summary>
        /// Points the shared Bookmarks at pOutline, redraws the whole tree and updates the buttons;
        /// used after a save and after a delete.
        /// </summary>
        public void ReloadOutLine(Outline pOutline)
		{
            Bookmarks.SetCurrentOutlineItem(pOutline);
            m_oOutlineView.ReloadData();
			RefreshButtons();
		}

		/// <summary>
		/// Does nothing when Find has no bookmark for pOutline.
		/// </summary>
		public void SelectItem(OutlineItem pOutline)
		{
			PlatformCommon.Bookmark oBookmark = Bookmarks.Find(pOutline);
			if (oBookmark != null)
			{
				// The ancestors are expanded first, from the top down, because RowForItem returns -1
				// for an item whose row is hidden inside a collapsed ancestor.
				List<PlatformCommon.Bookmark> oAncestors = new List<PlatformCommon.Bookmark>();
				// Walks up the parents and inserts each one at the front, so for C under B under A
				// the list becomes [A, B]. ExpandItem with false then opens only that item, not
				// its descendants.
				for (PlatformCommon.Bookmark oParent = oBookmark.Parent; oParent != null; oParent = oParent.Parent) { oAncestors.Insert(0, oParent); }
				foreach (PlatformCommon.Bookmark oParent in oAncestors) { m_oOutlineView.ExpandItem(oParent, false); }
				nint lRowIndex = m_oOutlineView.RowForItem(oBookmark);
				m_oOutlineView.SelectRow(lRowIndex, byExtendingSelection: false);
				m_oOutlineView.ScrollRowToVisible(lRowIndex);
			}
		}

		public void SelectRowIndexes(NSIndexSet pIndexSet, bool pByExtendingSelection)
		{
			// Passes straight to the table; pByExtendingSelection adds the rows to the current
			// selection instead of replacing it.
			m_oOutlineView.SelectRows(pIndexSet, pByExtendingSelection);
		}

		public void EditSelectedItem()
		{
			// SelectedRow is -1 when nothing is selected. EditName is then called with
			// pMakeIfNecessary true, so a cell view is created even if the row has none yet.
			nint lRowIndex = m_oOutlineView.SelectedRow;
			if (lRowIndex != -1)
			{
				EditName(0, lRowIndex, true);
			}
		}

		public void DeleteSelectedItem()
		{
			// Only selected items with no selected ancestor are deleted, so a child is never
			// deleted on its own after an ancestor that is also selected.
			List<PlatformCommon.Bookmark> oBookmarks = FindDeepestNodes();
			if (oBookmarks.Count > 0)
			{
				Document oDocument = Common.Application.AApplicationMac.Core.ActiveDocument;
				oDocument.TransactionStart(Mirilix.Apple.Resources.Resources.StrDeleteBookmark, DocTransRebuildEnum.TransRebuildBookmarks);
				try
				{
					foreach (PlatformCommon.Bookmark oBookmark in oBookmarks)
					{
						oBookmark.OutlineItem.Delete();
					}
				}
				finally
				{
					oDocument.TransactionEnd();
				}

				// Rebuilds the tree from the active document's outline once the transaction has
				// ended.
				ReloadOutLine(PlatformCommon.AApplicationBase.Core.ActiveDocumentContext.Document.DocCatalog.Outline);
			}
		}

		/// <summary>
		/// Keeps each selected bookmark whose chain of parents has no other selected bookmark in
		/// it. For example, selecting A, A's child B, and an unrelated C returns A and C.
		/// </summary>
		private List<PlatformCommon.Bookmark> FindDeepestNodes()
		{
			List<PlatformCommon.Bookmark> oDeepestNodes = new List<PlatformCommon.Bookmark>();

			List<PlatformCommon.Bookmark> oSelected = new List<PlatformCommon.Bookmark>();
			NSIndexSet oSelectedTableRows = m_oOutlineView.SelectedRows;
			foreach (nuint i in oSelectedTableRows)
			{
				oSelected.Add(m_oOutlineView.ItemAtRow((nint)i) as PlatformCommon.Bookmark);
			}

			if (oSelected != null)
			{
				foreach (PlatformCommon.Bookmark oBookmark in oSelected)
				{
					bool bIsDeepestNode = true;
					PlatformCommon.Bookmark oParent = oBookmark.Parent;
					while (oParent != null)
					{
						if (oSelected.Contains(oParent))
						{
							bIsDeepestNode = false;
							break;
						}

						oParent = oParent.Parent;
					}

					if (bIsDeepestNode)
					{
						oDeepestNodes.Add(oBookmark);
					}
				}
			}

			return oDeepestNodes;
		}

		/// <summary>
		/// Returns the selected bookmark's outline item. When nothing is selected, SelectedBookmark
		/// is null and the active document's root outline is returned instead.
		/// </summary>
		public Outline SelectedOutLine
		{
			get
			{
				PlatformCommon.Bookmark oBookmark = SelectedBookmark;
				if (oBookmark != null)
				{
					return oBookmark.OutlineItem;
				}

				return PlatformCommon.AApplicationBase.Core.ActiveDocumentContext.Document.DocCatalog.Outline;
			}
		}

		public PlatformCommon.Bookmark SelectedBookmark
		{
			// With no selection SelectedRow is -1, ItemAtRow gives no item, and the result is
			// null.
			get { return m_oOutlineView.ItemAtRow(m_oOutlineView.SelectedRow) as PlatformCommon.Bookmark; }
		}

		public PlatformCommon.Bookmarks Bookmarks { get; set; }

		#region Datasources


		/// <summary>
		/// Builds each row's display and reacts to selection changes, reading the same Bookmarks
		/// instance as the data source.
		/// </summary>
		private class BookmarksDelegate : NSOutlineViewDelegate
		{
		    public BookmarksDelegate(PlatformCommon.Bookmarks pBookmarks)
			{
				Bookmarks = pBookmarks;
			}

			public PlatformCommon.Bookmarks Bookmarks { get; private set; }

			public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
			{
				PlatformCommon.Bookmark oBookmark = item as PlatformCommon.Bookmark;
				NSTextField oTextField = new NSTextField();
				oTextField.StringValue = oBookmark.Title;
				// A missing color and pure black (R, G and B all 0) are both drawn white, so no
				// title is drawn black on the dark grey table.
				NSColor oColor = !oBookmark.Color.HasValue ? NSColor.White : NSColor.FromCGColor(oBookmark.Color.Value.ToCGColor());
				if (oBookmark.Color.HasValue && oBookmark.Color.Value.R == 0 && oBookmark.Color.Value.G == 0 && oBookmark.Color.Value.B == 0)
				{
					oColor = NSColor.White;
				}
				oTextField.TextColor = oColor;
				oTextField.Editable = false;
				oTextField.DrawsBackground = false;
				oTextField.Bezeled = false;
				oTextField.Selectable = false;
				oTextField.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
				// The flags are compared with ==, so only exactly Bold, exactly Italic, or exactly
				// Bold|Italic changes the font. Any other combination keeps the default font.
				if (oBookmark.Flags != OutlineItemFlagEnu.None)
				{
					NSFontManager oFontManager = new NSFontManager();
                    if (oBookmark.Flags == OutlineItemFlagEnu.BoldFlag)
                    {
                        oTextField.Font = oFontManager.FontWithFamily(oTextField.Font.FamilyName, NSFontTraitMask.Bold, 0, oTextField.Font.PointSize);
                    }
                    if (oBookmark.Flags == OutlineItemFlagEnu.ItalicFlag)
                    {
                        oTextField.Font = oFontManager.FontWithFamily(oTextField.Font.FamilyName, NSFontTraitMask.Italic, 0, oTextField.Font.PointSize);
                    }
                    if (oBookmark.Flags == (OutlineItemFlagEnu.BoldFlag | OutlineItemFlagEnu.ItalicFlag))
                    {
                        oTextField.Font = oFontManager.FontWithFamily(oTextField.Font.FamilyName, NSFontTraitMask.Bold | NSFontTraitMask.Italic, 0, oTextField.Font.PointSize);
                    }
				}
				return oTextField;
			}

			public override void SelectionDidChange(Foundation.NSNotification notification)
			{
				BookmarksTableView oTableView = notification.Object as BookmarksTableView;
				// Navigates to the bookmark at SelectedRow unless the table's IgnoreNavigation is
				// set, and always refreshes the registered tab's buttons.
				PlatformCommon.Bookmark oSelected = oTableView.ItemAtRow(oTableView.SelectedRow) as PlatformCommon.Bookmark;
				if (oSelected != null && !oTableView.IgnoreNavigation) { PlatformCommon.AApplicationBase.Core.DoDestination(oSelected.Destination); }
			    var oBookmarksTab = Mirilix.Framework.Redline.Core.DockTabs[BookmarksTab.DOCK_TAB_KEY] as BookmarksTab;
                oBookmarksTab.RefreshButtons();
			}

			public override NSTableRowView RowViewForItem(NSOutlineView outlineView, Foundation.NSObject item)
			{
				return new RowView();
			}

			/// <summary>
			/// Each row view is disposed as soon as the table removes it; RowViewForItem creates a
			/// new one every time.
			/// </summary>
			public override void DidRemoveRowView(NSOutlineView outlineView, NSTableRowView rowView, nint row)
			{
				rowView.Dispose();
			}
		}

		/// <summary>
		/// A null item means the invisible root: its children are the top-level entries of
		/// Bookmarks, and a bookmark's children come from its Children list.
		/// </summary>
		private class BookmarksDataSource : NSOutlineViewDataSource
		{
		    public BookmarksDataSource(PlatformCommon.Bookmarks pBookmarks)
			{
				Bookmarks = pBookmarks;
			}

			public PlatformCommon.Bookmarks Bookmarks { get; private set; }

			public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
			{
				PlatformCommon.Bookmark oBookmark = item as PlatformCommon.Bookmark;
				NSObject oChild = null;
				if (item == null)
				{
					oChild = Bookmarks[(int)childIndex];
				}
				else
				{
					oChild = oBookmark.Children[(int)childIndex];
				}

				return oChild;
			}

			public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
			{
				PlatformCommon.Bookmark oBookmark = item as PlatformCommon.Bookmark;
				// Only a bookmark that has children can be expanded; any other item returns false.
				if (oBookmark != null && oBookmark.HasChildren)
				{
					return true;
				}

				return false;
			}

			public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
			{
				PlatformCommon.Bookmark oBookmark = item as PlatformCommon.Bookmark;
				if (oBookmark == null)
				{
					return Bookmarks.Count;
				}
				else
				{
					return oBookmark.Children.Count;
				}
			}

			public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
			{
				// Gives the title as the cell's object value; the visible text comes from the
				// delegate's GetView.
				return new Foundation.NSString((item as PlatformCommon.Bookmark).Title);
			}
		}

		#endregion

		[Foundation.Export("BookmarkDoubleClick:")]
		public void DoubleClickAction(NSOutlineView pOutlineView)
		{
			IDocumentContext oDocumentContext = Common.Application.AApplicationMac.Core.ActiveDocumentContext;
			if (oDocumentContext == null)
			{
				return;
			}

			Document oDocument = oDocumentContext.Document;
			// Double-click renaming stops here if the document does not allow its outline to be
			// changed.
			if (!PlatformCommon.BookmarkCreator.CanChangeOutline(oDocument, "Rename Bookmark"))
			{
				return;
			}

			nint lColumnIndex = pOutlineView.ClickedColumn;
			nint lRowIndex = pOutlineView.ClickedRow;
			// ClickedColumn and ClickedRow are -1 when the double click is not on a cell, and then
			// nothing is edited.
			if (lColumnIndex != -1 && lRowIndex != -1)
			{
				EditName(lColumnIndex, lRowIndex, false);
			}
		}

		/// <summary>
		/// Lays a 10 point text field, filled with the current title, over the cell's view and
		/// makes it first responder so typing goes into it. When editing ends, the title is written
		/// only if it changed, and then the field is removed and that single cell is reloaded.
		/// </summary>
		private void EditName(nint pColumnIndex, nint pRowIndex, bool pMakeIfNecessary)
		{
			PlatformCommon.Bookmark oBookmark = m_oOutlineView.ItemAtRow(pRowIndex) as PlatformCommon.Bookmark;
			if (oBookmark == null)
			{
				return;
			}

			NSView oView = m_oOutlineView.GetView(pColumnIndex, pRowIndex, pMakeIfNecessary);

			m_oEditField = new NSTextField(oView.Bounds);
			m_oEditField.Font = NSFont.SystemFontOfSize(10);
			m_oEditField.StringValue = oBookmark.Title;

			m_oEditField.EditingEnded += (sender, e) =>
			{
				// An unchanged title skips the transaction entirely.
				if (m_oEditField.StringValue != oBookmark.Title)
				{
					Common.Application.AApplicationMac.Core.ActiveDocument.TransactionStart(Mirilix.Apple.Resources.Resources.StrEditBookmarkText, DocTransRebuildEnum.TransRebuildBookmarks);
					try
					{
						oBookmark.OutlineItem.Title = m_oEditField.StringValue;
					}
					finally
					{
						Common.Application.AApplicationMac.Core.ActiveDocument.TransactionEnd();
					}
				}
				m_oEditField.RemoveFromSuperview();
				m_oOutlineView.ReloadData(NSIndexSet.FromIndex(pRowIndex), NSIndexSet.FromIndex(pColumnIndex));
				RefreshButtons();
			};

			oView.AddSubview(m_oEditField);

			Common.Application.AApplicationMac.Core.MainViewController.Window.MakeFirstResponder(m_oEditField);
		}
	}
}
