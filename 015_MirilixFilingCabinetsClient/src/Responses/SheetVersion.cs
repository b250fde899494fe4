using System;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Model class that represents a sheet version
    /// </summary>
    public class SheetVersion
    {
        /// <summary>
        /// Gets or sets url to the sheet version thumbnail image. The image is a prerendered JPG.
        /// </summary>
        public System.Uri ThumbnailUrl { get; set; }

        /// <summary>
        /// Gets or sets URL for extracted sheet name image. This image is dependent on the name region
        /// set by the designer and extraction process. This is just a thumbnail and should not be used to try and 
        /// render the drawing number - only to act as a friendly preview. The drawing number can be found in a different 
        /// rendition - see TilingUrl
        /// </summary>
        public System.Uri DrawingNameExtractionUrl { get; set; }

        /// <summary>
        /// Gets or sets URL for extracted drawing number image. This image is dependent on the drawing or sheet number region
        /// set by the designer and extraction process. This is just a thumbnail and should not be used to try and render 
        /// the drawing number - only to act as a friendly preview. The drawing number can be found in a different 
        /// rendition - see TilingUrl
        /// </summary>
        public System.Uri DrawingNumberExtractionUrl { get; set; }

        /// <summary>
        /// <summary> Gets or sets the max thumbnail width for drawing name. </summary>
        /// </summary>
        public int NameThumbnailWidth { get; set; }

        /// <summary>
        /// <summary> Gets or sets the max  thumbnail height for drawing name. </summary>
        /// </summary>
        public int NameThumbnailHeight { get; set; }

        /// <summary>
        /// <summary> Gets or sets the unit for drawing name. </summary>
        /// </summary>
        public string NameThumbnailUnit { get; set; }

        /// <summary>
        /// <summary> Gets or sets the max thumbnail width for drawing number. </summary>
        /// </summary>
        public int DrawingNumberThumbnailWidth { get; set; }

        /// <summary>
        /// <summary> Gets or sets the max thumbnail height for drawing number. </summary>
        /// </summary>
        public int DrawingNumberThumbnailHeight { get; set; }

        /// <summary>
        /// <summary> Gets or sets the unit for drawing number. </summary>
        /// </summary>
        public string DrawingNumberThumbnailUnit { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier (AKA SheetVersionId) of the sheet version (each version is a unique Id across all sheet versions)
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the pre-publish version number, SheetVersions are immutable once published but progress can be tracked via this version number 
        /// </summary>
        public int PrepublishVersion { get; set; }

        /// <summary>
        /// Gets or sets the publish version number, SheetVersions are immutable once published and this version number does not increment only when the sheet version is published
        /// </summary>
        public int? PublishVersion { get; set; }

        /// <summary>
        /// Gets or sets the name of the sheet version
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the location of the sheet version.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the check sum of the sheet version.
        /// </summary>
        public string CheckSum { get; set; }

        /// <summary>
        /// Gets or sets the status of the sheet version.
        /// </summary>
        public Enums.Status Status { get; set; }

        /// <summary>
        /// Gets or sets the date and time the sheet version was created.
        /// </summary>
        public DateTimeOffset Created { get; set; }

        /// <summary>
        /// Gets or sets the date and time the sheet version was last modified.
        /// </summary>
        public DateTimeOffset? Modified { get; set; }

        /// <summary>
        /// Gets or sets client side generated unique identifier for the batch of sheet versions
        /// This identifier is a GUID which is only valid per COB and single POST and there could be multiple processor nodes generating requests with the same batch identifier
        /// </summary>
        public string BatchTag { get; set; }

        /// <summary>
        /// Gets or sets the geometric world dimension information for this drawing
        /// Width and height are expressed in the same units
        /// <see cref="WorldSizeUnit"/> is the unit such as inch, cm, hm that is used for Width and Height
        /// The size is expressed in terms of area covered by all the tiles in all zoom levels
        /// </summary>
        public int WorldSizeWidth { get; set; }

        /// <summary>
        /// Gets or sets the geometric world dimension information for this drawing
        /// Width and height are expressed in the same units
        /// <see cref="WorldSizeUnit"/> is the unit such as inch, cm, hm that is used for Width and Height
        /// The size is expressed in terms of area covered by all the tiles in all zoom levels
        /// </summary>
        public int WorldSizeHeight { get; set; }

        /// <summary>
        /// Gets or sets the unit for world dimension.<see cref="WorldSizeHeight"/> and <see cref="WorldSizeWidth"/>
        /// This maybe distance, inches, feet, meters, etc
        /// </summary>
        public string WorldSizeUnit { get; set; }

        /// <summary>
        /// Gets or sets the Tile file name Template stating the naming of format for file name of a huge number of tiles for rendering of a sheetversion.
        /// Naming convention is: ImageX###_ImageY###_Zoom##.{ext} where '#' are the placeholders for the numbers and '{ext}' is file extension (per API spec this can be PNG for now)
        /// </summary>
        public string TileFileNameTemplate { get; set; }

        /// <summary>
        /// Gets or sets the owner of the sheet version.
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets Issued date of the sheet version.
        /// </summary>
        public DateTimeOffset? Issued { get; set; }

        /// <summary>
        /// Gets or sets Drawing number of the sheet version.
        /// </summary>
        public string DrawingNumber { get; set; }

        /// <summary>
        /// Gets or sets SheetId of the sheet version.
        /// </summary>
        public string SheetId { get; set; }

        /// <summary>
        /// Gets or sets Discipline of the sheet version.
        /// </summary>
        public Discipline Discipline { get; set; }

        /// <summary>
        /// Gets or sets File information of the sheet version.
        /// </summary>
        public File File { get; set; }

        /// <summary>
        /// Gets or sets the PDFUrl of the page.
        /// nullable
        /// </summary>
        public System.Uri PDFUrl { get; set; }

        /// <summary>
        /// Gets or sets the PDF file size in Bytes.
        /// </summary>
        public long PdfFileSizeInBytes { get; set; }
    }
}
