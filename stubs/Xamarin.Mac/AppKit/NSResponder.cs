// Stand-in for Apple's AppKit (Xamarin.Mac): NSResponder.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSResponder : NSObject
	{
		public NSResponder () : base () { }
		protected NSResponder (NSObjectFlag t) : base (t) { }
		protected internal NSResponder (IntPtr handle) : base (handle) { }

		public virtual NSResponder NextResponder { get; set; }
		public virtual NSMenu Menu { get; set; }

		public virtual bool AcceptsFirstResponder () { return false; }
		public virtual bool BecomeFirstResponder () { return true; }
		public virtual bool ResignFirstResponder () { return true; }

		// Events not handled here go up the responder chain, as the callers' base calls expect.
		public virtual void MouseDown (NSEvent theEvent) { NextResponder?.MouseDown (theEvent); }
		public virtual void MouseUp (NSEvent theEvent) { NextResponder?.MouseUp (theEvent); }
		public virtual void MouseDragged (NSEvent theEvent) { NextResponder?.MouseDragged (theEvent); }
		public virtual void MouseMoved (NSEvent theEvent) { NextResponder?.MouseMoved (theEvent); }
		public virtual void MouseEntered (NSEvent theEvent) { NextResponder?.MouseEntered (theEvent); }
		public virtual void MouseExited (NSEvent theEvent) { NextResponder?.MouseExited (theEvent); }
		public virtual void RightMouseDown (NSEvent theEvent) { NextResponder?.RightMouseDown (theEvent); }
		public virtual void RightMouseUp (NSEvent theEvent) { NextResponder?.RightMouseUp (theEvent); }
		public virtual void OtherMouseDown (NSEvent theEvent) { NextResponder?.OtherMouseDown (theEvent); }
		public virtual void OtherMouseUp (NSEvent theEvent) { NextResponder?.OtherMouseUp (theEvent); }
		public virtual void OtherMouseDragged (NSEvent theEvent) { NextResponder?.OtherMouseDragged (theEvent); }
		public virtual void ScrollWheel (NSEvent theEvent) { NextResponder?.ScrollWheel (theEvent); }
		public virtual void MagnifyWithEvent (NSEvent theEvent) { NextResponder?.MagnifyWithEvent (theEvent); }
		public virtual void RotateWithEvent (NSEvent theEvent) { NextResponder?.RotateWithEvent (theEvent); }
		public virtual void TouchesEndedWithEvent (NSEvent theEvent) { NextResponder?.TouchesEndedWithEvent (theEvent); }
		/// <summary>
		/// A key no responder takes is dropped silently here; AppKit's noResponderFor: beeps for
		/// it.
		/// </summary>
		public virtual void KeyDown (NSEvent theEvent) { NextResponder?.KeyDown (theEvent); }
		public virtual void KeyUp (NSEvent theEvent) { NextResponder?.KeyUp (theEvent); }
		public virtual void FlagsChanged (NSEvent theEvent) { NextResponder?.FlagsChanged (theEvent); }
		public virtual void CursorUpdate (NSEvent theEvent) { NextResponder?.CursorUpdate (theEvent); }
		public virtual bool PerformKeyEquivalent (NSEvent theEvent) { return false; }
	}
}
