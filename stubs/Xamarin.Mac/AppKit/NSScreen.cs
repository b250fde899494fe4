// Stand-in for Apple's AppKit (Xamarin.Mac): NSScreen.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>No display is attached here: the one screen is taken for a 1440 by 900 point display, one pixel per point.</summary>
	public class NSScreen : NSObject
	{
		public NSScreen () : base () { }
		protected NSScreen (NSObjectFlag t) : base (t) { }
		protected internal NSScreen (IntPtr handle) : base (handle) { }

		public static NSScreen MainScreen { get; } = new NSScreen ();
		public static NSScreen[] Screens => new[] { MainScreen };

		public virtual CGRect Frame => new CGRect (0, 0, 1440, 900);
		public virtual nfloat BackingScaleFactor => 1;
	}
}
