// Stand-in for the PDF engine: the cached page rendering's surfaces, graphics contexts, page views, viewports and the platform's side of it (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Graphics
{
	/// <summary>A surface pages are rendered into.</summary>
	public interface IGraphicsSurface : IDisposable
	{
		IRenderSurface ToIRenderSurface ();
	}

	/// <summary>A graphics surface over one of the engine's render surfaces.</summary>
	public partial class GraphicsSurface : IGraphicsSurface
	{
		readonly IRenderSurface m_oSurface;

		public GraphicsSurface (IRenderSurface pSurface) { m_oSurface = pSurface; }

		public IRenderSurface ToIRenderSurface () => m_oSurface;
		public void Dispose () => m_oSurface?.Dispose ();
	}

	/// <summary>Graphics that rendering draws through.</summary>
	public interface IGraphicsContext
	{
		APDFGraphics ToPDFGraphics ();
		void DrawRenderSurfaceUnscaled (IGraphicsSurface pSurface, BBPoint pLocation);
	}

	/// <summary>A graphics context over the engine's graphics.</summary>
	public partial class GraphicsContext : IGraphicsContext
	{
		readonly APDFGraphics m_oGraphics;

		public GraphicsContext (APDFGraphics pGraphics, IGraphicsSurface pSurface = null) { m_oGraphics = pGraphics; }

		public APDFGraphics ToPDFGraphics () => m_oGraphics;
		public void DrawRenderSurfaceUnscaled (IGraphicsSurface pSurface, BBPoint pLocation) => m_oGraphics?.DrawRenderSurfaceUnscaled (pSurface?.ToIRenderSurface (), pLocation);
	}
}

namespace Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces
{
	/// <summary>A page as the render cache sees it.</summary>
	public interface IPageRenderAdapter
	{
		object PageHandle { get; }
	}

	/// <summary>Turns PDF space into screen space for a view.</summary>
	public interface IPDFToScreen
	{
	}

	/// <summary>Keeps other drawing off the pages while the cache renders them.</summary>
	public interface IPriorityLocker
	{
		bool PriorityLockEnter (IEnumerable<IPageRenderAdapter> pAdaptersToDraw);
		void PriorityLockExit ();
	}

	/// <summary>What the platform does when pages come into and leave the view.</summary>
	public interface IPDFPainter
	{
		void OnPageVisible (Page pPage);
		void OnPageNotVisible (Page pPage);
		IBB3DControl Update3DControl (Annotation3D pAnnotation3D, BBRectangleF pRect, bool pVisible);
	}

	/// <summary>What the platform paints over the cached pages, and how it reports.</summary>
	public interface IPlatformPainter
	{
		void Invalidate ();
		void Log (string pKey, string pMessage);
		void Log (string pMessage);
	}

	/// <summary>The platform's surfaces and graphics for the render cache, and the UI it draws over the pages.</summary>
	public interface ICacheUtilities : IPDFPainter, IPriorityLocker
	{
		IGraphicsSurface IterativeDrawSurface { get; }
		IGraphicsSurface CreateRenderSurface (int pWidth, int pHeight);
		IGraphicsContext CreatePdfGraphics (IGraphicsSurface pGraphicsSurface);
		BBColor BackgroundColor { get; }
		bool SweetenWithFullImage { get; set; }
		bool DoIterativeDraw { get; set; }
		void BeginPageDraw ();
		void IterativePageDraw (IGraphicsSurface pGraphicsSurface, bool pRemoveTransparencyBeforeDraw, BBPoint pLocation, BBRectangleF pAlreadyDrawnBounds);
		bool DrawSpaces { get; }
		void DrawUI (IGraphicsContext pGraphicsContext, BBRectangle pClipRect, Mirilix.Core.PDF.Adapter.PageRenderCaching.Viewport pViewport);
		void DrawViewports (IGraphicsContext pGraphicsContext, Mirilix.Core.PDF.Adapter.PageRenderCaching.CachePageView pPageView, IPDFToScreen pConverter);
	}
}

namespace Mirilix.Core.PDF.Adapter.PageRenderCaching
{
	using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;

	/// <summary>A page in view: its adapter, whether it is the active page, and its bounds on the screen.</summary>
	public partial class CachePageView
	{
		public CachePageView (IPageRenderAdapter pRenderAdapter, bool pIsActivePage, BBRectangle pPageBoundsInScreen)
		{
			RenderAdapter = pRenderAdapter; IsActivePage = pIsActivePage; PageBoundsInScreen = pPageBoundsInScreen;
		}

		public IPageRenderAdapter RenderAdapter { get; }
		public bool IsActivePage { get; }
		public BBRectangle PageBoundsInScreen { get; }
	}

	/// <summary>What the screen shows: its bounds and the pages in it, at a scale, rotation and offset.</summary>
	public partial class Viewport
	{
		public Viewport (BBRectangle pScreenBounds, List<CachePageView> pPageViews, float pScale, float pBaseScale, int pRotation, BBPoint pScreenOffset, bool pPrinting, int pProgressID)
		{
			ScreenBounds = pScreenBounds;
			PageViews = pPageViews ?? new List<CachePageView> ();
			Scale = pScale; BaseScale = pBaseScale; Rotation = pRotation; ProgressID = pProgressID;
		}

		public BBRectangle ScreenBounds { get; }
		public List<CachePageView> PageViews { get; }
		public float Scale { get; }
		public float BaseScale { get; }
		public int Rotation { get; }
		public int ProgressID { get; }
	}
}

namespace Mirilix.Core.PDF.Adapter.Models
{
	using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;

	/// <summary>A page for the render cache, with the task loading its content and the annotations being edited on it.</summary>
	public partial class PageRenderAdapter : IPageRenderAdapter
	{
		readonly Page m_oPage;

		public PageRenderAdapter (Page pPage, Task pLoadingTask, List<Annotation> pActiveAnnotations) { m_oPage = pPage; }

		public object PageHandle => m_oPage;
	}
}

namespace Mirilix.PDF.Annotations
{
	/// <summary>A 3D annotation: a 3D model shown in a region of the page.</summary>
	public partial class Annotation3D : Annotation
	{
	}

	/// <summary>The platform's control that shows a 3D annotation.</summary>
	public interface IBB3DControl
	{
	}
}
