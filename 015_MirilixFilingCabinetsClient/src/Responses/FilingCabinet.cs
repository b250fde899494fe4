using System;
using System.Collections.Generic;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Model class that represents a FilingCabinetProject.
    /// </summary>
    public class FilingCabinet
    {
        /// <summary>
        /// Gets or sets the unique identifier of the project.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name of project.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of project.
        /// </summary>        
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets  owner of the project.
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the user who modified the project.
        /// </summary>        
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Gets or sets the date and time the project was created.
        /// </summary>
        public DateTimeOffset Created { get; set; }

        /// <summary>
        /// Gets or sets the date and time the project was last modified.
        /// </summary>        
        public DateTimeOffset? Modified { get; set; }

        /// <summary>
        /// Gets or sets the status of project.
        /// </summary>        
        public Enums.Status Status { get; set; }

        /// <summary>
        /// Gets or sets the owner of project.
        /// </summary>        
        public string Owner { get; set; }

        /// <summary>
        /// Gets or sets  list of files in a cabinet.
        /// </summary>        
        public virtual IEnumerable<File> Files { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the cabinet contains any files regardless of their status. Files of all status are returned when this property is set to true.
        /// </summary>        
        public bool ContainsFiles { get; set; }
        /// <summary>
        /// Gets or sets the Filing Cabinet's associated Project ID
        /// </summary>
        public string ProjectId { get; set; }
    }

    /// <summary>
    /// Model class that represents a list of FilingCabinet.
    /// </summary>
    public class FilingCabinetList
    {
        /// <summary>
        /// Gets or sets list of Filingcabinets. 
        /// </summary>
        public System.Collections.Generic.IEnumerable<FilingCabinet> Items { get; set; }
    }
}
