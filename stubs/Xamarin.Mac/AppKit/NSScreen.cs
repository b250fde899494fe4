// Stand-in for Apple's AppKit (Xamarin.Mac): NSScreen.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>No display is attached here: the one screen has no area and draws one pixel per point.</summary>
	public class NSScreen : NSObject
	{
		public NSScreen () : base () { }
		protected NSScreen (NSObjectFlag t) : base (t) { }
		protected internal NSScreen (IntPtr handle) : base (handle) { }

		public static NSScreen MainScreen { get; } = new NSScreen ();
		public static NSScreen[] Screens => new[] { MainScreen };

		public virtual CGRect Frame => CGRect.Empty;
		public virtual nfloat BackingScaleFactor => 1;
	}
}
