using System;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Model class that represents a discipline.
    /// </summary>
    public class Discipline
    {
        /// <summary>
        /// Gets or sets count of sheets in discipline. 
        /// </summary>
        public int SheetsCount { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the discipline
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the title of the discipline.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the designator of the discipline.
        /// </summary>
        public string Designator { get; set; }

        /// <summary>
        /// Gets or sets the description of the discipline.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets  the type of the discipline.
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Gets or sets the date and time the discipline was created.
        /// </summary>
        public DateTimeOffset Created { get; set; }

        /// <summary>
        /// Gets or sets the date and time the discipline was last modified.
        /// </summary>
        public DateTimeOffset? Modified { get; set; }        
    }

    /// <summary>
    /// Model class that represents a  list of discipline.
    /// </summary>
    public class Disciplinelist
    {
        /// <summary>
        /// Gets or sets list of discipline. 
        /// </summary>
        public System.Collections.Generic.IEnumerable<Discipline> Items { get; set; }        
    }
}
