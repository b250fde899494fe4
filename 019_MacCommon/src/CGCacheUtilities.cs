/*
 * Supplies Core Graphics render surfaces and graphics contexts to the base cache utilities, and
 * turns progressive page rendering into occasional snapshots. IterativePageDraw copies the partial
 * render into _iterativeDrawSurface only after enough time has passed since the last copy, with
 * the wait growing after each copy, and then invalidates the view. DrawIterativeSurface later
 * paints that pending snapshot over white page rectangles and releases it. The two methods share
 * _iterativeDrawSurface, _progressCounter and _lastIterativeDrawTime, which are inherited from the
 * base class.
 */
using System;
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Adapter.PageRenderCaching;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using ValviDor.Model.PDF.Core.Models;
using CoreGraphics;
using PlatformCommon;
using System.Collections.Generic;

namespace Mac.Common
{
	/// <summary>
	/// Mac-specific cache utilities.
	/// </summary>
	public class CGCacheUtilities : AMacCacheUtilities
	{
		public CGCacheUtilities(DocumentContext documentContext, NSView parentView)
			: base(documentContext, parentView)
		{
		}

		public override IGraphicsSurface CreateRenderSurface(int width, int height)
		{
			// The base device scale is truncated to an int before it is passed to the bitmap
			// surface, so a fractional scale loses its fraction.
			return new GraphicsSurface(new BitmapSurfaceCG(width, height, (int) Mirilix.Framework.Redline.Core.BaseDeviceScale));
		}

		public override IGraphicsContext CreatePdfGraphics(IGraphicsSurface graphicsSurface)
		{
            var pdfGraphics = new PDFGraphicsCG(graphicsSurface.ToIRenderSurface(), APDFGraphicsType.NotSet);

            // The raw graphics object is cast to CGContext so antialiasing can be switched on
            // directly on the Core Graphics context.
            var context = pdfGraphics.RawGraphics as CGContext;
            context.SetAllowsAntialiasing(true);

			return new GraphicsContext(pdfGraphics, null);
		}

		public override void IterativePageDraw(IGraphicsSurface graphicsSurface, bool removeTransparencyBeforeDraw, BBPoint location, BBRectangleF alreadyDrawnBounds)
		{
            var currentTime = DateTime.Now;
            var newProgressCounterValue = _progressCounter;

            // Chooses the minimum wait in milliseconds before the next snapshot, based on how many
            // snapshots this render has taken so far; with RenderRate 1 the waits are 25, 150, 300
            // and then 625 for every later snapshot.
            switch (_progressCounter)
            {
                case 0:
                    newProgressCounterValue = 25;
                    break;
                case 1:
                    newProgressCounterValue = 50 + (APreferences.Keg.RenderRate * 100);
                    break;
                case 2:
                    newProgressCounterValue = 100 + (APreferences.Keg.RenderRate * 200);
                    break;
                default:
                    newProgressCounterValue = 250 + (APreferences.Keg.RenderRate * 375);
                    break;
            }

            // A snapshot is taken only when the elapsed time is strictly greater than the
            // threshold, and calls that come sooner are skipped.
            if ((currentTime - _lastIterativeDrawTime).TotalMilliseconds > newProgressCounterValue)
            {
                _progressCounter++;

                _lastIterativeDrawTime = currentTime;

                // Copies the current partial render into a view-sized surface, then invalidates so
                // the next draw shows it; a pending snapshot not drawn yet gives way to the newer one.
                _iterativeDrawSurface?.Dispose();
                _iterativeDrawSurface = CreateRenderSurface((int) ParentView.Frame.Width, (int) ParentView.Frame.Height);
                CreatePdfGraphics(_iterativeDrawSurface).DrawRenderSurfaceUnscaled(graphicsSurface, location);

                Invalidate();
            }
		}

        public bool DrawIterativeSurface(APDFGraphics graphics, List<CachePageView> pageViews)
        {
            // Returns false when no snapshot is pending, so the caller knows nothing was drawn.
            if (_iterativeDrawSurface == null)
                return false;

            // Each visible page rectangle is filled white first, so areas the partial render has
            // not covered yet show blank paper.
            using (IPDFBrush brush = graphics.CreateBrush(BBColor.White))
            {
                foreach (CachePageView page in pageViews)
                {
                    graphics.FillRectangle(brush, page.PageBoundsInScreen);
                }
            }

            graphics.DrawRenderSurfaceUnscaled(_iterativeDrawSurface.ToIRenderSurface(), BBPoint.Empty);

            // The snapshot is released after one draw, so each snapshot appears once until
            // IterativePageDraw makes a new one.
            _iterativeDrawSurface?.Dispose();
            _iterativeDrawSurface = null;

            return true;
        }
	}
}
