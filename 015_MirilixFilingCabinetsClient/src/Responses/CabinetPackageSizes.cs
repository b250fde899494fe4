namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Size of Cabinet Package
    /// </summary>
    public class CabinetPackageSizes
    {
        /// <summary>
        /// Gets or sets Size of Cabinet Package with all versions
        /// </summary>
        public PackageSizes AllVersionsSizes { get; set; }

        /// <summary>
        /// Gets or sets Size of Cabinet Package with Most Recent Two Versions
        /// </summary>
        public PackageSizes MostRecentTwoVersionsSizes { get; set; }

        /// <summary>
        /// PackageSizes
        /// </summary>
        public class PackageSizes
        {

            // <summary>
            /// Sum of Page Tiles MB Size
            /// </summary>
            public long SumTilesMBSize;

            // <summary>
            /// Sum of zipped Page Tiles
            /// </summary>
            public long SumTilesZipMBSize;
        }
    }
}
