using Mirilix.Types.Core.Enums;

namespace ValviDor.Model.Core.Structs
{
	/// <summary>
	/// The answer to the file-overwrite question: what to do with the file, and whether to do the
	/// same for every following file.
	/// </summary>
	public struct FileOverwriteDialogResult
	{
		public FileOverwriteEnum OverwriteOption { get; set; }

		public bool ApplyToAll { get; set; }
	}
}
