namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Class to get count of sheet versions in a filing cabinet.
    /// </summary>
    public class GetCabinetSheetVersionCount
    {
        /// <summary>
        /// Gets or sets the number of sheet versions in a filing cabinet.
        /// </summary>
        public int NumSheetVersions { get; set; }
    }
}
