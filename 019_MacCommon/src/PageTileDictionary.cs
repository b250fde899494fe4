/*
 * Keeps each page's rendered tiles in a dictionary keyed by tile coordinate, stored under the page
 * index. Each operation locks the outer dictionary, but the inner dictionaries returned by
 * TryGetValue and GetAddTileDictionary are changed by callers outside that lock. UncacheTile
 * evicts one tile per call, the one farthest from a reference tile, breaking ties by lower draw
 * count.
 */
using System;
using Mirilix.Apple.PDF;
using ElriLio.PDF;
using ElriLio.PDF.Adapter;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
using System.Collections.Generic;
using Mirilix.PDF;
using static Mirilix.PDF.Adapter.Adapters;

namespace Mac.Common
{
    public class PageTileDictionary
    {
        public PageTileDictionary()
        {
            PageDictionary = new Dictionary<int, Dictionary<BBPoint, Tile>>();
        }

        /// <summary>
        /// Copies only the outer map; the inner tile dictionaries and the tiles are shared with the
        /// source, so removing or disposing through one copy affects the other.
        /// </summary>
        public PageTileDictionary(PageTileDictionary pDictionary)
        {
            PageDictionary = new Dictionary<int, Dictionary<BBPoint, Tile>>(pDictionary.PageDictionary);
        }

        /// <summary>
        /// This instance is also the lock object; C# locks are re-entrant, so the nested
        /// TryGetValue and GetTile calls inside locked methods do not block.
        /// </summary>
        private Dictionary<int, Dictionary<BBPoint, Tile>> PageDictionary
        {
            get;
            set;
        }

        /// <summary>
        /// Dictionary.Add throws on a page index that is already present.
        /// </summary>
        public void Add(int pPageIndex, Dictionary<BBPoint, Tile> pTileDictionary)
        {
            lock(PageDictionary)
            {
                PageDictionary.Add(pPageIndex, pTileDictionary);
            }
        }

        public void Remove(int pPageIndex)
        {
            lock(PageDictionary)
            {
                PageDictionary.Remove(pPageIndex);
            }
        }

        /// <summary>
        /// Does nothing when the page or coordinate is absent, and does not dispose the removed
        /// tile.
        /// </summary>
        public void RemoveTile(int pPageIndex, BBPoint pPoint)
        {
            lock(PageDictionary)
            {
                Dictionary<BBPoint, Tile> tileDictionary = null;
                if (TryGetValue(pPageIndex, out tileDictionary))
                {
                    tileDictionary.Remove(pPoint);
                }
            }
        }

        /// <summary>
        /// Drops every entry without disposing any tile.
        /// </summary>
        public void Clear()
        {
            lock(PageDictionary)
            {
                PageDictionary.Clear();
            }
        }

        public bool TryGetValue(int pPageIndex, out Dictionary<BBPoint, Tile> pTileDictionary)
        {
            lock(PageDictionary)
            {
                return PageDictionary.TryGetValue(pPageIndex, out pTileDictionary);
            }
        }

        /// <summary>
        /// Disposes every tile but leaves all entries in place, so GetTile can still return
        /// disposed tiles afterwards.
        /// </summary>
        public void DisposeAllTiles()
        {
            lock (PageDictionary)
            {
                foreach (Dictionary<BBPoint, Tile> tileDict in PageDictionary.Values)
                {
                    foreach (Tile tile in tileDict.Values)
                    {
                        tile.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// The lookup and insert happen under one lock, so concurrent callers for the same page get
        /// the same inner dictionary.
        /// </summary>
        public Dictionary<BBPoint, Tile> GetAddTileDictionary(int pPageIndex)
        {
            lock(PageDictionary)
            {
                Dictionary<BBPoint, Tile> tileDictionary = null;
                if (!PageDictionary.TryGetValue(pPageIndex, out tileDictionary))
                {
                    tileDictionary = new Dictionary<BBPoint, Tile>();
                    PageDictionary.Add(pPageIndex, tileDictionary);
                }
                return tileDictionary;
            }
        }

        /// <summary>
        /// Returns null when either the page or the coordinate is missing.
        /// </summary>
        public Tile GetTile(int pPageIndex, BBPoint pPoint)
        {
            lock(PageDictionary)
            {
                Dictionary<BBPoint, Tile> tileDictionary = null;
                Tile tile = null;
                if (TryGetValue(pPageIndex, out tileDictionary) && tileDictionary.TryGetValue(pPoint, out tile))
                {
                    return tile;
                }
            }

            return null;
        }

        public int TileCount
        {
            get
            {
                lock (PageDictionary)
                {
                    int tileCount = 0;
                    foreach (Dictionary<BBPoint, Tile> tileDict in PageDictionary.Values)
                    {
                        tileCount += tileDict.Count;
                    }
                    return tileCount;
                }
            }
        }

        /// <summary>
        /// The score is the distance between page-relative points, and the largest score is
        /// evicted. The best so far starts at the given tile with weight 0, so any tile farther
        /// away replaces it. Example: page 2, coord (1,1) gives (3,3); page 0 (0,0) scores about
        /// 4.24 and page 2 (2,1) scores 1, so the page 0 tile is disposed and removed.
        /// </summary>
        public void UncacheTile(int pPageIndex, BBPoint pLastCachedCoord)
        {
            BBPoint lastCached = GetPageRelativePoint(pPageIndex, pLastCachedCoord);
            int maxPageIndex = pPageIndex;
            BBPoint maxCoord = pLastCachedCoord;
            double startingWeight = 0;

            lock (PageDictionary)
            {
                foreach (int pageIndex in PageDictionary.Keys)
                {
	                Dictionary<BBPoint, Tile> tileDict;
                    if (TryGetValue(pageIndex, out tileDict))
                    {
                        foreach (BBPoint coord in tileDict.Keys)
                        {
                            BBPoint pageRelative = GetPageRelativePoint(pageIndex, coord);
                            double weight = DistanceBewteenPoints(pageRelative, lastCached);
                            bool uncacheAble = false;
                            if (weight > startingWeight)
                            {
                                uncacheAble = true;
                            }
                            else if (weight == startingWeight)
                            {
                                // On equal distance the tile drawn fewer times wins, since it is
                                // the less used one.
                                Tile a = GetTile(maxPageIndex, maxCoord);
                                Tile b = GetTile(pageIndex, coord);

                                if (b.DrawCount < a.DrawCount)
                                {
                                    uncacheAble = true;
                                }
                            }

                            if (uncacheAble)
                            {
                                startingWeight = weight;
                                maxCoord = coord;
                                maxPageIndex = pageIndex;
                            }
                        }
                    }
                }

                Tile uncacheTile = GetTile(maxPageIndex, maxCoord);
                uncacheTile.Dispose();
                RemoveTile(maxPageIndex, maxCoord);
            }
        }

        /// <summary>
        /// Folds the page index into both axes: page 1 at (2,3) becomes (3,4).
        /// </summary>
        private BBPoint GetPageRelativePoint(int pPageIndex, BBPoint pPoint)
        {
            return new BBPoint(pPageIndex + pPoint.X, pPageIndex + pPoint.Y);
        }

        /// <summary>
        /// Plain Euclidean distance between the two points.
        /// </summary>
        private double DistanceBewteenPoints(BBPoint pPoint1, BBPoint pPoint2)
        {
            return Math.Sqrt(Math.Pow(pPoint1.X - pPoint2.X, 2) + Math.Pow(pPoint1.Y - pPoint2.Y, 2));
        }
    }
}
