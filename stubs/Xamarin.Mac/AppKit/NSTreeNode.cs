// Stand-in for Apple's AppKit (Xamarin.Mac): NSTreeNode.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Keeps no represented object or child nodes, unlike AppKit's NSTreeNode.
	/// </summary>
	public class NSTreeNode : NSObject
	{
		public NSTreeNode () : base () { }
		protected NSTreeNode (NSObjectFlag t) : base (t) { }
		protected internal NSTreeNode (IntPtr handle) : base (handle) { }
	}
}
