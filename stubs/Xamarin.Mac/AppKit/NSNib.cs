// Stand-in for Apple's AppKit (Xamarin.Mac): NSNib.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSNib : NSObject
	{
		public NSNib () : base () { }
		public NSNib (string nibName, NSBundle bundle) : base () { NibName = nibName; Bundle = bundle ?? NSBundle.MainBundle; }

		internal string NibName { get; }
		internal NSBundle Bundle { get; }

		/// <summary>Loads the nib's objects with the owner set; false when the program ships no such nib.</summary>
		public virtual bool InstantiateNibWithOwner (NSObject owner, out NSArray topLevelObjects)
		{
			NSObject[] objects = null;
			bool loaded = NibName != null && NibLoader.Load (Bundle, NibName, owner, out objects);
			topLevelObjects = loaded ? NSArray.FromNSObjects (objects) : new NSArray ();
			return loaded;
		}
		protected NSNib (NSObjectFlag t) : base (t) { }
		protected internal NSNib (IntPtr handle) : base (handle) { }
	}
}
