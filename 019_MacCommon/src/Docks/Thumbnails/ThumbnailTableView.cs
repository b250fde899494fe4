/*
 * Shows a document's page thumbnails as a grid inside a single-column Mac table: each table row is
 * one cell holding up to ColumnCount thumbnail models from the view model, and the nested data
 * source fills those cells. Update or FullRefresh calls BuildThumbnails, which rebuilds the view
 * model, data source and column when the document changes or a full refresh is asked for, then
 * reloads and scrolls the active page into view. While a drag or a mouse move is over the table,
 * the pointer is mapped to a cell, and the cell's insertion index is stored in DraggingIndex. When
 * a drag ends inside the table, the selected pages and the active page are moved to that index and
 * the grid is fully rebuilt. Edit menu actions and arrow key equivalents are passed to application
 * features and to the active document context.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.Thumbnails;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.Apple.PDF;
using Mirilix.PDF;
using SelleTro.Framework;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Foundation.Core.Features;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using System.ComponentModel;
using PlatformCommon;
using SelleTro.Mac;
using Mirilix.Core.Framework.DocumentView;
using Mac.Common.User;
using Mac.Common.Application;

namespace Mac.Common.Docks.Thumbnails
{
	public class ThumbnailTableView : NSTableView
	{
		/// <summary>
		/// Column identifiers append a numeric ID, so the one column added gets "ThumbnailID0".
		/// </summary>
		private const string ThumbnailColumnID = "ThumbnailID";
		/// <summary>
		/// Registered in the constructor as the accepted drag type, and written with empty data by
		/// WriteRows, so it only marks the drag as a thumbnail drag.
		/// </summary>
		public const string DragID = "DummyThumbnailDrag";

		/// <summary>
		/// Taken only while a column is created and added.
		/// </summary>
		private object SYNC_ROOT = new object();

		/// <summary>
		/// Box size handed to the view model; ThumbnailSize and CellSize are derived from it.
		/// </summary>
		int m_iBoxSize;
		/// <summary>
		/// Read by GetTableColumnIndex and replaced with a new empty dictionary each time the view
		/// model is rebuilt.
		/// </summary>
		Dictionary<NSTableColumn, int> m_oColumns;
		/// <summary>
		/// Supplies the row count from the view model and builds a fresh cell per row, holding that
		/// row's slice of thumbnails.
		/// </summary>
		class ThumbnailTableSource :  NSTableViewSource
		{
			private const string ThumbnailCellIdentifier = "ThumbnailCellID";

			/// <summary>
			/// Held weakly so the source does not keep the table alive; GetRowCount guards against
			/// Container being null.
			/// </summary>
			System.WeakReference<ThumbnailTableView> m_oContainer; 
			/// <summary>
			/// Keeps every cell created since the last ReloadData, which empties it through
			/// ClearCellCache.
			/// </summary>
			List<ThumbnailTableCell> m_oCellReferenceList;

			public ThumbnailTableSource(ThumbnailTableView pContainer)
			{
				m_oContainer = new WeakReference<ThumbnailTableView> (pContainer);
				m_oCellReferenceList = new List<ThumbnailTableCell> ();
			}

			public ThumbnailTableView Container{ get{ return m_oContainer.GetTarget (); } }

			public void ClearCellCache()
			{
				m_oCellReferenceList.Clear ();
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				if (Container != null) {
					return Container.ViewModel.RowCount;
				}
				return 0;
			}

			public override NSTableRowView GetRowView (NSTableView tableView, nint row)
			{
				return new ThumbnailRowView ();
			}

			/// <summary>
			/// A new cell is built on every request rather than reused, and is recorded in the cell
			/// list.
			/// </summary>
			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				ThumbnailTableCell view = new ThumbnailTableCell (Container);

				view.Items.Clear ();

				UpdateCell (tableView, row, view);

				m_oCellReferenceList.Add (view);

				return view;
			}

			/// <summary>
			/// Row r gets items r*ColumnCount up to r*ColumnCount+ColumnCount-1. With 3 columns,
			/// row 2 gets items 6, 7 and 8. With only 7 items, row 2 gets item 6 alone, because the
			/// bounds check skips the missing items.
			/// </summary>
			private void UpdateCell(NSTableView tableView, nint row, ThumbnailTableCell cell)
			{
				int iRowCount = Container.ViewModel.ColumnCount;

				for (int col = 0; col < iRowCount; col++) {
					int iItemIndex = iRowCount * (int)row + col;

					if (iItemIndex < Container.ViewModel.ThumbnailItems.Count) {
						IThumbnailModel aModel =
							Container.ViewModel.ThumbnailItems [iItemIndex];

						cell.Items.Add (aModel);
					}
				}

				cell.Refresh ();
			}

			public override void SelectionDidChange (NSNotification notification)
			{
				NSTableView aTableView = notification.Object as NSTableView;

				if (aTableView != null) {
				}
			}

			/// <summary>
			/// Resizes each dragged item's image to the thumbnail under the drag start point and
			/// makes that thumbnail's page the active page.
			/// </summary>
			public override void DraggingSessionWillBegin(NSTableView tableView,NSDraggingSession draggingSession, CGPoint willBeginAtScreenPoint, NSIndexSet rowIndexes)
			{
				NSMutableArray itemsClasses = new NSMutableArray ();
				itemsClasses.Add (NSObject.FromObject (new NSPasteboardItem ().Class));
				draggingSession.EnumerateDraggingItems (NSDraggingItemEnumerationOptions.Concurrent, tableView, itemsClasses, new NSDictionary (), (NSDraggingItem item, nint indx, ref bool stop) => 
				{
					// The screen point is converted to window coordinates and then to table
					// coordinates before the row lookup.
					CGPoint windowPoint2 = tableView.Window.ConvertScreenToBase(willBeginAtScreenPoint);
					CGPoint viewPoint2 = tableView.ConvertPointFromView(windowPoint2, null);

					nint iRowIndex2 = tableView.GetRow ( viewPoint2 );

					// Column 0 is used because the table has a single column.
					ThumbnailTableCell aTargetCell2 = tableView.GetView (0, iRowIndex2, false) as ThumbnailTableCell;
					CGPoint pCellPoint2 = aTargetCell2.ConvertPointFromView (viewPoint2, tableView);

					IThumbnailModel aTarget2 = aTargetCell2.GetThumbnailFromPoint (pCellPoint2);

					if (aTarget2 != null) {
						NSImage aImage2 = aTargetCell2.GetThumbnailImage (pCellPoint2);

						int iActivePageIndex = Container.View.ActivePageIndex;

						// When a selection already exists, the page that is active now is marked
						// selected before the active page switches to the dragged thumbnail, so
						// GetSelectedPages includes both when the drag ends.
						if (Container.ViewModel.SelectedThumbnailCount > 0) {
							Container.ViewModel.ThumbnailItems [iActivePageIndex].IsSelected = true;
						}

						Container.View.ActivePageIndex = aTarget2.PageIndex;

						BBRectangleF aCell = aTargetCell2.GetRectangle (pCellPoint2.ToBBPointF ());

						// The drag frame is offset by the thumbnail's rectangle within the cell
						// and sized to the thumbnail image.
						CGRect oDraggingFrame = item.DraggingFrame;
						item.SetDraggingFrame (new CGRect (oDraggingFrame.X + aCell.X, oDraggingFrame.Y + aCell.Y,aImage2.Size.Width,aImage2.Size.Height), aImage2);
					}
				});
			}

			public override bool WriteRows (NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard)
			{
				// Dragging is allowed only when the document's security flags permit assembly.
				if (Container.Document.DocSecurityFlags.CanAssembleDocument) {
					pboard.SetDataForType (new NSData (), DragID);
					return true;
				} else {
					return false;
				}
			}

			/// <summary>
			/// Returns the selected indices plus the active page, sorted ascending. With {5, 2}
			/// selected and page 3 active, the result is [2, 3, 5]; with page 2 active, it is [2,
			/// 5], because the active page is not duplicated.
			/// </summary>
			private List<int> GetSelectedPages()
			{
				int nActivePageIndex = Container.View.ActivePageIndex;

				List<int> listSelectedIndices = Container.ViewModel.SelectedThumbnailIndices ();

				if (!listSelectedIndices.Contains (nActivePageIndex)) {
					listSelectedIndices.Add (nActivePageIndex);
				}

				listSelectedIndices.Sort ();

				return listSelectedIndices;
			}

			public override void DraggingSessionEnded (NSTableView tableView, NSDraggingSession draggingSession, CGPoint endedAtScreenPoint, NSDragOperation operation)
			{
				
				CGPoint windowPoint = tableView.Window.ConvertScreenToBase(endedAtScreenPoint);
				CGPoint viewPoint = tableView.ConvertPointFromView(windowPoint, null);

				// Drags that end outside the table's frame leave the pages unmoved.
				if (tableView.Frame.Contains(viewPoint)) {
					List<int> aPageIndices = GetSelectedPages ();

					try
					{
						// Set by UpdateDraggingIndex during DraggingUpdated.
						var nTargetPageIndex = Container.DraggingIndex;

						// The table is rebuilt only when the move reports success.
						if(AApplicationBase.Core.DocumentMovePages(nTargetPageIndex, aPageIndices, true, true))
						{
							Container.FullRefresh (AApplicationBase.Core.ActiveDocumentContext, Container.View);
						}
					}
					finally
					{
						// Runs even if the move throws, so the annotation batch is ended and the
						// drop index goes back to -2.
						Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(AApplicationBase.Core.ActiveDocument);
						Container.DraggingIndex = -2;
					}
				}
			}

			/// <summary>
			/// Every drop is accepted as a move; the pages are actually moved in
			/// DraggingSessionEnded.
			/// </summary>
			public override bool AcceptDrop (NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
			{
				return true;
			}

			public override NSDragOperation ValidateDrop (NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
			{
				return NSDragOperation.Move;
			}
		}

		/// <summary>
		/// The table's own drop indicator is turned off, and the cells are redrawn with the drag
		/// location instead. Frame changes rebuild the mouse tracking area.
		/// </summary>
		public ThumbnailTableView(int pBoxSize) : base()
		{
			m_iBoxSize = pBoxSize;

			RegisterForDraggedTypes (new string[] { DragID });
			DraggingDestinationFeedbackStyle = NSTableViewDraggingDestinationFeedbackStyle.None;

			NSNotificationCenter.DefaultCenter.AddObserver (NSView.FrameChangedNotification, FrameChanged, this);

			// -2 means no drop target. It is restored after a drag ends and whenever pages cannot
			// be pasted.
			DraggingIndex = -2;
		}

		public IThumbnailView View { get; set;}
		public IThumbnailViewModel ViewModel { get; private set;}
		public Mirilix.PDF.Document Document { get; set;}
		public int DraggingIndex {get; private set;}

		#region Menus

		[Export ("selectAll:")]
		public void SelectAll(NSObject sender)
		{
			// Every model is marked selected; the reload then redraws the cells.
			foreach (IThumbnailModel thumbModel in ViewModel.ThumbnailItems) {
				thumbModel.IsSelected = true;
			}

			ReloadData ();
		}

		[Export ("copy:")]
		public void Copy(NSObject sender)
		{
			ExecuteFeature ("Document.CopyPages");
		}

		/// <summary>
		/// Looks the feature up by name and runs it, with a null sender, only when it is enabled.
		/// </summary>
		private void ExecuteFeature(string pFeature)
		{
			var aFeatureManager = AApplicationBase.Core.FeatureManager;
			var aCopyFeature = aFeatureManager[pFeature] as Feature;

			if (aCopyFeature.Enabled) {
				aCopyFeature.Execute (null, System.EventArgs.Empty);
			}
		}

		[Export ("cut:")]
		public void Cut(NSObject sender)
		{
			ExecuteFeature ("Document.CutPages");
		}

		[Export ("paste:")]
		public void Paste(NSObject sender)
		{
			ExecuteFeature ("Document.PastePages");
		}
			
		#endregion

		// Use to validate the PerformKeyEquivalent
		[Export ("validateProposedFirstResponder:forEvent:")]
		public bool ValidateProposedFirstResponder (NSResponder responder, NSEvent theEvent)
		{
			return true;
		}

		/// <summary>
		/// With a box size of 100, ThumbnailSize is 120 and CellSize, which is used as the row
		/// height, is 140.
		/// </summary>
		public float ThumbnailSize { get { return 20 + m_iBoxSize; } }
		public float CellSize { get { return ThumbnailSize + 20; } }

		internal int GetTableColumnIndex(NSTableColumn pColumn)
		{
			int iResult = -1;
			m_oColumns.TryGetValue (pColumn, out iResult);
			return iResult;
		}

		public void SetBoxSize(int pBoxSize)
		{
			// When a view model exists, the new size is passed on so its layout is recomputed
			// before the reload.
			m_iBoxSize = pBoxSize;

			if (ViewModel != null) {
				ViewModel.SetBoxSize (View, m_iBoxSize, true);
			}

			ReloadData ();
		} 

		public void Update(IDocumentContextCore pContext, IThumbnailView pView)
		{
			// A context builds or reuses the thumbnails; null detaches the view model from its
			// context and drops it.
			if (pContext != null) {
				BuildThumbnails (pContext, pView);
			} else {
				Cleanup (pContext);
			}
		}

		internal void Resize()
		{
			if (ViewModel != null) {
				ViewModel.SetBoxSize (View, m_iBoxSize, true);
				// Height is ThumbnailSize per row plus 10, e.g. 120 * 4 + 10 = 490 for four rows.
				Frame = new CGRect (0, 0, Frame.Width,ThumbnailSize * ViewModel.RowCount + 10);

				ReloadData ();
			}
		}

		/// <summary>
		/// Marks every thumbnail from the lower to the higher of the given page and the active
		/// page, inclusive: active page 7 with 3 given selects 3 through 7. Nothing is deselected
		/// or reloaded here.
		/// </summary>
		public void SelectBetween(int pPageIndex)
		{
			IDocumentContextCore aContext = AApplicationMac.Core.ActiveDocumentContext;

			int nLarge = Math.Min (pPageIndex, aContext.ActivePageIndex);
			int nMin = Math.Max (pPageIndex, aContext.ActivePageIndex);

			for (int i = nLarge; i < nMin+1; i++) {
				ViewModel.ThumbnailItems[i].IsSelected = true;
			}
		}
			
        public void FullRefresh(IDocumentContext pContext, IThumbnailView pView)
        {
            BuildThumbnails (pContext, pView, true);
        }

		private void BuildThumbnails(IDocumentContextCore pContext, IThumbnailView pView, bool pFullRefresh = false)
		{
			// Captured before the reload so the scroll position can be restored afterwards.
			CGRect oVisibleRect = this.VisibleRect ();

			View = pView;

			BackgroundColor = Constants.DARK_GREY;

			// A different document or a full refresh discards the view model; otherwise only the
			// row height is reset and the data reloaded.
			if (Document != pContext.Document || pFullRefresh) {
				ViewModel = null;
			}

			Document = pContext.Document;

			if (ViewModel == null) {
				// Old columns are removed so that exactly one full-width column remains.
				foreach (NSTableColumn column in TableColumns ()) {
					RemoveColumn (column);
				}

				// MVVM pattern
				ViewModel = Redline.Factory.GetThumbnailViewModel (m_iBoxSize);

				// A single table column and no header view
				HeaderView = null;
				// A new source starts with an empty cell list.
				Source = new ThumbnailTableSource (this);

				ViewModel.SetDocumentContext (pContext);
				ViewModel.SetBoxSize (View, m_iBoxSize, true);

				m_oColumns = new Dictionary<NSTableColumn, int> ();

				float fTableWidth = (float)Frame.Width;

				AddThumbnailColumn (0, fTableWidth);
			}

			RowHeight = CellSize;
			ReloadData ();

			this.ScrollRectToVisible (oVisibleRect);

			// The active page's row is its index divided by ColumnCount: page 7 with 3 columns is
			// row 2. The table scrolls only when that row lies outside the visible rows.
			int row =  View.ActivePageIndex / ViewModel.ColumnCount; 
			var range = RowsInRect (VisibleRect ());

			if (row < (int)range.Location || row >= (int)(range.Location+range.Length)) {
				ScrollRowToVisible ((nint)row);
			}
		}
			
		private void AddThumbnailColumn(int pID, float pColumnWidth)
		{		
			lock (SYNC_ROOT) {
				NSTableColumn column = new NSTableColumn (ThumbnailColumnID + pID);
				column.Width = pColumnWidth;

				AddColumn (column);
			}
		}

		private void Cleanup(IDocumentContextCore pContext)
		{
			if (ViewModel != null) {
				ViewModel.SetDocumentContext (null);
				ViewModel = null;
			}
		}

		public override  void ReloadData()
		{
			// The cell list is cleared first because the base reload asks GetViewForItem for fresh
			// cells, which are added again.
			ThumbnailTableView.ThumbnailTableSource source = Source as ThumbnailTableView.ThumbnailTableSource;

			if (source != null) {
				source.ClearCellCache ();
			}

			base.ReloadData ();
		}

		public override bool PerformKeyEquivalent(NSEvent theEvent)
		{
			// Arrow keys are handled only when a document is open and this table is first
			// responder. Other keys go to the base class.
			if (AApplicationMac.Core.ActiveDocumentContext == null) 
			{
				return false;
			}
			if (AApplicationMac.Core.MainViewController.Window.FirstResponder != this) {
				return false;
			}

			var aFeatureManager = AApplicationMac.Core.FeatureManager;

			var aArrowUp = aFeatureManager.GetShortCut (aFeatureManager ["Arrow.Up"].Key);
			var aArrowDown = aFeatureManager.GetShortCut (aFeatureManager ["Arrow.Down"].Key);
			var aArrowLeft = aFeatureManager.GetShortCut (aFeatureManager ["Arrow.Left"].Key);
			var aArrowRight = aFeatureManager.GetShortCut (aFeatureManager ["Arrow.Right"].Key);

			if (theEvent.Characters == aArrowUp.Characters) {
				ArrowUp ();
				return true;
			} else if (theEvent.Characters == aArrowDown.Characters) {
				ArrowDown ();
				return true;
			} else if (theEvent.Characters == aArrowLeft.Characters) {
				ArrowLeft ();
				return true;
			} else if (theEvent.Characters == aArrowRight.Characters) {
				ArrowRight ();
				return true;
			}

			return base.PerformKeyEquivalent (theEvent);
		}

		private void ArrowUp()
		{
			IDocumentContext aContext = AApplicationMac.Core.ActiveDocumentContext;
			int nPageIndex = aContext.ActivePageIndex;

			// Up and down move by ColumnCount pages, one grid row: with 3 columns, page 7 goes to
			// 4 or 10.
			aContext.SetPage (nPageIndex - ViewModel.ColumnCount, false);

			(aContext.DocumentCanvas as IDocumentCanvas).Refresh ();
		}

		private void ArrowDown()
		{
			IDocumentContext aContext = AApplicationMac.Core.ActiveDocumentContext;
			int nPageIndex = aContext.ActivePageIndex;

			aContext.SetPage (nPageIndex + ViewModel.ColumnCount, false);

			(aContext.DocumentCanvas as IDocumentCanvas).Refresh ();
		}

		private void ArrowLeft()
		{
			IDocumentContext aContext = AApplicationMac.Core.ActiveDocumentContext;
			int nPageIndex = aContext.ActivePageIndex;

			// Left is ignored when the active page is the first thumbnail.
			IThumbnailModel aThumbModel = ViewModel.ThumbnailItems.FirstOrDefault();

			if (aThumbModel != null && aThumbModel.PageIndex != nPageIndex) {
				aContext.SetPage (nPageIndex - 1, false);
				(aContext.DocumentCanvas as IDocumentCanvas).Refresh ();
			}
		}

		private void ArrowRight()
		{
			IDocumentContext aContext = AApplicationMac.Core.ActiveDocumentContext;
			int nPageIndex = aContext.ActivePageIndex;

			// Right is ignored on the last thumbnail, so the page index never goes past it.
			if (ViewModel.ThumbnailItems.Last ().PageIndex != nPageIndex) {
				aContext.SetPage (nPageIndex + 1, false);
				(aContext.DocumentCanvas as IDocumentCanvas).Refresh ();
			}
		}

		/// <summary>
		/// The drop target is refreshed on every drag update before the base result is returned.
		/// </summary>
		public override NSDragOperation DraggingUpdated (NSDraggingInfo sender)
		{
			UpdateDraggingIndex (sender.DraggingLocation);

			return base.DraggingUpdated (sender);
		}

		private void UpdateDraggingIndex(CGPoint pWindowPoint)
		{
			// All visible cells are cleared first, so only the cell under the pointer shows an
			// insertion mark.
			ClearDraggingIndexOnVisibleRows ();

			nint iRow = GetRow (ConvertPointFromView (pWindowPoint, null));
			// The row is clamped to the range 0 to RowCount-1 before the cell is looked up.
			if (iRow >= RowCount) {
				iRow = RowCount - 1;
			}
			if (iRow < 0) {
				iRow = 0;
			}

			ThumbnailTableCell aTargetCell = GetView (0, iRow, false) as ThumbnailTableCell;

			if (aTargetCell != null) {
				aTargetCell.SetDraggingLocation (aTargetCell.ConvertPointFromView (pWindowPoint, null));
				aTargetCell.NeedsDisplay = true;

				DraggingIndex = aTargetCell.DraggingIndex;
			}
		}

		private void ClearDraggingIndexOnVisibleRows()
		{
			CGRect rect = this.VisibleRect ();
			NSRange visibleRows = base.RowsInRect (rect);
			for (nint row = visibleRows.Location; row < visibleRows.Location + visibleRows.Length; row++) {
				ThumbnailTableCell aCell = base.GetView (0, row, false) as ThumbnailTableCell;

				if (aCell != null) {
					aCell.ResetDragLocation ();
					aCell.NeedsDisplay = true;
				}
			}
		}

		public void RenameActivePage(int pPageIndex)
		{
			// A page sits in row pageIndex / ColumnCount. The label is renamed only if that row's
			// cell currently exists.
			int row = pPageIndex / ViewModel.ColumnCount;

			ThumbnailTableCell aCell = GetView (0, row, false) as ThumbnailTableCell;

			if (aCell != null) {
				aCell.RenamePageLabel (ViewModel.ThumbnailItems [pPageIndex]);
			}
		}

		public override void MouseMoved (NSEvent theEvent)
		{
			base.MouseMoved (theEvent);

			// Mouse moves show a paste insertion point while pages can be pasted; otherwise the
			// marks are cleared and the index is reset.
			if (PageClipboardUtil.CanPastePages ()) {
				UpdateDraggingIndex (theEvent.LocationInWindow);
			} else {
				ClearDraggingIndexOnVisibleRows ();
				DraggingIndex = -2;
			}
		} 

		NSTrackingArea m_oTrackingArea;

		/// <summary>
		/// Replaces the tracking area so that it covers the current bounds, which keeps mouse-moved
		/// events arriving after a resize.
		/// </summary>
		private void UpdateTrackingRect()
		{
			if (m_oTrackingArea != null) {
				RemoveTrackingArea (m_oTrackingArea);
			}

			var trackingOptions = NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways;
			m_oTrackingArea = new NSTrackingArea(Bounds, trackingOptions, owner:this, userInfo:new NSDictionary());

			AddTrackingArea(m_oTrackingArea);
		}

		/// <summary>
		/// Triggered by the frame-change observer added in the constructor.
		/// </summary>
		public void FrameChanged(NSNotification pNotification)
		{
			UpdateTrackingRect ();
		}
	}
}
