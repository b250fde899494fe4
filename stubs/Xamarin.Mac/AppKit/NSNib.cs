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
		/// <summary>Loads the nib's objects with the owner set; false when the program ships no such nib.</summary>
		public virtual bool InstantiateNibWithOwner (NSObject owner, out NSArray topLevelObjects)
		{
			NSObject[] objects = null;
			bool loaded = Name != null && NibLoader.Load (Bundle ?? NSBundle.MainBundle, Name, owner, out objects);
			topLevelObjects = loaded ? NSArray.FromNSObjects (objects) : new NSArray ();
			return loaded;
		}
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
