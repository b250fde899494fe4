using System;

namespace Mirilix.Types.Core.Enums
{
	/// <summary>
	/// What to do when a file being written already exists: the alert's choices (Replace, KeepBoth,
	/// Cancel) and the remembered behaviour of a batch download (Show asks again; Overwrite, Keep and
	/// Skip apply to every remaining file).
	/// </summary>
	public enum FileOverwriteEnum
	{
		Cancel,
		Replace,
		KeepBoth,
		Overwrite,
		Show,
		Keep,
		Skip
	}
}
