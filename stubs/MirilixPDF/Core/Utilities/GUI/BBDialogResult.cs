// Stand-in for the PDF engine's shared utilities: BBDialogResult, which the engine's form utility (IFormUtility) answers with.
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

namespace Mirilix.Core.Utilities.GUI
{
	/// <summary>The button sets a form's message box offers.</summary>
	public enum BBMessageBoxButtons { Ok, YesNo }

	/// <summary>The icon a form's message box shows (callers name none).</summary>
	public enum BBMessageBoxIcon { }
}
