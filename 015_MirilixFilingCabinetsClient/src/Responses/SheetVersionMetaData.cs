/*
 * Carries one sheet version's metadata as plain settable properties with no logic: ids tying it to
 * its sheet and file, publish number and status, audit fields, tile byte sizes with a zip download
 * link, and a world size with its unit string.
 */
using System;
using Mirilix.FilingCabinets.Enums;

namespace Mirilix.FilingCabinets.Client.Responses
{
   public class SheetVersionMetaData
   {
	   public string SheetVersionId { get; set; }

	   public string SheetId { get; set; }

	   /// <summary>
	   /// Nullable, so a version can carry no publish number.
	   /// </summary>
	   public int? PublishVersion { get; set; }

	   public SheetStatus Status { get; set; }

	   public string FileId { get; set; }

	   public string DownloadTilesZipUrl { get; set; }

	   public string BatchTag { get; set; }

	   public DateTimeOffset UploadedOn { get; set; }

	   public string UploadedBy { get; set; }

	   public long TilesByteSize { get; set; }

	   public long TilesZipByteSize { get; set; }

	   public string WorldSizeUnit { get; set; }

	   public SheetSize WorldSize { get; set; }

	   public string Name { get; set; }

	   /// <summary>
	   /// ModifiedOn and Issued are nullable, unlike UploadedOn and CreatedOn, so they may be
	   /// absent.
	   /// </summary>
	   public DateTimeOffset? ModifiedOn { get; set; }

	   public string ModifiedBy { get; set; }

	   public DateTimeOffset? Issued { get; set; }
	   
	   public string DrawingNumber { get; set; }
	   
	   public string CreatedBy { get; set; }

	   public DateTimeOffset CreatedOn { get; set; }

	   public DisciplineMetaData Discipline { get; set; }

	   public class DisciplineMetaData
	   {
		   public int Id { get; set; }
		   public string Title { get; set; }
	   }

	   public DateTimeOffset PublishedDate { get; set; }
   }
}
