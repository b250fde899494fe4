using System;

namespace Mirilix.FilingCabinets.Client.Requests
{
    /// <summary>
    /// Body of request for Update call for Sheet Version
    /// This supports updating of issue date, drawing number and discipline
    /// </summary>
    public class UpdateSheetVersion
    {
        /// <summary>
        /// Gets or sets the unique identifier of the sheet version to be updated
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets name of the sheet version to be updated
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets sheetID of the sheet version to be updated
        /// </summary>
        public string SheetId { get; set; }

        /// <summary>
        /// Gets or sets client side generated unique identifier for the batch of sheet
        /// version to be updated
        /// This only called once for each page after uploading a pdf
        /// </summary>
        public string BatchTag { get; set; }

        /// <summary>
        /// Gets or sets the reference to the discipline object if updated.
        /// </summary>        
        public UpdateSheetVersionDiscipline Discipline { get; set; }

        /// <summary>
        /// Gets or sets the sheet version issue date if  update is requested
        /// </summary>
        public DateTimeOffset? Issued { get; set; }

        /// <summary>
        /// Gets or sets the sheet version drawing number if  update is requested
        /// </summary>        
        public string DrawingNumber { get; set; }

        /// <summary>
        /// Gets or sets the thumbnail dimension for name if update is requested
        /// </summary>        
        public ThumbnailDimension NameThumbnail { get; set; }

        /// <summary>
        /// Gets or sets the thumbnail dimension for drawing number if update is requested
        /// </summary>        
        public ThumbnailDimension DrawingNumberThumbnail { get; set; }

        /// <summary>
        /// Discipline object which has only discipline id
        /// </summary>
        public class UpdateSheetVersionDiscipline
        {
            /// <summary>
            /// Gets or sets the unique identifier of the discipline
            /// </summary>
            public int Id { get; set; }
        }
    }
}
