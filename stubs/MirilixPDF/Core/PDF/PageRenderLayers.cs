// Stand-in for the PDF engine: the render cache's layers (foreground, settling background, page content) and a page's updating draw info.
using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Adapter.PageRenderCaching;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using ValviDor.Model.PDF.Core.PageRenderCaching;

namespace ValviDor.Model.PDF.Core.PageRenderCaching
{
	/// <summary>Why a layer is asked to draw again.</summary>
	[Flags]
	public enum RefreshFlags
	{
		None = 0
	}

	/// <summary>A layer of the render cache: draws the viewport's pages into the graphics, through the layer under it.</summary>
	public abstract class RenderLayer
	{
		protected RenderLayer (ICacheUtilities pCacheUtilities, RenderLayer pInner)
		{
			CacheUtilities = pCacheUtilities; Inner = pInner;
		}

		public ICacheUtilities CacheUtilities { get; }
		public RenderLayer Inner { get; }

		public void Draw (IGraphicsContext pGraphicsContext, Viewport pViewport, BBRectangle pClipRect) => Draw (pGraphicsContext, pViewport, pClipRect, RefreshFlags.None);

		public virtual void Draw (IGraphicsContext pGraphicsContext, Viewport pViewport, BBRectangle pClipRect, RefreshFlags pFlags)
		{
			Inner?.Draw (pGraphicsContext, pViewport, pClipRect, pFlags);
		}
	}

	/// <summary>The top layer: the pages from the layers under it, then each page's viewports and the UI over them.</summary>
	public class ForegroundRenderLayer : RenderLayer
	{
		public ForegroundRenderLayer (ICacheUtilities pCacheUtilities, RenderLayer pInner) : base (pCacheUtilities, pInner) { }

		public override void Draw (IGraphicsContext pGraphicsContext, Viewport pViewport, BBRectangle pClipRect, RefreshFlags pFlags)
		{
			base.Draw (pGraphicsContext, pViewport, pClipRect, pFlags);
			foreach (var pageView in pViewport.PageViews)
				CacheUtilities.DrawViewports (pGraphicsContext, pageView, null);
			CacheUtilities.DrawUI (pGraphicsContext, pClipRect, pViewport);
		}
	}

	/// <summary>The page content layer: each page in view is drawn by the engine into a surface of its size on the screen, which is put at its place.</summary>
	public class PageContentRenderLayer : RenderLayer
	{
		public PageContentRenderLayer (ICacheUtilities pCacheUtilities) : base (pCacheUtilities, null) { }

		public override void Draw (IGraphicsContext pGraphicsContext, Viewport pViewport, BBRectangle pClipRect, RefreshFlags pFlags)
		{
			foreach (var pageView in pViewport.PageViews) {
				var page = pageView.RenderAdapter?.PageHandle as Page;
				var bounds = pageView.PageBoundsInScreen;
				if (page == null || bounds.IsEmpty)
					continue;
				using (var surface = CacheUtilities.CreateRenderSurface (bounds.Width, bounds.Height)) {
					var graphics = CacheUtilities.CreatePdfGraphics (surface);
					page.Draw (graphics.ToPDFGraphics (), BBRectangleF.Empty, pViewport.ProgressID, pViewport.Rotation, pViewport.Scale, pViewport.BaseScale, true, false);
					pGraphicsContext.DrawRenderSurfaceUnscaled (surface, new BBPoint (bounds.X, bounds.Y));
				}
			}
		}
	}
}

namespace ValviDor.Model.PDF.Core.PageRenderCaching.Background
{
	/// <summary>The layer that redraws the pages once the view has settled; here it hands straight to the layer under it.</summary>
	public class SettlingBackgroundRenderLayer : RenderLayer
	{
		public SettlingBackgroundRenderLayer (ICacheUtilities pCacheUtilities, RenderLayer pInner) : base (pCacheUtilities, pInner) { }
	}
}

namespace ValviDor.Model.PDF.Core.Models
{
	/// <summary>A page's loaded draw info, which tells its owner (through the callback) when the page needs drawing again.</summary>
	public class UpdatingPageDrawInfo : IDisposable
	{
		public UpdatingPageDrawInfo (PageDrawInfo pDrawInfo, IPDFGraphicsFactory pGraphicsFactory, int pProgressID, Action<RefreshFlags> pOnUpdated)
		{
			DrawInfo = pDrawInfo; GraphicsFactory = pGraphicsFactory; ProgressID = pProgressID; OnUpdated = pOnUpdated;
		}

		public PageDrawInfo DrawInfo { get; private set; }
		public IPDFGraphicsFactory GraphicsFactory { get; }
		public int ProgressID { get; }
		public Action<RefreshFlags> OnUpdated { get; }

		public void Dispose () => DrawInfo = null;
	}
}
