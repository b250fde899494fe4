namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Class to serialize the API to and from a JSON object response.
    /// </summary>
    public class ApiVersion
    {
        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// Gets or sets version of the product.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets company name.
        /// </summary>
        public string Company { get; set; }
    }
}
