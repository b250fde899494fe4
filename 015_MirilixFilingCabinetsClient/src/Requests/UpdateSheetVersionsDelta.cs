namespace Mirilix.FilingCabinets.Client.Requests
{
    /// <summary>
    /// Body for request to update
    /// </summary>
    public class UpdateSheetVersionsDelta
    {
        /// <summary>
        /// Gets or sets an array of sheet versions to update
        /// </summary>
        public UpdateSheetVersion[] SheetVersions { get; set; }
    }
}
