using System;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Model class that represents a sheet.
    /// </summary>
    public class Sheet
    {
        /// <summary>
        /// Gets or sets the unique identifier for the sheet.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the date and time the object was created.
        /// </summary>
        public DateTimeOffset Created { get; set; }

        /// <summary>
        /// Gets or sets the date and time the object was last modified.
        /// </summary>
        public DateTimeOffset? Modified { get; set; }
    }

    /// <summary>
    /// Model class that represents a list of sheet.
    /// </summary>
    public class SheetList
    {
        /// <summary>
        /// Gets or sets list of sheet. 
        /// </summary>
        public System.Collections.Generic.IEnumerable<Sheet> Items { get; set; }
    }
}
