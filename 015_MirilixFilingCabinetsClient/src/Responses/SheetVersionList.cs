namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Model class that represents a list of sheet version.
    /// </summary>
    public class SheetVersionList
    {
        /// <summary>
        /// Gets or sets list of sheet version. 
        /// </summary>
        public System.Collections.Generic.IEnumerable<SheetVersion> Items { get; set; }
    }
}
