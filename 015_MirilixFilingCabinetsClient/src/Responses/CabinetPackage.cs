namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Class to serialize a Cabinet package to and from a JSON object response.
    /// </summary>
    public class CabinetPackage 
    {
        /// <summary>
        /// Gets or sets page of sheetversions within the package.
        /// </summary>
        public PageResult<SheetVersionMetaData> PageSheetVersions { get; set; }

        // <summary>
        /// Gets or sets Next Check Point
        /// </summary>
        public double NextCheckPoint { get; set; }

        // <summary>
        /// Gets or sets Sum of Page Tiles MB Size
        /// </summary>
        public long SumPageTilesMBSize { get; set; }

        // <summary>
        /// Gets or sets Sum of zipped Page Tiles
        /// </summary>
        public long SumPageTilesZipMBSize { get; set; }
    }
}
