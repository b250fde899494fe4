using static Mirilix.FilingCabinets.Client.Responses.GeometryShape;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Tile layout for a sheet version, together with the download URL and policy to use when
    /// fetching the tiles.
    /// </summary>
    public  class GetTiles
    {
        /// <summary>
        /// The base URL for the tiles; the file names come from TileFileNameTemplate.
        /// </summary>
        public string CloudFrontDownloadUrl { get; set; }

        /// <summary>
        /// The policy that goes with the download URL when requesting tiles.
        /// </summary>
        public string CloudFrontPolicy { get; set; }
        /// <summary>
        /// Gets or sets TileFileNameTemplate.
        /// This contains the tile naming convention for all the tiles in all the zoom levels of a sheet version.
        /// </summary>
        public string TileFileNameTemplate { get; set; }

        /// <summary>
        /// Gets or sets ResponseZoomLevel.
        /// ResponseZoomLevel contains an array of all its zoom levels
        /// Zoom levels are expressed as factor of 2
        /// </summary>
        public GetTilesResponseZoomLevel[] Tiles { get; set; }
    }

    /// <summary>
    /// Class to get zoom level indexed information.
    /// </summary>
    public class GetTilesResponseZoomLevel
    {
        /// <summary>
        /// Gets or sets ZoomLevel.
        /// ZoomLevel contains the number of zoom level at which the sheet version is tiled.
        /// </summary>
        public int ZoomLevel { get; set; }

        /// <summary>
        /// Gets or sets FloorSize.
        /// FloorSize contains the width and height of the sheet version at this zoom level.
        /// It is in the pixels of the tile.
        /// Relationship of  this floor size to the world size is given by the formula below.
        /// WorldSize.Width/FloorSize.Width = WorldSize.Length/FloorSize.Height = 2^ (ZoomLevel - 1)    
        /// Tile count per zoom level is given by the offset required
        /// for combining all the tiles into a single image such that
        /// FloorSize = NRows x TileSize x  NColumns x TileSize
        /// For thie zoomlevel this would be NRows x NColumn tiles
        /// </summary>
        public Size FloorSize { get; set; }
        
        /// <summary>
        /// Gets or sets TileSize.
        /// Both Tile width and tile height are always equal because they are
        /// generated using same constant.
        /// </summary>
        public Size TileSize { get; set; }
    }
}
