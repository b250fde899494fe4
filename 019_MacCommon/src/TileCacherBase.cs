using System;
using CoreGraphics;
using Foundation;
using AppKit;
using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics;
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
    public class TileCacherBase
    {
        /// <summary>
        /// Size limit in bytes (20,000,000); a 2048 x 2048 tile at 4 bytes per pixel takes about
        /// 16.8 million bytes on its own.
        /// </summary>
        public const int CACHE_SIZE_LIMIT = 20000000;

        // Holds completion handlers that way multiple graphic contexts can call setNeedsDisplayInRect on the completion
        private Dictionary<BBPoint, List<Handler>> m_oHandlers;

        /// <summary>
        /// Initializes a new instance of the <see cref="TileCacherBase"/> class.
        /// </summary>
        public TileCacherBase()
        {
            Tiles = new Dictionary<BBPoint, Tile>();
            m_oHandlers = new Dictionary<BBPoint, List<Handler>>();
            m_oGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
        }

        protected Dictionary<BBPoint, Tile> Tiles { get; set; }

        protected readonly IPDFGraphicsFactory m_oGraphicsFactory;

        /// <summary>
        /// Maps a rectangle to the grid cells it touches; each cell is 2048 * pScale wide. With
        /// scale 1, x from 1000 to 5000 gives columns 0 to 2. The result has no duplicates and
        /// always holds at least one cell.
        /// </summary>
        protected List<BBPoint> GetNeededTileCoords(BBRectangleF pRect, float pScale = 1.0f)
        {
            BBPoint oPoint1;
            BBPoint oPoint2;
            BBPoint oPoint3;
            BBPoint oPoint4;

            // The int cast truncates toward zero, so negative coordinates between -2048 and 0 also
            // fall into index 0.
            int nLeftIndex = (int)(pRect.X / (2048f * pScale));
            int nTopIndex = (int)(pRect.Y / (2048f * pScale));
            int nRightIndex = (int)(pRect.Right / (2048f * pScale));
            int nBottomIndex = (int)(pRect.Bottom / (2048f * pScale));

            oPoint1 = new BBPoint(nLeftIndex, nTopIndex);
            oPoint2 = new BBPoint(nRightIndex, nTopIndex);
            oPoint3 = new BBPoint(nLeftIndex, nBottomIndex);
            oPoint4 = new BBPoint(nRightIndex, nBottomIndex);

            // Gather all coordinate-points at which tiles reside, starting with 1-4, the upper-left and lower-right coordinates of the
            //  tile rect. These are the given bounds of the rect.
            List<BBPoint> polyList = new List<BBPoint>();

            polyList.Add(oPoint1);

            AddPoint(oPoint2, ref polyList);
            AddPoint(oPoint3, ref polyList);
            AddPoint(oPoint4, ref polyList);

            // Covers every cell between the corners, so a rectangle spanning three or more columns
            // or rows also gets its middle tiles.
            for (int i = oPoint1.X; i <= oPoint2.X; i++)
            {
                for (int j = oPoint1.Y; j <= oPoint3.Y; j++)
                {
                    AddPoint(new BBPoint(i, j), ref polyList);
                }
            }

            return polyList;
        }

        protected void AddPoint(BBPoint pPoint, ref List<BBPoint> pPoints)
        {
            // Linear Contains, which is fine for the few cells one view needs.
            if (!pPoints.Contains(pPoint))
                pPoints.Add(pPoint);
        }

        protected void AddCompletionHandler(BBPoint p, Handler pCompletion)
        {
            // Callers add handlers from the drawing thread while background tasks run them, so all
            // access to the dictionary goes through this lock.
            lock (m_oHandlers)
            {
                List<Handler> handlers;
                if (m_oHandlers.TryGetValue(p, out handlers))
                {
                    handlers.Add(pCompletion);
                }
                else
                {
                    handlers = new List<Handler>();
                    handlers.Add(pCompletion);
                    m_oHandlers.Add(p, handlers);
                }
            }
        }

        protected void CallCompletionHandlers(List<BBPoint> pPoints)
        {
            lock (m_oHandlers)
            {
                foreach (BBPoint p in pPoints)
                {
                    List<Handler> handlers;
                    if (m_oHandlers.TryGetValue(p, out handlers))
                    {
                        foreach (var item in handlers)
                        {
                            // Handlers run inside the lock, so a handler that adds a new handler
                            // on another thread makes that thread wait until the loop is done.
                            item.Invoke();
                        }

                        // Removing after the run makes each handler fire once; a later request for
                        // the same tile has to register again.
                        m_oHandlers.Remove(p);
                    }
                }
            }
        }

        protected void ClearCompletionHandlers()
        {
            lock (m_oHandlers)
            {
                m_oHandlers.Clear();
            }
        }

        protected double DistanceBewteenPoints(BBPointF pPoint1, BBPointF pPoint2)
        {
            return Math.Sqrt(Math.Pow(pPoint1.X - pPoint2.X, 2) + Math.Pow(pPoint1.Y - pPoint2.Y, 2));
        }
    }
}
