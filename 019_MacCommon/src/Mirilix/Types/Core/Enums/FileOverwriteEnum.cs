namespace Mirilix.Types.Core.Enums
{
	/// <summary>
	/// What to do when a file being written already exists. Show asks the user first.
	/// </summary>
	public enum FileOverwriteEnum
	{
		Show,
		Overwrite,
		// The overwrite question's "Replace" button.
		Replace = Overwrite,
		/// <summary>Keep the existing file and do not write the new one.</summary>
		Keep,
		/// <summary>Keep the existing file and write the new one beside it.</summary>
		KeepBoth,
		Skip,
		Cancel,
	}
}
