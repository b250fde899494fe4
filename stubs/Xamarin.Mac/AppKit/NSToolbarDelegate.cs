// Stand-in for Apple's AppKit (Xamarin.Mac): NSToolbarDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSToolbarDelegate : NSObject
	{
		public NSToolbarDelegate () : base () { }
		protected NSToolbarDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSToolbarDelegate (IntPtr handle) : base (handle) { }

		/// <summary>
		/// Xamarin.Mac's base methods throw You_Should_Not_Call_base_In_This_Method instead.
		/// </summary>
		public virtual NSToolbarItem WillInsertItem (NSToolbar toolbar, string itemIdentifier, bool willBeInserted) => null;
		public virtual string[] AllowedItemIdentifiers (NSToolbar toolbar) => new string[0];
		public virtual string[] DefaultItemIdentifiers (NSToolbar toolbar) => new string[0];
	}
}
