using System;
using CoreGraphics;
using Foundation;
using AppKit;
using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics;
using System.Threading.Tasks;
using Mirilix.Apple.PDF;
using PlatformCommon;
using Mirilix.PDF.Dependencies;

namespace Mac.Common
{
    /// <summary>
    /// Page tiler.
    /// </summary>
    /// <remarks>
    /// Throughout this class, the notion of
    /// Device, User, and Tile coordinates are used interchangeably. Device Coordinates
    /// are based off of the Frame of this object, User Coordinates are coordinates on the
    /// device (noting translations, rotations, and scales) and tile coordinates are
    /// tile-grid coordinates where the tiles are 2048 x 2048 in
    /// dimensions.
    /// </remarks>
    public class PageTiler : TileCacherBase
    {
        private const int MAX_TILE_COUNT = 10;
        private const int TILE_BUFFER = 10;

        // Holds tiles that were drawn to the draw buffer. Indexed by page so we know what page the tile belongs to.
        private PageTileDictionary m_oPageTiles;

        // Holds tile points that are currently being draw in threads. Indexed by page so we know which page is right for the points.
        private Dictionary<int, List<BBPoint>> m_oTilesCurrentlyDrawing;

        /// <summary>
        /// Holds the tiles that were drawn with a given scale.
        /// </summary>
        private ScaledTiles m_oScaledTiles;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageTiler"/> class.
        /// </summary>
        public PageTiler()
        {
            m_oPageTiles = new PageTileDictionary();
            m_oTilesCurrentlyDrawing = new Dictionary<int, List<BBPoint>>();
        }

        /// <summary>
        /// Returns tiles with images at the given points. Tiles are drawn to if the tiles didn't have any cached images or if the drawn scale is off.
        /// </summary>
        /// <param name="pRect">Rect.</param>
        public bool GetTiles(Page pPage, BBRectangleF pRect, DocumentContext pContext, Handler pCompletion, out List<Tile> pTiles)
        {
            pTiles = new List<Tile>();

            // these points represent locations on a grid that overlays a page so each square of the grid is 2048 pt^2
            List<BBPoint> polyList = GetNeededTileCoords(pRect);
            var pointsToDrawTileFor = new List<BBPoint>();

            // See if the tiles have been cached at those points
            bool caching = true;

            foreach (BBPoint point in polyList)
            {
                lock (m_oPageTiles)
                {
                    Tile currentTile;
                    Dictionary<BBPoint, Tile> tileDict = m_oPageTiles.GetAddTileDictionary(pPage.Index);

                    if (tileDict.TryGetValue(point, out currentTile))
                    {
                        pTiles.Add(currentTile);
                    }
                    else
                    {
                        lock (m_oTilesCurrentlyDrawing)
                        {
                            // We don't currently have the necessary tile cached for those points so we need to spawn a thread to
                            // create them. First check that the tiles aren't currently being drawn for the document though
                            List<BBPoint> tilesToDrawForDoc;
                            if (!m_oTilesCurrentlyDrawing.TryGetValue(pPage.Index, out tilesToDrawForDoc))
                            {
                                tilesToDrawForDoc = new List<BBPoint>();
                                m_oTilesCurrentlyDrawing.Add(pPage.Index, tilesToDrawForDoc);
                            }

                            if (!tilesToDrawForDoc.Contains(point))
                            {
                                tilesToDrawForDoc.Add(point);
                                pointsToDrawTileFor.Add(point);
                            }

                            caching = false;
                        }
                    }
                }

                AddCompletionHandler(point, pCompletion);
            }

            // If we weren't able to get tiles for the given rectangle then start a thread to draw them
            if (!caching && pointsToDrawTileFor.Count > 0)
            {
                DrawTilesInThread(pointsToDrawTileFor, pContext, pPage);
            }

            return caching;
        }

        /// <summary>
        /// Draws the tiles corresponding to pPoints using threads and then calls the completion handlers when the tiles are ready.
        /// </summary>
        /// <param name="pPoints">P points.</param>
        /// <param name="pContext">P context.</param>
        /// <param name="pPage">P page.</param>
        private void DrawTilesInThread(List<BBPoint> pPoints, DocumentContext pContext, Page pPage)
        {
            Task task = new Task(() =>
            {
                bool allTilesDrawn = true;

                foreach (BBPoint point in pPoints)
                {
                    pPage.AbortDrawing(false);
                    #if DEBUG
                    Console.WriteLine("TaskStarted");
                    #endif

                    //Don't want to loose the fact that a tile didn't draw so don't just set it equal
                    allTilesDrawn &= DrawTile(pPage, point, pContext);  
                    lock (m_oTilesCurrentlyDrawing)
                    {
                        List<BBPoint> tilesToDraw;
                        if (m_oTilesCurrentlyDrawing.TryGetValue(pPage.Index, out tilesToDraw))
                        {
                            // Mark that we aren't drawin this tile for this document anymore
                            tilesToDraw.Remove(point);
                        }
                    }
                }

                if (allTilesDrawn)
                {
                    CallCompletionHandlers(pPoints);
                }
            });

            task.Start();
        }

        /// <summary>
        /// Draws a tile corresponding to the given pPoint. If the image drawn isn't for the document's current scale it won't be saved to the tile set.
        /// </summary>
        /// <returns><c>true</c>, if tile was drawn, <c>false</c> otherwise.</returns>
        /// <param name="pPage">P page.</param>
        /// <param name="pPoint">P point.</param>
        /// <param name="pContext">P context.</param>
        private bool DrawTile(Page pPage, BBPoint pPoint, DocumentContext pContext)
        {
            BBRectangle tileRect = GetTileRect(pPage, pPoint, pContext);
            PDFGraphicsCG oTileGraphics = new PDFGraphicsCG(m_oGraphicsFactory, null);

            float oldScale = pContext.Scale;
            if (tileRect.Width <= 0 || tileRect.Height <= 0)
            {
                SaveTile(new Tile(tileRect, null, oldScale), pPoint, pPage);
                return true;
            }

            oTileGraphics.CreateBackgroundGraphics(tileRect.Width, tileRect.Height, 8, tileRect.Width * 4, CGColorSpace.CreateDeviceRGB());

            // The first translation is to make sure the tile's rect will be drawn into the bitmap context
            oTileGraphics.TranslateTransform(-tileRect.X, -tileRect.Y);

            bool bCacheCurrentScale = pPage.Draw(
                oTileGraphics,
                BBRectangleF.Empty,
                -1,
                pContext.Rotation,
                oldScale,
                Mirilix.Framework.Redline.BaseScaleX,
                false,
                false);

            if (bCacheCurrentScale)
            {
                CGBitmapContext bgContext = oTileGraphics.RawGraphics as CGBitmapContext;
                CGImage image = bgContext.ToImage();
                //Check to see if pContext scale has changed since we created this image
                if (BBMath.Equals(oldScale, pContext.Scale))
                    SaveTile(new Tile(tileRect, image, oldScale), pPoint, pPage);
            }

            oTileGraphics.Dispose();
            return bCacheCurrentScale;
        }

        /// <summary>
        /// Gets the tile rect that should be drawn into a bitmap context.
        /// </summary>
        /// <returns>The tile rect.</returns>
        /// <param name="pPage">P page.</param>
        /// <param name="pPoint">P point.</param>
        /// <param name="pContext">P context.</param>
        private BBRectangle GetTileRect(Page pPage, BBPointF pPoint, DocumentContext pContext)
        {
            float width = 2048f;
            float height = 2048f;
            float x = pPoint.X * 2048f;
            float y = pPoint.Y * 2048f;
            float pageWidth = pContext.GetScaledWidth(pPage) - x;
            float pageHeight = pContext.GetScaledHeight(pPage) - y;

            if (width > pageWidth)
            {
                width = pageWidth;
            }

            if (height > pageHeight)
            {
                height = pageHeight;
            }

            return new BBRectangle((int)x, (int)y, (int)width + TILE_BUFFER, (int)height + TILE_BUFFER);
        }

        private void SaveTile(Tile pTile, BBPoint pCoord, Page pPage)
        {
            lock (m_oPageTiles)
            {
                Dictionary<BBPoint, Tile> tiles;
                if (!m_oPageTiles.TryGetValue(pPage.Index, out tiles))
                {
                    tiles = new Dictionary<BBPoint, Tile>();
                    m_oPageTiles.Add(pPage.Index, tiles);
                }

                tiles.Add(pCoord, pTile);

                UncacheIfNeeded(pPage.Index, pCoord);
            }
        }

        /// <summary>
        /// Releases the scaled tiles.
        /// </summary>
        private void ReleaseScaledTiles()
        {
            if (m_oScaledTiles != null)
            {
                m_oScaledTiles.Dispose();
                m_oScaledTiles = null;
            }
        }

        /// <summary>
        /// Uncaches a tile that was furthest away from the last tile coord was cached if MAX_TILE_COUNT has been reached.
        /// </summary>
        private void UncacheIfNeeded(int pPageIndex, BBPoint pCoord)
        {
            if (m_oPageTiles.TileCount > MAX_TILE_COUNT)
            {
                m_oPageTiles.UncacheTile(pPageIndex, pCoord);
            }
        }

        /// <summary>
        /// Saves off the tiles used to draw into a tile tiles held in m_oPageTiles
        /// </summary>
        /// <remarks>This method should be called before a tile is saved so the user won't see the faded page tiles while document zooming </remarks>
        public void SetScaledTiles(float pScale)
        {
            // Only save the scaled tiles if some tiles were saved
            if (m_oPageTiles.TileCount > 0)
            {
                ReleaseScaledTiles();
                m_oScaledTiles = new ScaledTiles(pScale, m_oPageTiles);
            }
        }

        /// <summary>
        /// Gets a set of tiles that were drawn at a certain scale
        /// </summary>
        /// <returns>The temporary tiles.</returns>
        /// <param name="pPage">Page.</param>
        /// <param name="pRect">Rect.</param>
        /// <param name="pScale">Scale of the doc that is currently being drawn</param>
        public List<Tile> GetTemporaryTiles(Page pPage, BBRectangleF pRect, float pScale)
        {
            List<Tile> oTiles;
            if (m_oScaledTiles != null)
            {
                float fTileScale = pScale / m_oScaledTiles.Scale;
                List<BBPoint> polyList = GetNeededTileCoords(pRect, fTileScale);

                oTiles = m_oScaledTiles.GetTiles(pPage, polyList, pScale);
            }
            else
            {
                oTiles = new List<Tile>();
            }

            return oTiles;
        }

        public void ClearCache()
        {
            lock (m_oPageTiles)
            {
                m_oPageTiles.Clear();
            }
            ClearCompletionHandlers();
        }
    }
}
