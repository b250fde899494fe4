// Stand-in for Apple's AppKit (Xamarin.Mac): NSAppearance.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>An appearance is known by its name.</summary>
	public class NSAppearance : NSObject
	{
		static readonly Dictionary<string, NSAppearance> s_named = new Dictionary<string, NSAppearance> ();

		public NSAppearance () : base () { }
		protected NSAppearance (NSObjectFlag t) : base (t) { }
		protected internal NSAppearance (IntPtr handle) : base (handle) { }

		public static NSString NameAqua { get; } = new NSString ("NSAppearanceNameAqua");
		public static NSString NameVibrantDark { get; } = new NSString ("NSAppearanceNameVibrantDark");
		public static NSString NameVibrantLight { get; } = new NSString ("NSAppearanceNameVibrantLight");

		public static NSAppearance GetAppearance (NSString name)
		{
			if (name == null)
				return null;
			lock (s_named) {
				// Any name gets an appearance here, made once and reused; AppKit returns null for
				// a name it does not know.
				if (!s_named.TryGetValue (name, out var a))
					s_named[name] = a = new NSAppearance { Name = name };
				return a;
			}
		}

		public virtual string Name { get; private set; }
	}
}
