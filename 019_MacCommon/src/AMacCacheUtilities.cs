/*
 * Supplies the drawing services the page-render cache calls back into, on the Mac. Derived classes
 * create render surfaces and graphics contexts and do the iterative page drawing. This class draws
 * the overlays on top of page content: markup buttons, an optional dot grid, control points for
 * active annotations and the input manager's painting. It also paints spaces and viewports and
 * passes priority-lock requests on to the document's page collection. The document context and
 * parent view are held weakly, so every access reads them again.
 */
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core.Models;
using Mirilix.Types.Core.Interfaces;
using VeldaTix.Cocoa;
using CoreGraphics;
using Mindscape.Raygun4Net;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Adapter.PageRenderCaching;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.FeatureFlags.Core;
using Mirilix.Framework.Util;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Spaces;
using ValviDor.Model.PDF.Core;
using ValviDor.Model.PDF.Core.PageRenderCaching.Background;
using SelleTro.Framework;
using Foundation;
using Mac.Common;
using Mac.Common.Application;
using Mac.Common.Windows.View;
using PlatformCommon;
using PlatformCommon.ToolChest;

namespace Mac.Common
{
	public abstract partial class AMacCacheUtilities : ICacheUtilities, IPlatformPainter
	{
		/// <summary>
		/// Weak references, so this helper does not keep the document context or the view alive.
		/// </summary>
		protected readonly WeakReference<DocumentContext> _docContext;
		protected readonly WeakReference<NSView> _parentView;
		protected readonly ControlPointRenderer _controlPointRenderer;
		/// <summary>
		/// Exposed through IterativeDrawSurface; nothing in this class assigns it, so only derived
		/// classes set it.
		/// </summary>
		protected IGraphicsSurface _iterativeDrawSurface;
		/// <summary>
		/// Both are reset by BeginPageDraw at the start of each page draw; nothing in this class
		/// reads them after that.
		/// </summary>
		protected DateTime _lastIterativeDrawTime;
		protected int _progressCounter;


		/// <summary>
		/// The same value is passed to PriorityLockEnter and PriorityLockExit, so each exit pairs
		/// with this class's enter.
		/// </summary>
		private const float PRIORITY = 2;

		protected DocumentContext DocumentContext => _docContext.GetTarget();

		public AMacCacheUtilities(DocumentContext documentContext, NSView parentView)
		{
			_docContext = new WeakReference<DocumentContext>(documentContext);
			_controlPointRenderer = new ControlPointRenderer();
			_parentView = new WeakReference<NSView>(parentView);
		}

		#region ICacheUtilities Implementation
		public IGraphicsSurface IterativeDrawSurface => _iterativeDrawSurface;
		protected NSView ParentView => _parentView?.GetTarget();

		public abstract IGraphicsSurface CreateRenderSurface(int width, int height);
		public abstract IGraphicsContext CreatePdfGraphics(IGraphicsSurface graphicsSurface);
		public BBColor BackgroundColor => _backgroundColor;
		public bool SweetenWithFullImage { get; set; }
		public bool DoIterativeDraw { get; set; }
		public void BeginPageDraw()
		{
			_lastIterativeDrawTime = DateTime.Now;
			_progressCounter = 0;
		}
		public abstract void IterativePageDraw(IGraphicsSurface graphicsSurface, bool removeTransparencyBeforeDraw, BBPoint location, BBRectangleF alreadyDrawnBounds);
		/// <summary>
		/// Read from the current interaction on every access, so it follows whichever interaction
		/// is active.
		/// </summary>
		public bool DrawSpaces => AApplicationBase.Core.InputManagerInterface.CurrentInteraction.DrawSpacesInDrawBuffer;


		/// <summary>
		/// Draws in order: for each page, markup buttons and the grid when enabled; then control
		/// points, shifted to the first active page's screen origin; then the input manager's
		/// painting.
		/// </summary>
		public void DrawUI(IGraphicsContext graphicsContext, BBRectangle clipRect, Viewport viewport)
		{
			var graphics = graphicsContext.ToPDFGraphics();
			foreach (CachePageView p in viewport.PageViews)
			{
				var page = p.RenderAdapter.PageHandle as Page;
				Application.AApplicationMac.Core.PlatformFactory.GetMarkupButtonManager().DrawButtons(DocumentContext, page, graphics);

				if (APreferences.Keg.ShowGrid)
				{
					DrawGrid(graphics, p, viewport.ScreenBounds);
				}
			}
			// Needs at least one active page view, because First throws when there is none; only
			// the first active page is used to place control points.
			var firstActivePageBound = viewport.PageViews.Where(p => p.IsActivePage).Select(p => p.PageBoundsInScreen).First();
			// The push and pop keep the translation out of the input manager painting that
			// follows.
			graphics.PushGS(Mirilix.PDF.PDFGraphics.GSCloneEnum.FontState);
			graphics.TranslateTransform(firstActivePageBound.X, firstActivePageBound.Y);
			DrawControlPoints(graphics);
			graphics.PopGS();

			Application.AApplicationMac.Core.InputManagerInterface.Paint(DocumentContext.DocumentCanvas as IDocumentCanvas, graphics);
		}

		/// <summary>
		/// Each annotation's index in the active list is passed along with it; a null list draws
		/// nothing.
		/// </summary>
		void DrawControlPoints(Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics graphics)
		{
			var activeAnnotations = DocumentContext.ActiveAnnotations;
			if (activeAnnotations != null)
				for (int i = 0; i < activeAnnotations.Count; i++)
				{
					var ann = activeAnnotations[i];
					_controlPointRenderer.DrawControlPoints(graphics, ann, i, false);
				}
		}

		/// <summary>
		/// Builds a single path of 2x2 dots at the grid intersections over the page's screen
		/// rectangle, then fills it gray in one call.
		/// </summary>
		private void DrawGrid(Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics graphics, CachePageView pageView, BBRectangleF clipRect)
		{
			if (APreferences.Keg.ShowGrid)
			{
				Page page = pageView.RenderAdapter.PageHandle as Page;
				float scaledPageWidth = DocumentContext.GetScaledWidth(page);
				float scaledPageHeight = DocumentContext.GetScaledHeight(page);
				float startX = pageView.PageBoundsInScreen.X;
				float startY = pageView.PageBoundsInScreen.Y;
				float endX = startX + scaledPageWidth;
				float endY = startY + scaledPageHeight;

				// figure out the effective page width and height based on the page's rotation
				float pageWidth, pageHeight;
				switch (DocumentContext.Rotation % 360)
				{
					// Any rotation other than 90, 180 or 270, including negative values, is drawn
					// as unrotated.
					default:
					case 0:
					case 180:
						pageWidth = page.Width;
						pageHeight = page.Height;
						break;
					case 90:
					case 270:
						pageWidth = page.Height;
						pageHeight = page.Width;
						break;
				}

				// determine the grid spacing
				float numberOfIncrements = Application.AApplicationMac.Core.UnitsManager.GridSpacingInPoints;
				// Example: a page 612 points wide with 36-point spacing gives 17 increments; at a
				// scaled width of 306 pixels each grid step is 306 / 17 = 18 pixels, and the
				// vertical direction uses the same step.
				float horizontalIncrements = pageWidth / numberOfIncrements;
				float verticalIncrements = pageHeight / numberOfIncrements;
				float scaledGridIncrement = scaledPageWidth / horizontalIncrements;
				// Example: a page 600 points wide with 36-point spacing gives 16.67 increments and
				// an 18-pixel step at 300 pixels, so 300 - 16 * 18 = 12 pixels are left over; the
				// rotation switch below moves the start by this amount.
				float scaledUnusedHorizontalSpace = scaledPageWidth - (int)horizontalIncrements * scaledGridIncrement;
				float scaledUnusedVerticalSpace = scaledPageHeight - (int)verticalIncrements * scaledGridIncrement;

				// translate the grid starting point based on the page's rotation
				switch (DocumentContext.Rotation % 360)
				{
					case 90:
						startX += scaledUnusedHorizontalSpace;
						break;
					case 180:
						startX += scaledUnusedHorizontalSpace;
						startY += scaledUnusedVerticalSpace;
						break;
					case 270:
						startY += scaledUnusedVerticalSpace;
						break;
				}

				// Advanced Preferences allows user to set grid spacing to any positive value.
				// Grid renders incorrectly if it's too close. Double the grid spacing until
				// it's something that will render correctly.
				if (scaledGridIncrement < 16)
				{
					// Example: a 4.5-pixel step doubles to 9 and then to 18, where the loop stops.
					for (; scaledGridIncrement < 16; scaledGridIncrement *= 2) { }
				}

				// The clip bounds are grown by one pixel on each side, so dots whose centres lie
				// on the clip edge still pass the strict comparisons.
				float top = clipRect.X - 1, left = clipRect.Y - 1;
				float right = clipRect.Right + 1, bottom = clipRect.Bottom + 1;

				// Each dot is a 2-pixel square centred on its grid point.
				var rect = new BBRectangleF(0, 0, 2, 2);
				var gridPath = graphics.CreateGraphicsPath();
				for (float x = startX; x < endX; x += scaledGridIncrement)
				{
					for (float y = startY; y < endY; y += scaledGridIncrement)
					{
						if (x > top && y > left && x < right && y < bottom)
						{
							rect.X = x - 1;
							rect.Y = y - 1;
							gridPath.AddRectangle(rect);
						}
					}
				}
				var gridBrush = graphics.CreateBrush(BBColor.Gray);
				graphics.FillPath(gridBrush, gridPath);
			}
		}

		/// <summary>
		/// Spaces are painted first and viewports second, so viewports appear above spaces.
		/// </summary>
		public void DrawViewports(IGraphicsContext graphicsContext, CachePageView pageView, IPDFToScreen converter)
		{
			var page = pageView.RenderAdapter.PageHandle as Mirilix.PDF.Page;
			PaintSpaces(graphicsContext, page);
			Application.AApplicationMac.Core.DrawViewports(page, graphicsContext.ToPDFGraphics());
		}

		#region IPlatformPainter implementation
		void PaintSpaces(IGraphicsContext graphicsContext, Page page)
		{
			var graphics = graphicsContext.ToPDFGraphics();
			foreach (Space s in page.Spaces)
			{
				PaintSpace(graphics, s);
			}
		}

		public void Invalidate()
		{
			// We need the main thread, just in case we are rendering out something weird before the next OnPaint runs
			MainThreadInvoker.ExecuteOnMainThread(Application.AApplicationMac.Core.RefreshDocumentDisplay);
		}
		public void Log(string key, string message)
		{
			Mirilix.Framework.Redline.Core.Documents.DoDebug(key, message);
		}
		public void Log(string message)
		{
			Mirilix.Framework.Redline.Core.Documents.DoDebug(message);
		}
		#endregion IPlatformPainter Implementation
		#endregion ICacheUtilities Implementation

		#region IPDFPainter
		public void OnPageVisible(Page page) { }
		public void OnPageNotVisible(Page page) { }
		public IBB3DControl Update3DControl(Annotation3D pAnnotation3D, BBRectangleF pRectangleF, bool pBool) => null;
		#endregion IPDFPainter

		#region IPriorityLocker
		/// <summary>
		/// Converts each adapter to its Page and returns the result of the page collection's lock
		/// request at this class's priority.
		/// </summary>
		public bool PriorityLockEnter(IEnumerable<IPageRenderAdapter> adaptersToDraw)
		{
			var pages = adaptersToDraw.Select(a => a.PageHandle as Page).ToList();
			return DocumentContext.Document.Pages.PriorityLockEnter(PRIORITY, pages);
		}

		public void PriorityLockExit() => DocumentContext.Document.Pages.PriorityLockExit(PRIORITY);
		#endregion IPriorityLocker
		/// <summary>
		/// Light grey, converted to BBColor once and shared by every instance through
		/// BackgroundColor.
		/// </summary>
		private static readonly BBColor _backgroundColor = Constants.LIGHT_GREY.CGColor.ToBB();
	}
}
