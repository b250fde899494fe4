// Stand-in for the PDF engine: DocSecurityFlags, what the document's permissions allow (all allowed for an unencrypted file).
namespace Mirilix.PDF.Security
{
	public partial class DocSecurityFlags
	{
		public bool CanComment { get; set; } = true;
		public bool CanEdit { get; set; } = true;
		public bool CanSave { get; set; } = true;
		public bool CanSaveAsRemote { get; set; } = true;
		public bool CanCopy { get; set; } = true;
		public bool CanExtract { get; set; } = true;
		public bool CanAssembleDocument { get; set; } = true;
		public bool CanFillFormFields { get; set; } = true;
		public bool CanPrint { get; set; } = true;
		public bool CanAssembleOrEditDocument => CanAssembleDocument || CanEdit;
	}
}
