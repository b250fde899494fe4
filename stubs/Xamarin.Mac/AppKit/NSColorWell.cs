// Stand-in for Apple's AppKit (Xamarin.Mac): NSColorWell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSColorWell : NSControl
	{
		public NSColorWell () : base () { }
		public NSColorWell (CGRect frameRect) : base (frameRect) { }
		public NSColorWell (NSCoder coder) : base (coder) { }
		protected NSColorWell (NSObjectFlag t) : base (t) { }
		protected internal NSColorWell (IntPtr handle) : base (handle) { }

		public virtual NSColor Color { get; set; } = NSColor.White;
		public virtual bool Bordered { get; set; } = true;
		public virtual bool IsActive { get; private set; }

		/// <summary>
		/// Only sets IsActive; AppKit also shows the colour panel.
		/// </summary>
		public virtual void Activate (bool exclusive) => IsActive = true;
		public virtual void Deactivate () => IsActive = false;
	}
}
