/*
 * Plain NSView subclass registered by name so Interface Builder files can create it; both native
 * constructors call an Initialize that does nothing.
 */
using System;
using Foundation;

namespace Mac.Common
{
	[Register(nameof(EditKeyboardShortcutParentView))]
	public class EditKeyboardShortcutParentView : AppKit.NSView
	{
		#region Constructors
		public EditKeyboardShortcutParentView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public EditKeyboardShortcutParentView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
		}
		#endregion
	}
}
