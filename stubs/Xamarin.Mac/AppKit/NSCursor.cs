// Stand-in for Apple's AppKit (Xamarin.Mac): NSCursor.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A cursor is known by its name (or image and hot spot); setting one makes it the current cursor.</summary>
	public class NSCursor : NSObject
	{
		static readonly Stack<NSCursor> s_stack = new Stack<NSCursor> ();
		static NSCursor s_current;

		public NSCursor () : base () { }
		protected NSCursor (NSObjectFlag t) : base (t) { }
		protected internal NSCursor (IntPtr handle) : base (handle) { }

		/// <summary>
		/// The hot spot is dropped here; AppKit keeps it as the cursor's HotSpot.
		/// </summary>
		public NSCursor (NSImage newImage, CGPoint aPoint) : base ()
		{
			Image = newImage;
		}

		NSCursor (string name) : base () { Name = name; }

		internal string Name { get; }
		public virtual NSImage Image { get; }

		public static NSCursor CurrentCursor => s_current ?? ArrowCursor;

		public static NSCursor ArrowCursor { get; } = new NSCursor ("arrow");
		public static NSCursor IBeamCursor { get; } = new NSCursor ("IBeam");
		public static NSCursor PointingHandCursor { get; } = new NSCursor ("pointingHand");
		public static NSCursor ClosedHandCursor { get; } = new NSCursor ("closedHand");
		public static NSCursor ResizeLeftRightCursor { get; } = new NSCursor ("resizeLeftRight");
		public static NSCursor ResizeUpDownCursor { get; } = new NSCursor ("resizeUpDown");

		public virtual void Set () => s_current = this;

		public virtual void Push ()
		{
			s_stack.Push (CurrentCursor);
			Set ();
		}

		public virtual void Pop () => s_current = s_stack.Count > 0 ? s_stack.Pop () : null;

		public virtual void SetOnMouseEntered (bool flag) { }
		public virtual void SetOnMouseExited (bool flag) { }

		/// <summary>
		/// Does nothing here; AppKit hides the cursor until a balancing Unhide.
		/// </summary>
		public static void Hide () { }
		public static void Unhide () { }
	}
}
