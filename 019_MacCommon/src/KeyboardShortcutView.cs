/*
 * An NSView exposed to Objective-C as KeyboardShortcutView; both native constructors call an
 * Initialize method that is empty.
 */
using System;
using AppKit;
using Foundation;

namespace Mac.Common
{
	[Register("KeyboardShortcutView")]
	public class KeyboardShortcutView : NSView
	{
		public KeyboardShortcutView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public KeyboardShortcutView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{

		}
	}
}
