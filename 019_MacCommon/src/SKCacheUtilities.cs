/*
 * The Skia variant of the cache utilities. Surfaces wrap a RenderSurfaceSk, and graphics contexts
 * wrap PDFGraphicsSkia drawing onto that surface. Iterative page drawing does nothing.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.PDFGraphicsSkia.Types;
using Mirilix.PDF.PDFGraphics.Rendering;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core.Models;
using PlatformCommon;

namespace Mac.Common
{
	public class SKCacheUtilities : AMacCacheUtilities
	{
		/// <summary>
		/// Null when the parent view is gone or is not an SKGLDrawingView.
		/// </summary>
		private SKGLDrawingView _parentGlView => ParentView as SKGLDrawingView;

		public SKCacheUtilities(DocumentContext documentContext, SKGLDrawingView parentView) : base(documentContext, parentView)
		{
		}

		public override IGraphicsSurface CreateRenderSurface(int width, int height)
		{
			return new GraphicsSurface(new RenderSurfaceSk(width, height));
		}

		public override IGraphicsContext CreatePdfGraphics(IGraphicsSurface graphicsSurface)
		{
			// The graphics draw onto the surface's underlying render surface.
			return new GraphicsContext(new Mirilix.Core.PDFGraphicsSkia.PDFGraphicsSkia(graphicsSurface.ToIRenderSurface(), default(APDFGraphicsType)), null);
		}

		/// <summary>
		/// Left empty, so no partial page is drawn while rendering is in progress.
		/// </summary>
		public override void IterativePageDraw(IGraphicsSurface graphicsSurface, bool removeTransparencyBeforeDraw, BBPoint location, BBRectangleF alreadyDrawnBounds)
		{
		}
	}
}
