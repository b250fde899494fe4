/*
 * Pairs a render scale with its own copy of a PageTileDictionary; the copy's outer map is separate
 * but its tiles are the same objects as in the source. GetTiles returns the stored tiles for the
 * requested coordinates of a page, skipping any that are missing.
 */
using System.Collections.Generic;


using Mirilix.Core.Graphics;
using ElriLio.PDF;
using Mirilix.PDF;
using Mirilix.Apple.PDF;
using static Mirilix.PDF.Adapter.Adapters;

namespace Mac.Common
{
    public class ScaledTiles: System.IDisposable
    {
        private PageTileDictionary m_oPageTileDictionary;

        public ScaledTiles(float pScale, PageTileDictionary pPageTileDictionary)
        {
            m_oPageTileDictionary = new PageTileDictionary(pPageTileDictionary);
            Scale = pScale;
        }

        public float Scale { get; private set; }

        /// <summary>
        /// Disposes every tile in the copy; because tiles are shared, this also disposes them for
        /// the source dictionary.
        /// </summary>
        public void Dispose()
        {
            m_oPageTileDictionary.DisposeAllTiles();
        }

        /// <summary>
        /// Each tile found is rescaled with AdjustScale to pScale before it is returned, and the
        /// result keeps the order of pCoords.
        /// </summary>
        public List<Tile> GetTiles(Page pPage, List<BBPoint> pCoords, float pScale)
        {
            List<Tile> tiles = new List<Tile>();

            foreach (BBPoint coord in pCoords)
            {
                Tile tile = m_oPageTileDictionary.GetTile(pPage.Index, coord);

                if (tile != null)
                {
                    tile.AdjustScale(pScale);
                    tiles.Add(tile);
                }
            }

            return tiles;
        }
    }
}
