/*
 * Renders the visible part of a document into a cached bitmap tile on a short timer.
 * GetContentImage returns the cached tile when it covers the dirty rectangle. Otherwise it stores
 * the visible rectangle and context, enables a one-shot timer and returns null. When the timer
 * fires, DrawContent draws the fit pages into a bitmap at least 2048 pixels per side, replaces the
 * cached tile and calls the refresh handlers. ContentZoomed turns the current tile into a
 * placeholder, which GetPlaceHolderImage rescales and offers while a new render is pending.
 */
using System;
using System.Collections.Generic;

using System.Timers;

using PlatformCommon;

using Mirilix.Core.Graphics;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Apple.PDF;

using CoreGraphics;

namespace Mac.Common
{
	public class ContentImageRenderer
	{
		#region Constants

		/// <summary>
		/// Delay in milliseconds between a render request and the render itself.
		/// </summary>
		private const int RENDER_WAIT = 20;

		#endregion

		#region Private Members

		private Tile m_oContentImage;
		private Tile m_oPlaceHolderTile;
		private Timer m_oRenderTimer;
		private BBRectangleF m_fContentRect;
		private List<Handler> m_oRefreshHandlers;
		private DocumentContext m_oDocumentContext;

		private readonly IPDFGraphicsFactory m_oPDFGraphicsFactory;

		#endregion

		#region Constructor(s)

		public ContentImageRenderer()
		{
			m_oRenderTimer = new Timer(RENDER_WAIT);
			m_oRenderTimer.Enabled = false;
			// With AutoReset off, the timer fires once each time it is enabled.
			m_oRenderTimer.AutoReset = false;
			m_oRenderTimer.Elapsed += RenderTimer_Elapsed;

			m_oRefreshHandlers = new List<Handler>();
			m_oPDFGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
		}

		#endregion

		#region Methods

		private void RenderTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			m_oRenderTimer.Enabled = false;
			// PriorityLockAbort is called on the same page collection whose lock DrawContent then
			// takes with PriorityLockEnter.
			m_oDocumentContext.Document.Pages.PriorityLockAbort(1f, false);

			if (DrawContent(m_fContentRect, m_oDocumentContext))
				CallRefreshHandlers();
		}

		private void CallRefreshHandlers()
		{
			foreach (var oHandler in m_oRefreshHandlers)
			{
				oHandler();
			}
		}

		private void AddRefreshHandler(Handler pHandler)
		{
			if (!m_oRefreshHandlers.Contains(pHandler))
				m_oRefreshHandlers.Add(pHandler);
		}

		#endregion

		#region Public Methods

		public Tile GetContentImage(BBRectangleF pDirtyRectangle, BBRectangleF pVisibleRectangle, DocumentContext pContext, Handler pRefreshHandler)
		{
			if (m_oContentImage != null)
			{
				// A hit needs the tile's rectangle to contain the whole dirty area. On a miss,
				// null tells the caller to wait for a refresh handler.
				if (m_oContentImage.Rect.Contains(pDirtyRectangle))
				{
					return m_oContentImage;
				}
			}

			m_fContentRect = pVisibleRectangle;
			// Each distinct handler is kept once, and every later render calls all of them.
			AddRefreshHandler(pRefreshHandler);
			m_oDocumentContext = pContext;
			m_oRenderTimer.Enabled = true;

			return null;
		}

		private bool DrawContent(BBRectangleF pVisibleRect, DocumentContext pContext)
		{
			//Bitmap context must be atleast 2048x2048
			float extraX = 0;
			float extraY = 0;
			// For example, a width of 1000 gives extraX 524. X moves left by 524 and the width
			// becomes 2048, so the visible area stays centred.
			if (pVisibleRect.Width < 2048)
			{
				extraX = (2048 - pVisibleRect.Width) / 2;
				pVisibleRect.X -= extraX;
				pVisibleRect.Width = 2048;
			}
			if (pVisibleRect.Height < 2048)
			{
				extraY = (2048 - pVisibleRect.Height) / 2;
				pVisibleRect.Y -= extraY;
				pVisibleRect.Height = 2048;
			}

			// The context is null here, and CreateBackgroundGraphics below supplies the bitmap.
			PDFGraphicsCG renderSurface = new PDFGraphicsCG(m_oPDFGraphicsFactory, (CGContext)null);

			var pages = pContext.GetFitPages((int)pVisibleRect.Height);
			int width = (int)pVisibleRect.Width;
			int height = (int)pVisibleRect.Height;
			m_oDocumentContext.Document.Pages.PriorityLockEnter(1f, false);
			try
			{
			// 8 bits per component and width * 4 bytes per row, so each pixel takes four bytes.
			renderSurface.CreateBackgroundGraphics(width, height, 8, width * 4, CGColorSpace.CreateDeviceRGB());

			float scale = pContext.Scale;
			bool success = true;

			foreach (var p in pages)
			{
				renderSurface.PushGS(GSCloneEnum.All);
				// The shift maps the rectangle's top-left corner to the bitmap origin.
				renderSurface.TranslateTransform(-pVisibleRect.X, -pVisibleRect.Y);
				success &= p.Page.Draw(renderSurface, BBRectangleF.Empty, -1, pContext.Rotation, scale, Mirilix.Framework.Redline.BaseScaleX, false, false);
				renderSurface.PopGS();

				// Drawing stops at the first page that fails. The old tile is then kept and no
				// handlers are called.
				if (!success)
					break;
			}

			if (success)
			{			
				CGImage image = (renderSurface.RawGraphics as CGBitmapContext).ToImage();
				if (m_oContentImage != null)
					m_oContentImage.Dispose();
				// The previous tile is disposed before it is replaced.
				m_oContentImage = new Tile(pVisibleRect, image, scale);
			}

			renderSurface.Dispose();
			return success;
			}
			finally
			{
				m_oDocumentContext.Document.Pages.PriorityLockExit(1f);
			}
		}

		public Tile GetPlaceHolderImage(BBRectangleF pDirtyRect, float pScale)
		{
			if (m_oPlaceHolderTile != null)
			{
				// The scale is adjusted before the containment test.
				m_oPlaceHolderTile.AdjustScale(pScale);
				if (m_oPlaceHolderTile.Rect.Contains(pDirtyRect))
					return m_oPlaceHolderTile;
			}
			return null;
		}

		public void ContentZoomed()
		{
			if (m_oContentImage != null)
			{
				if (m_oPlaceHolderTile != null)
					m_oPlaceHolderTile.Dispose();
				// Clearing m_oContentImage makes the next GetContentImage schedule a fresh render.
				m_oPlaceHolderTile = m_oContentImage;
			}
			m_oContentImage = null;
		}
		#endregion
	}
}
