// Stand-in for Apple's AppKit (Xamarin.Mac): NSControlsAndCellsEventNames.
using System;

namespace AppKit
{
	/// <summary>The names of the controls' events, for binding to them by name.</summary>
	public static class NSControlsAndCellsEventNames
	{
		public const string Activated = nameof (NSControl.Activated);
		public const string EditingEnded = nameof (NSTextField.EditingEnded);
		public const string EditingBegan = nameof (NSTextField.EditingBegan);
		public const string Changed = nameof (NSTextField.Changed);
	}
}
