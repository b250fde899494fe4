using System;
using Mirilix.Types.Core.Enums;

namespace ValviDor.Model.Core.Structs
{
	/// <summary>
	/// The answer of the file overwrite alert: the option picked, and whether it applies to every
	/// remaining file.
	/// </summary>
	public struct FileOverwriteDialogResult
	{
		public FileOverwriteEnum OverwriteOption { get; set; }

		public bool ApplyToAll { get; set; }
	}
}
