using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using CoreGraphics;

using PlatformCommon;
using Mirilix.PDF;
using Mirilix.Core.Graphics;

using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics;
using static Mirilix.Framework.Redline;

using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Util;

using Mirilix.Apple.PDF;
using Mac.Common.Application;
using Mac.Common.Windows.View;
using Mirilix.Core.Framework.DocumentView;

namespace Mac.Common
{
	/// <summary>
	/// This class makes two caches:<para />
	/// One contains the tiles that need to be drawn - <see cref="TileCacherBase.Tiles"/>. <para />
	///	The other contains all of the pages the user has seen. It is needed because sometimes the pages on screen 
	///	are too small to display the previous tiled images and the tiles will be rendered incorrectly.<para />
	/// When getting the page images it draws the missing pages in the background and calls the completion handler provided.<para /> 
	/// When getting tiles, the cached tiles are returned, and it simultaneously starts to render the other needed tiles. When all of the tiles are rendered
	/// the completion handlers are called, so the caller can call <see cref="TileCacher.GetTiles"/> again to get all of the tiles.
	/// </summary>
	public class TileCacher : TileCacherBase
	{
		private Dictionary<int, CGImage> m_oPages;
		private List<int> m_oPagesDrawing;
		private List<Handler> m_oCompletionHandlers;
		private List<BBPointF> m_oTilesBeingDrawn;
		private CancellationTokenSource m_oCancellationTokenSource;

		public TileCacher(): base()
		{
			m_oPages = new Dictionary<int, CGImage>();
			m_oPagesDrawing = new List<int>();
			m_oCompletionHandlers = new List<Handler>();
			m_oTilesBeingDrawn = new List<BBPointF>();
			m_oCancellationTokenSource = new CancellationTokenSource();
		}

		/// <summary>
		/// If the points aren't cached, the method starts drawing the needed tiles in a thread and returns no tiles.<para />
		/// It calls all of the completion handlers when all of the tiles are drawn at once, so call it again from the calling class.
		/// </summary>
		/// <returns><c>true</c>, if tiles was gotten, <c>false</c> otherwise.</returns>
		/// <param name="pRect">P rectangle. The rectangle evaluated in screen space, so you can call this with the rectangle you are about to draw and not have to normalize it, i.e. if your offset is (0, 120), the width is 1000, and your visible rect is (0, 150, 100, 800), call GetTiles(Rectangle(0, 120, 1000, 800), context, completion, offset = (0, 120))</param>
		/// <param name="pContext">P context.</param>
		/// <param name="pCompletion">P completion.</param>
		/// <param name="pTiles">P tiles.</param>
		public bool GetTiles(BBRectangleF pRect, DocumentContext pContext, Handler pCompletion, out List<Tile> pTiles, float pWidth, BBPointF pOffset)
		{
			pTiles = new List<Tile>();
			// Each coordinate is a tile index; a tile covers 2048x2048 screen points.
			var neededCoordinates = GetNeededTileCoords(pRect, 1);
			var needsToBeDrawn = new List<BBPoint>();
			var exists = true;
			foreach (var point in neededCoordinates)
			{
				lock (m_oTilesBeingDrawn)
				{
					Tile tile;
					bool cached;
					lock (Tiles)
					{
						cached = Tiles.TryGetValue(point, out tile);
					}
					if (cached)
					{
						pTiles.Add(tile);
					}
					else if (!m_oTilesBeingDrawn.Contains(point))
					{
						// The check and the add happen under the lock; the list is shared with
						// the drawing tasks.
						m_oTilesBeingDrawn.Add(point);
						needsToBeDrawn.Add(point);
						exists = false;
					}
					else
					{
						exists = false;
					}
				}

				// The handler is added for every needed point, including cached ones, so it fires
				// once a batch containing any of those points completes.
				AddCompletionHandler(point, pCompletion);
			}

			if (!exists)
			{
				DrawTilesInThread(needsToBeDrawn, pContext, pWidth, pOffset);
			}

			// True only when every needed tile was already cached; otherwise pTiles is partial and
			// the caller should call again on completion.
			return exists;
		}

		private void DrawTilesInThread(List<BBPoint> pPoints, DocumentContext pContext, float pWidth, BBPointF pOffset)
		{
			// The token is taken when the task is created, so a ClearCache before the task runs
			// cancels its drawing; the body still runs and frees its points.
			var cancellationToken = m_oCancellationTokenSource.Token;
			Task task = new Task(() =>
			{
				foreach (var point in pPoints)
				{
					if (!cancellationToken.IsCancellationRequested)
					{
						DrawTile(point, pContext, pWidth, pOffset, cancellationToken);
					}

					// A point leaves the in-progress list even when cancelled, so a later call can
					// request it again.
					lock (m_oTilesBeingDrawn)
					{
						m_oTilesBeingDrawn.Remove(point);
					}
				}

				if (!cancellationToken.IsCancellationRequested)
				{
					CallCompletionHandlers(pPoints);
				}

			});

			task.Start();
        }

		// offset should be the offset of the rectangle
		// pWidth is the full width the pages are centered in
		private void DrawTile(BBPoint pPoint, DocumentContext pContext, float pWidth, BBPointF pOffset, CancellationToken pCancellationToken)
		{
			// Tile coordinates times TILE_LENGTH give the pixel rectangle, e.g. (1, 2) covers x
			// 2048..4096 and y 4096..6144.
			var rect = new BBRectangleF(pPoint.X * Tile.TILE_LENGTH, pPoint.Y * Tile.TILE_LENGTH, Tile.TILE_LENGTH, Tile.TILE_LENGTH);
			var context = new PDFGraphicsCG(m_oGraphicsFactory);

			var pages = pContext.GetFitPages((int)rect.Height);

			var width = (int) rect.Width;
			var height = (int)rect.Height;
			context.CreateBackgroundGraphics(width, height, 8, width * 4, CGColorSpace.CreateDeviceRGB());
			var scale = pContext.Scale;
			foreach (var page in pages)
			{
				context.PushGS(GSCloneEnum.NotModified);
				// Pages are centred horizontally within pWidth and placed at their vertical offset
				// relative to this tile and the rectangle offset.
				context.TranslateTransform(-rect.X + (pWidth - pContext.GetScaledWidth(page.Page)) / 2, pContext.GetPageHeightOffset((page.Page)) - rect.Y + pOffset.Y);
				page.Page.Draw(context, BBRectangleF.Empty, -1, pContext.Rotation, scale, BaseScaleX, false, false);
				context.PopGS();
			}

			CGImage image = ((CGBitmapContext)context.RawGraphics).ToImage();
			// A tile rendered after ClearCache began is discarded so stale scale content never
			// enters the cache.
			if (pCancellationToken.IsCancellationRequested)
				return;
			lock (Tiles)
			{
				Tiles.Add (pPoint, new Tile(rect, image, scale));
			}

			ManageCacheSize(pPoint);
			context.Dispose();
		}

		private void ManageCacheSize(BBPoint pLatestAddedPoint)
		{
			lock (Tiles)
			{
				// Each 2048x2048 tile at 4 bytes per pixel costs 16 MB; when the total passes
				// CACHE_SIZE_LIMIT the tile furthest from the newest one is evicted, one per add.
				if ((Tile.TILE_LENGTH * Tile.TILE_LENGTH * 4) * Tiles.Count > CACHE_SIZE_LIMIT)
				{
					var furthestPoint = FindFurthestTile(pLatestAddedPoint);
					Tile tileToRemove;
					if (Tiles.TryGetValue(furthestPoint, out tileToRemove))
					{
						Tiles.Remove(furthestPoint);
						tileToRemove.Dispose();
					}
				}
			}
		}

		private BBPoint FindFurthestTile(BBPoint pLastPoint)
		{
			// Find the furthest final distance from the last added point
			double distance = 0;
			// Starting at the latest point means an empty or single-entry cache returns that
			// point.
			BBPoint returnPoint = pLastPoint;
			foreach (var point in Tiles.Keys)
			{
				var currentDistance = DistanceBewteenPoints(pLastPoint, point);
				if (currentDistance > distance)
				{
					distance = currentDistance;
					returnPoint = point;
				}
			}
			return returnPoint;
		}

		/// <summary>
		/// Returns the page image if it is in the cache, and if not, caches the image and calls the completion handlers when the page is drawn.
		/// </summary>
		/// <returns>The page image.</returns>
		/// <param name="pPage">P page.</param>
		/// <param name="pContext">P context.</param>
		/// <param name="pCompletion">P completion.</param>
		public CGImage GetPageImage (Page pPage, DocumentContext pContext, Handler pCompletion)
		{
			CGImage image;
			// Page images are keyed by index and kept until ClearCache, regardless of scale
			// changes.
			bool cached;
			lock (m_oPages)
			{
				cached = m_oPages.TryGetValue(pPage.Index, out image);
			}
			if (cached)
			{
				return image;
			}

			//Add this handler to the completion list 
			lock (m_oCompletionHandlers)
			{
				m_oCompletionHandlers.Add(pCompletion);
			}

			if (!m_oPagesDrawing.Contains(pPage.Index))
			{
				m_oPagesDrawing.Add(pPage.Index);
				Task task = new Task(() =>
				{
					DrawPage(pPage, pContext);
					lock (m_oCompletionHandlers)
					{
						// All waiting handlers run when any single page finishes, not only those
						// asking for that page.
						foreach (var completionHandler in m_oCompletionHandlers)
						{
							if(completionHandler != null)
								completionHandler();
						}
						m_oCompletionHandlers.Clear();
					}

			    });
				task.Start();
			}

			// Null means the page is being rendered; the caller is notified through pCompletion.
			return null;
        }

		private void DrawPage(Page pPage, DocumentContext pContext)
		{
			var context = new PDFGraphicsCG(m_oGraphicsFactory);
			var width = (int)pContext.GetScaledWidth(pPage);
			var height = (int)pContext.GetScaledHeight(pPage);
			context.CreateBackgroundGraphics (width, height , 8, width * 4, CGColorSpace.CreateDeviceRGB());
			pPage.Draw(context, BBRectangleF.Empty, -1, pContext.Rotation, pContext.Scale, BaseScaleX, false, false);

			CGImage image = ((CGBitmapContext)context.RawGraphics).ToImage();
			lock (m_oPages)
			{
				m_oPages[pPage.Index] = image;
			}
			context.Dispose();
		}

		public void ClearCache()
		{
			// Cancels running tile tasks and gives new work a fresh token, so later requests are
			// not born cancelled.
			m_oCancellationTokenSource.Cancel ();
			m_oCancellationTokenSource = new CancellationTokenSource ();

			lock (m_oPages)
			{
				foreach (var image in m_oPages.Values)
				{
					image.Dispose();
				}
				m_oPages.Clear();
			}
			m_oPagesDrawing.Clear();

			lock (Tiles)
			{
				foreach (var tile in Tiles.Values)
				{
					tile.Dispose();
				}
				Tiles.Clear();
			}

			ClearCompletionHandlers();
		}
	}

	/// <summary>
	/// This class contains a rectangle and a bitmap in the size of the rectangle.<para />
	/// It can adjust its rectangle and is meant to be cached, see <see cref="TileCacher"/>.
	/// </summary>
	public class Tile : IDisposable
	{
		public const int TILE_LENGTH = 2048;
		private bool m_bDisposed;

		public Tile(BBRectangleF pRect, CGImage pImage, float pScale)
		{
			Image = pImage;
			Rect = pRect;
			DrawCount = 0;
			Scale = pScale;
		}

		private CGImage Image { get; set; }

		public BBRectangleF Rect { get; private set; }

		public int DrawCount { get; private set; }

		public float Scale { get; private set; }


		public void Draw(CGContext pContext)
		{
			// Locking the image orders drawing against Dispose on another thread; a disposed tile
			// draws nothing but still counts.
			if (Image != null)
			{
				lock (Image)
				{
					if (!m_bDisposed)
						pContext.DrawImage(Rect.ToRect(), Image);
				}
			}

			DrawCount++;
		}

		/// <summary>
		/// Adjusts the rectangle around the image.
		/// </summary>
		/// <param name="pScale">P scale.</param>
		public void AdjustScale(float pScale)
		{
			// Rescales the rectangle without re-rendering, e.g. going from scale 1 to 2 doubles
			// the position and size so the image stretches into place.
			var factor = pScale / Scale;
			Scale = pScale;
			Rect = new BBRectangleF(Rect.X * factor, Rect.Y * factor, Rect.Width * factor, Rect.Height * factor);
		}

		public void Dispose()
		{
			m_bDisposed = true;
			if (Image != null)
			{
				lock (Image)
				{
					Image.Dispose();
				}
			}
		}
	}
}
