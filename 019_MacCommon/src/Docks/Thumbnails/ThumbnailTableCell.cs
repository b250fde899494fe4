/*
 * Draws one row of page thumbnails in equal-width columns across the cell's frame, and handles
 * clicks, trackpad rotation, drag insertion lines, context menus and inline page-label editing.
 * DrawCell draws each item in turn: a white background, then a cached image or a background build,
 * then a border for the active or selected page, then the label. DrawCell also rebuilds the label
 * hit-rectangle cache that MouseDown and RenamePageLabel read, so labels can only be edited after
 * the cell has drawn once. When a page has no usable cached image, a background build is started
 * and a redraw is queued on the main thread once it finishes; when a cached image can't be drawn,
 * a timer queues a redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

using AppKit;
using CoreGraphics;
using Foundation;

using Mirilix.Apple.PDF;
using Mirilix.Core.Application.Thumbnails;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using ElriLio.PDF.Adapter;
using Mirilix.PDF;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;
using SelleTro.Framework;

using Mac.Common.Application;

using MacUIControls;
using PlatformCommon;

namespace Mac.Common.Docks.Thumbnails
{
    /// <summary>
    /// The owning ThumbnailTableView supplies the view model (column count, selection), the
    /// document view (active page, label visibility) and the ReloadData/SelectBetween calls used
    /// for selection.
    /// </summary>
    public class ThumbnailTableCell : BBViewLayerBacked
    {
        public const float THUMBNAIL_SIZE = 120.0f;
        /// <summary>
        /// Top offset of every thumbnail rectangle; because the view is flipped, this is the
        /// distance down from the cell's top edge.
        /// </summary>
        public const float THUMBNAIL_PADDING = 15.0f;
        /// <summary>
        /// Gap between a thumbnail's bottom and its label, and the left inset of the label inside
        /// its column.
        /// </summary>
        public const float LABEL_PADDING = 5.0f;
        /// <summary>
        /// Stroke width of the drag insertion line, and its offset up from the frame bottom in
        /// single-column layout.
        /// </summary>
        public const float DRAG_LINE_HEIGHT = 3.0f;
        /// <summary>
        /// Height of the label area and the rename field; also the inset at both ends of the drag
        /// line and the amount a column's width is reduced when centring a label.
        /// </summary>
        public const float PAGE_LABEL_EDIT_HEIGHT = 20.0f;

		/// <summary>
		/// Held weakly so the cell does not keep its table alive; every use reads the table through
		/// GetTarget.
		/// </summary>
		private WeakReference<ThumbnailTableView> m_oContainer;
		/// <summary>
		/// The thumbnail under the pointer during a rotate gesture; null when no rotation is in
		/// progress or editing is not permitted.
		/// </summary>
		private IThumbnailModel m_oRotatingThumbnail = null;
		/// <summary>
		/// Rotation accumulated over a gesture, in degrees; DrawCell rotates the thumbnail by it
		/// and TouchesEndedWithEvent converts it to radians when it commits.
		/// </summary>
		private float m_fRotation = 0;
		/// <summary>
		/// One-shot redraw timer: DrawThumbnail enables it when a cached image could not be drawn,
		/// and HandleElapsed disables it again.
		/// </summary>
		private Timer m_oReRenderTimer;
        /// <summary>
        /// Maps each drawn label's bounds to its thumbnail; null until the first DrawCell, which
        /// replaces it on every draw.
        /// </summary>
        private Dictionary<CGRect, IThumbnailModel> _pageLabelRects = null;
        private readonly IPDFGraphicsFactory m_oPDFGraphicsFactory;

        /// <summary>
        /// Static, so one lock is shared by every cell; it makes the IsLoading check-and-set in
        /// DrawThumbnail atomic across cells.
        /// </summary>
        private static Object SYNC_ROOT = new Object();
        private static int threadCount = 0;

        public ThumbnailTableCell(ThumbnailTableView pContainer)
        {
            m_oContainer = new WeakReference<ThumbnailTableView>(pContainer);
            Items = new List<IThumbnailModel>();

			// The timer is created disabled, so nothing fires until DrawThumbnail enables it.
			m_oReRenderTimer = new Timer();
			m_oReRenderTimer.Interval = 100;
			m_oReRenderTimer.Elapsed += HandleElapsed;

			m_oPDFGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
        }

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so the timer is disabled
		/// first to make it one-shot, and NeedsDisplay is set through BeginInvokeOnMainThread
		/// because AppKit views must be changed on the main thread.
		/// </summary>
		void HandleElapsed(object sender, ElapsedEventArgs e)
		{
			m_oReRenderTimer.Enabled = false;
			System.Threading.Thread.Sleep(5);
            BeginInvokeOnMainThread(() => {
				NeedsDisplay = true;
			});
		}

        public List<IThumbnailModel> Items
        {
            get;
            set;
        }

        /// <summary>
        /// A flipped view puts the origin at the top left with y growing downward, which
        /// GetRectangle and DrawPageLabel rely on to place labels below thumbnails.
        /// </summary>
        public override bool IsFlipped
        {
            get { return true; }
        }

        public CGPoint DragLocation
        {
            get;
            private set;
        }

        public float DrawDragLocation
        {
            get;
            private set;
        }

        public int DraggingIndex
        {
            get;
            private set;
        }

        public void Refresh()
        {
            NeedsDisplay = true;
        }

        /// <summary>
        /// dirtyRect is ignored: every item is redrawn, which also refreshes the label rectangle
        /// cache.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            if (Items != null)
            {
                DrawCell();
            }
        }

		/// <summary>
		/// Always reports true so the view receives touch events, including the
		/// TouchesEndedWithEvent that commits a rotation; the setter only forwards to the base
		/// class.
		/// </summary>
		public override bool AcceptsTouchEvents
		{
			get { 
				return true;
			}
			set {
				base.AcceptsTouchEvents = value;
			}
		}

		/// <summary>
		/// Commits a rotate gesture: the accumulated degrees become one RotatePageBy call inside a
		/// single document transaction, so the rotation is one undoable step. The rotation state is
		/// then cleared even when no thumbnail was targeted.
		/// </summary>
		public override void TouchesEndedWithEvent(NSEvent theEvent)
		{
			base.TouchesEndedWithEvent(theEvent);

			if (m_oRotatingThumbnail != null) {
				m_oRotatingThumbnail.Page.Document.TransactionStart(Mirilix.Apple.Resources.Resources.StrFeatureRotatePages, DocTransRebuildEnum.Default, null);
				m_oRotatingThumbnail.RotatePageBy(BBMath.DegreesToRadians(m_fRotation));
				m_oRotatingThumbnail.Page.Document.TransactionEnd();
			}
			m_fRotation = 0;
			m_oRotatingThumbnail = null;
			NeedsDisplay = true;
		}

		/// <summary>
		/// Each rotate event re-checks permission and looks up the thumbnail under the pointer.
		/// Without assemble/edit rights the target is cleared and the base handler is skipped.
		/// Deltas are subtracted into m_fRotation; for example, events of 10 and 15 give -25.
		/// </summary>
		public override void RotateWithEvent(NSEvent theEvent)
		{
			DocSecurityFlags flags = PlatformCommon.AApplicationBase.Core.ActiveDocument.DocSecurityFlags;
			if (!flags.CanAssembleOrEditDocument) {
				m_oRotatingThumbnail = null;
				return;
			}

			base.RotateWithEvent(theEvent);
			// The target is looked up again on every event, so moving the pointer off all
			// thumbnails drops it; the accumulated angle is kept until the touches end.
			m_oRotatingThumbnail = GetThumbnailFromPoint(ConvertPointFromView(theEvent.LocationInWindow, null));

			if (m_oRotatingThumbnail != null) {
				m_fRotation -= theEvent.Rotation;
				NeedsDisplay = true;
			}
		}

        /// <summary>
        /// Each item gets a fresh graphics object, and PushGS/PopGS keep the rotation transform
        /// from leaking into the next item. incrementor is the item's position in Items, which is
        /// the column index GetRectangle and DrawPageLabel expect.
        /// </summary>
        private void DrawCell()
        {
            // Refresh page label rectangle cache
            _pageLabelRects = new Dictionary<CGRect, IThumbnailModel>();
            // create a variable here that increments for each pagelabel drawn
            var incrementor = 0;

            foreach (IThumbnailModel item in Items)
            {
                if (this.m_oContainer.GetTarget().ViewModel != null)
                {
                    APDFGraphics graphics = m_oPDFGraphicsFactory.CreatePDFGraphics(null, APDFGraphicsType.GraphicsContext);
                    graphics.PushGS();
                    BBRectangleF pageRectangle = GetRectangle(incrementor);

                    // Only the thumbnail being rotated is transformed, about its centre; a
                    // rectangle at (10,15) sized 100×140 turns about (60,85).
                    if (item == m_oRotatingThumbnail) {
                        BBMatrix mtx = BBMatrix.Identity;
                        mtx.RotateAt(m_fRotation, new BBPointF(pageRectangle.X + pageRectangle.Width / 2, pageRectangle.Y + pageRectangle.Height / 2));
                        graphics.MultiplyTransform(mtx);
                    }

                    DrawBackground(graphics, item, pageRectangle);
                    DrawThumbnail(graphics, item, pageRectangle);
                    DrawActivePageBorder(graphics, item, pageRectangle);
                    DrawPageLabel(item, incrementor);

                    // each time we call drawpagelabel, increment
                    incrementor++;

                    // This runs inside the item loop, so the same insertion line is stroked once
                    // per drawn item.
                    if (!DragLocation.IsEmpty)
                    {
                        graphics.StrokeColor = BBColor.BB_BLUE10;
                        graphics.StrokeWidth = DRAG_LINE_HEIGHT;
                        // With several columns the line is vertical at x = DrawDragLocation, inset
                        // 20 from top and bottom; with one column it is horizontal at y =
                        // DrawDragLocation, inset 20 from each side.
                        if (this.m_oContainer.GetTarget().ViewModel.ColumnCount > 1)
                        {
                            graphics.DrawLine(new BBPointF(DrawDragLocation, PAGE_LABEL_EDIT_HEIGHT), new BBPointF(DrawDragLocation, (float)Frame.Height-PAGE_LABEL_EDIT_HEIGHT));
                        }
                        else
                        {
                            graphics.DrawLine(new BBPointF(PAGE_LABEL_EDIT_HEIGHT, DrawDragLocation), new BBPointF((float)Frame.Width - PAGE_LABEL_EDIT_HEIGHT, DrawDragLocation));
                        }
                    }

                    graphics.PopGS();
                }
            }
        }

        /// <summary>
        /// An empty DragLocation is what makes DrawCell stop drawing the insertion line.
        /// </summary>
        public void ResetDragLocation()
        {
            DragLocation = CGPoint.Empty;
            DrawDragLocation = 0.0f;
            DraggingIndex = 0;
        }

        /// <summary>
        /// Places the insertion point after the last item whose centre lies before the pointer. It
        /// defaults to before the first item: index PageIndex-1 at 1.5, half the line width.
        /// Example: frame 600 wide with 3 columns gives 200-wide columns, and a 100-wide item 1
        /// centred at x 300. A pointer at x 350 puts the line at 400 and DraggingIndex at item 1's
        /// PageIndex.
        /// </summary>
        public void SetDraggingLocation(CGPoint pPoint)
        {
            DragLocation = pPoint;
            DrawDragLocation = 1.5f;
            DraggingIndex = Items[0].PageIndex - 1;

            for (int i = 0; i < Items.Count; i++)
            {
                BBRectangleF itemRect = GetRectangle(i);
                BBPointF itemCenter = new BBPointF((itemRect.Left + itemRect.Right) / 2, (itemRect.Bottom + itemRect.Top) / 2);
	            int columnCount = m_oContainer.GetTarget().ViewModel.ColumnCount;
				float controlWidth = (float)(Frame.Width / columnCount);

                if (columnCount > 1)
				{
					if (DragLocation.X > itemCenter.X)
					{
						// Half a column past the item centre is the right edge of that item's
						// column, so the line falls on the column boundary.
						DrawDragLocation = itemCenter.X + (controlWidth / 2);
						DraggingIndex = Items[i].PageIndex;
					}                        
				}
				else
				{
					if (DragLocation.Y > itemCenter.Y)
					{
						// In single-column layout any item above the pointer moves the line to the
						// cell's bottom, DRAG_LINE_HEIGHT up from Frame.Bottom.
						DrawDragLocation = (float)Frame.Bottom - DRAG_LINE_HEIGHT;
						DraggingIndex = Items[i].PageIndex;
					}
				}
            }
        }

        /// <summary>
        /// Finds the cached label rectangle for pItem, keeping the last match, and opens the editor
        /// there. It needs a prior DrawCell with labels shown; with no match the rectangle stays
        /// CGRect.Empty, so the field opens at y 0.
        /// </summary>
        public void RenamePageLabel(IThumbnailModel pItem)
        {
            CGRect rect = CGRect.Empty;
            foreach (CGRect key in _pageLabelRects.Keys)
            {
                if(_pageLabelRects[key] == pItem)
                {
                    rect = key;
                }
            }
            EditPageLabel(rect, pItem);
        }

        private void EditPageLabel(CGRect pRect, IThumbnailModel pItem)
        {
            // The field's x and width come from the thumbnail's column, PageIndex % Items.Count;
            // with 3 items per row, page 7 maps to column 1. Its y comes from the label rectangle.
            BBRectangleF pageRectangle = GetRectangle(pItem.PageIndex % Items.Count);
            TextFieldEditor textField = new TextFieldEditor(new CGRect((nfloat)pageRectangle.X, pRect.Y, (nfloat)pageRectangle.Width, PAGE_LABEL_EDIT_HEIGHT));
            textField.StringValue = pItem.PageLabel;
            // On end of editing the new label is saved, the field removed, the cell redrawn and
            // the application notified of the label change.
            textField.EditingEnded += delegate
            {
                pItem.SetPageLabel(textField.StringValue);
                textField.RemoveFromSuperview();
                NeedsDisplay = true;

                AApplicationMac.Core.DoPageLabelChange();
            };

            AddSubview(textField);

            // Focus moves to the field so typing starts immediately.
            textField.BecomeFirstResponder();
        }

        /// <summary>
        /// A double click edits the label under the pointer when the rename feature is enabled. Any
        /// other click changes selection by modifier, reloads the table and makes the table first
        /// responder. Clicking empty space with no modifier clears the selection, because
        /// SelectSinglePage deselects before checking for null.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            if (theEvent.ClickCount == 2)
            {
                if(AApplicationMac.Core.FeatureManager["Document.PageLabelRename"].Enabled)
                {
                    CGPoint point = ConvertPointFromView(theEvent.LocationInWindow, null);
                    foreach (CGRect rect in _pageLabelRects.Keys)
                    {
                        if (rect.Contains(point))
                        {
                            EditPageLabel(rect, _pageLabelRects[rect]);
                        }
                    }
                }
            }
            else
            {
                IThumbnailModel item = GetThumbnailFromPoint(ConvertPointFromView(theEvent.LocationInWindow, null));

                if (item != null)
                {
                    // The base handler runs only for clicks on a thumbnail; clicks in gaps or on
                    // labels still reach the selection code with a null item.
                    base.MouseDown(theEvent);
                }
            
                bool isCommand = (theEvent.ModifierFlags & NSEventModifierMask.CommandKeyMask) == NSEventModifierMask.CommandKeyMask;
                bool isShift = (theEvent.ModifierFlags & NSEventModifierMask.ShiftKeyMask) == NSEventModifierMask.ShiftKeyMask;

                // Command is tested before Shift, so Command+Shift toggles a single page rather
                // than extending a range.
                if (isCommand)
                {
                    CommandSelectPage(item);
                }
                else if (isShift)
                {
                    ShiftSelectPage(item);
                }
                else
                {
                    SelectSinglePage(item);
                }
            
                m_oContainer.GetTarget().ReloadData();
                
                AApplicationMac.Core.MainViewController.Window.MakeFirstResponder(m_oContainer.GetTarget());
            }
        }

        /// <summary>
        /// Replaces the selection by making the clicked page the active page.
        /// </summary>
        private void SelectSinglePage(IThumbnailModel pThumbnail)
        {            
            m_oContainer.GetTarget().ViewModel.DeselectAll();
            if (pThumbnail != null)
            {
                AApplicationMac.Core.ActiveDocumentContext.SetPage(pThumbnail.PageIndex, true);
            }
        }

        /// <summary>
        /// Toggles one page without touching the rest of the selection; a null item is ignored.
        /// </summary>
        private void CommandSelectPage(IThumbnailModel pThumbnail)
        {
            if(pThumbnail != null)
            {
                pThumbnail.IsSelected = !pThumbnail.IsSelected;
            }
        }

        /// <summary>
        /// Clears the selection, then has the table select the range that ends at the clicked page;
        /// a null item leaves nothing selected.
        /// </summary>
        private void ShiftSelectPage(IThumbnailModel pThumbnail)
        {
            m_oContainer.GetTarget().ViewModel.DeselectAll();
            if (pThumbnail != null)
            {
                m_oContainer.GetTarget().SelectBetween(pThumbnail.PageIndex);
            }   
        }

        /// <summary>
        /// Right-clicking a page outside the current selection makes it the only active page;
        /// right-clicking a selected page keeps a multi-page selection, so the menu acts on all of
        /// it. The menu is returned even over empty space.
        /// </summary>
        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
            IThumbnailModel item = GetThumbnailFromPoint(ConvertPointFromView(theEvent.LocationInWindow, null));

            // Bring the menu forward
            if (item != null)
            {
                List<int> indices = DialogUtilities.GetSelectedPageIndices();

                if (indices.Contains(item.PageIndex) == false)
                {
					m_oContainer.GetTarget().ViewModel.DeselectAll();
                    AApplicationMac.Core.ActiveDocumentContext.SetPage(item.PageIndex, true);
                }
            }

            return ((AApplicationMac.Core.MenuManager.CreateThumbnailContextMenu().BBMenu) as NativeMenu).Menu;
        }

        /// <summary>
        /// Hit-tests only the thumbnail rectangles, not labels or gaps, and returns the first item
        /// whose rectangle contains the point, or null.
        /// </summary>
        public IThumbnailModel GetThumbnailFromPoint(CGPoint pPoint)
        {
            BBPointF point = pPoint.ToBBPointF();

            for (int i = 0; i < Items.Count; i++)
            {
                BBRectangleF rect = GetRectangle(i);
                if (rect.Contains(point))
                {
                    return Items[i];
                }
            }

            return null;
        }

        public BBRectangleF GetRectangle(BBPointF pPoint)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                BBRectangleF rect = GetRectangle(i);
                if (rect.Contains(pPoint))
                {
                    return rect;
                }
            }

            return BBRectangleF.Empty;
        }

        /// <summary>
        /// Centres the item horizontally in its column at a fixed top offset. Frame 600 wide with 2
        /// columns gives 300 per column, so a 120-wide item at index 1 sits at x = 90 + 300 = 390,
        /// y = 15.
        /// </summary>
        private BBRectangleF GetRectangle(int pIndex)
        {
            float controlWidth = (float)(Frame.Width / m_oContainer.GetTarget().ViewModel.ColumnCount);
            float x = (controlWidth - Items[pIndex].Width) / 2 + (pIndex * controlWidth);
            float y = THUMBNAIL_PADDING;

            return new BBRectangleF(x, y, Items[pIndex].Width, Items[pIndex].Height);
        }

        /// <summary>
        /// A white fill under the page image gives pages without an opaque background a white
        /// backdrop.
        /// </summary>
        private static void DrawBackground(APDFGraphics pGraphics, IThumbnailModel pItem, BBRectangleF pPageRect)
        {
            pGraphics.FillColor = BBColor.White;
            pGraphics.FillRectangle(pPageRect);
        }

		/// <summary>
		/// A 2-point blue outline marks both the document's active page and every selected page.
		/// </summary>
		public void DrawActivePageBorder(APDFGraphics pGraphics, IThumbnailModel pItem, BBRectangleF pPageRect)
		{
			if (pItem.PageIndex == m_oContainer.GetTarget().View.ActivePageIndex || pItem.IsSelected)
			{
				pGraphics.StrokeColor = BBColor.BB_BLUE10;
				pGraphics.StrokeWidth = 2;
				pGraphics.DrawRectangle(pPageRect);
			}
		}

        /// <summary>
        /// Renders the thumbnail under pPoint into an off-screen RGBA bitmap of the item's size,
        /// flips it vertically and wraps it as an NSImage of the same size. The item is
        /// dereferenced without a check, so the point must lie on a thumbnail.
        /// </summary>
        public NSImage GetThumbnailImage(CGPoint pPoint)
        {
            IThumbnailModel item = GetThumbnailFromPoint(pPoint);
            float scale = item.Page.GetCachedImageScale(PageCachedImageType.Low);

            IPDFGraphicsFactory graphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
            IPDFBitmap pdfBitmap = graphicsFactory.CreatePDFBitmap((int)item.Width, (int)item.Height, PDFPixelFormat.ThirtyTwoBitsRgbaPreMultipliedAlpha, 1);
            APDFGraphics graphics = APDFGraphics.FromImage(pdfBitmap, APDFGraphicsType.GraphicsContext);
            graphics.FillColor = BBColor.White;
            graphics.FillRectangle(0, 0, item.Width, item.Height);
            item.Page.DrawCachedImage(graphics, BBPointF.Empty, scale, 1.0f, true, PageCachedImageType.Low);
            graphics.Dispose();

            IPDFBitmap flippedBitmap = PlatformCommonUtilities.FlipImageVertically(pdfBitmap);
            BBImageMac image = PlatformAdapter.GraphicsAdapter.FromCGImage((flippedBitmap as ADrawImage).Image) as BBImageMac;
            NSImage bitmap = image.ToNSImage();
            bitmap.Size = new CGSize(item.Width, item.Height);
            return bitmap;
        }

        private static CGRect GetPageRectangle(IThumbnailModel pItem, float pX, float pY)
        {
            return new CGRect(pX, pY, pItem.Width, pItem.Height);
        }


        /// <summary>
        /// Uses the low-resolution cached image when its scale is at least 90% of the display
        /// scale. Example: a page 600 wide shown 120 wide needs 0.2; a cached 0.19 gives 0.95 and
        /// is drawn, but a cached 0.15 gives 0.75 and starts a rebuild. While a rebuild runs, only
        /// the white background shows for that item.
        /// </summary>
        private void DrawThumbnail(APDFGraphics pGraphics, IThumbnailModel item, BBRectangleF pPageRect)
        {
            try
            {
                // If the thumbnail already has a low res image cached, draw that thumbnail.
                float cachedScale = item.Page.GetCachedImageScale(PageCachedImageType.Low);
                float cachedScaleMultiple = pPageRect.Width / item.Page.Width;

                if (item.Page.HasCachedImage(PageCachedImageType.Low) && 
                    cachedScale / cachedScaleMultiple > 0.9f)
                {
                    bool drawnCachedImage = item.Page.DrawCachedImage(pGraphics, pPageRect.Location, pPageRect.Width / item.Page.Width, 1, true, PageCachedImageType.Low);

                    // When the first call reports nothing drawn, it is retried with the fourth
                    // argument false and a redraw is queued 100 ms later.
                    if (drawnCachedImage == false)
                    {
                        item.Page.DrawCachedImage(pGraphics, pPageRect.Location, pPageRect.Width / item.Page.Width, 1, false, PageCachedImageType.Low);
                        m_oReRenderTimer.Enabled = true;
                    }
                }
                else
                {
                    // The lock plus the IsLoading flag ensure that at most one background build
                    // per item is started, however many draws or cells reach this point.
                    lock (SYNC_ROOT)
                    {   
                        if (!item.IsLoading)
                        {
                            item.IsLoading = true;
                            
                            var task = System.Threading.Tasks.Task.Factory.StartNew(() => {
                                try
                                {
                                    DrawCachedThumbnail(pGraphics, item, pPageRect.ToRect());
                                }
                                catch (Exception e)
                                {
                                    PDFUtil.Report.Err(e);
                                }
                            });
                            
                            // This is read right after StartNew, so it only sees a fault that is
                            // already set; errors inside the task are also reported by its own
                            // catch.
                            if (task.Exception != null)
                            {
                                foreach (var exception in task.Exception.InnerExceptions)
                                {
                                    PDFUtil.Report.Err(exception);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Runs on the background task: it polls BuildCachedImage every 10 ms until it succeeds,
        /// then on the main thread invalidates the page rectangle and clears IsLoading. The next
        /// draw can then take the cached path, or start a new build if the scale still falls short.
        /// </summary>
        private void DrawCachedThumbnail(APDFGraphics pGraphics, IThumbnailModel pItem, CGRect pPageRect)
        {
            while (!pItem.BuildCachedImage((int)Mirilix.Framework.Redline.Core.BaseDeviceScale, null))
            {
                // The image is still in the middle of being built, so we wait a bit and try again.
                System.Threading.Thread.Sleep(10);
            }
            BeginInvokeOnMainThread(() =>
            {
                SetNeedsDisplayInRect(pPageRect);
                pItem.IsLoading = false;
            });
        }

        /// <summary>
        /// Draws and records the label only when page labels are shown, so with labels hidden the
        /// rename cache stays empty. The label is centred in its column narrowed by 20 and clamped
        /// to the column's left edge plus 5. Example: 200-wide column, index 1, 40-wide text gives
        /// left = 205 + 70 = 275; text wider than 180 gets 205.
        /// </summary>
        private void DrawPageLabel(IThumbnailModel item, int pIndex)
        {
            if (m_oContainer.GetTarget().View.ShowPageLabels)
            {
                BBRectangleF pageRectangle = GetRectangle(pIndex);
                CGSize size = TextRenderingUtilities.MeasureText(item.PageLabel);

                // Determine position of page label using baked in NSString stuff because 
                // drawing stuff seems to mess up the CGGraphic on occasion
                NSString pageLabel = new NSString(item.PageLabel);
                nfloat oControlWidth = Frame.Width / m_oContainer.GetTarget().ViewModel.ColumnCount;
                nfloat controlWidth = oControlWidth - PAGE_LABEL_EDIT_HEIGHT;
                nfloat oOriginalLeft = (nfloat)((oControlWidth * pIndex) + LABEL_PADDING);
                nfloat left = oOriginalLeft + (controlWidth - size.Width) / 2;
                if (left < oOriginalLeft) { left = oOriginalLeft; }
                // The bounds sit 5 below the thumbnail, match its width and are 20 high; these
                // same bounds are what double-click hit-testing uses.
                CGRect pageLabelBounds = new CGRect(left, (nfloat)(pageRectangle.Bottom + LABEL_PADDING), (nfloat)pageRectangle.Width, PAGE_LABEL_EDIT_HEIGHT);

                // Cache page label for further use
                _pageLabelRects[pageLabelBounds] = item;

                // Configure string format and set position to cache
                NSMutableDictionary strFormat = NSMutableDictionary.FromObjectAndKey(NSColor.White, NSStringAttributeKey.ForegroundColor);
                NSMutableParagraphStyle paragraphFormat = new NSMutableParagraphStyle();
                // The line-break mode, and so where long labels are truncated, comes from the user
                // preference cast to NSLineBreakMode.
                paragraphFormat.LineBreakMode = (NSLineBreakMode)ApplePreferences.Keg.TruncationLocation;
                strFormat.Add(NSStringAttributeKey.ParagraphStyle, paragraphFormat);
                pageLabel.DrawString(pageLabelBounds, strFormat);
            }
        }

        /// <summary>
        /// Rename field that AppKit sends cancelOperation: when Escape is pressed; it then removes
        /// itself from the cell.
        /// </summary>
        private class TextFieldEditor : NSTextField
        {
            public TextFieldEditor(CGRect pRect): base(pRect)
            {
            }

            [Export ("cancelOperation:")]
            public void CancelOperation(NSObject pObject)
            {
                RemoveFromSuperview();
            }
        }
    }
}
