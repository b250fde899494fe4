// Stand-in for Apple's AppKit (Xamarin.Mac): NSNib.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A nib known by its name in a bundle.</summary>
	public class NSNib : NSObject
	{
		public NSNib () : base () { }
		protected NSNib (NSObjectFlag t) : base (t) { }
		protected internal NSNib (IntPtr handle) : base (handle) { }

		public NSNib (string nibName, NSBundle bundle) : base ()
		{
			Name = nibName;
			Bundle = bundle;
		}

		public virtual string Name { get; }
		public virtual NSBundle Bundle { get; }
	}
}
