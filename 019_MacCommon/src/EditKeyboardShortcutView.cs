/*
 * Plain NSView registered with the Objective-C runtime so nibs can create it; its initialization
 * does nothing.
 */
using System;
using AppKit;
using Foundation;

namespace Mac.Common
{
	[Register("EditKeyboardShortcutView")]
	public class EditKeyboardShortcutView : NSView
	{
		public EditKeyboardShortcutView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public EditKeyboardShortcutView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}
}
