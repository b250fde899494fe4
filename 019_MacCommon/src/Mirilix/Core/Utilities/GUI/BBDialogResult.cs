using System;

namespace Mirilix.Core.Utilities.GUI
{
	/// <summary>
	/// How a dialog was closed, or which screen of a multi-screen dialog comes next.
	/// </summary>
	public enum BBDialogResult
	{
		None,
		OK,
		Ok,
		Cancel,
		Abort,
		Retry,
		Ignore,
		Yes,
		No,
		Again,
		ActivationScreen,
		Exit,
		Error
	}
}
