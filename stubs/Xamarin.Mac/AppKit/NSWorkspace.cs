// Stand-in for Apple's AppKit (Xamarin.Mac): NSWorkspace.
using System;
using System.IO;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>No other applications are had here: nothing is opened or shown, and each request says so (false).</summary>
	public class NSWorkspace : NSObject
	{
		public NSWorkspace () : base () { }
		protected NSWorkspace (NSObjectFlag t) : base (t) { }
		protected internal NSWorkspace (IntPtr handle) : base (handle) { }

		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace ();

		public virtual bool OpenUrl (NSUrl url) => false;
		public virtual bool OpenFile (string fullPath) => false;
		public virtual bool OpenFile (string fullPath, string appName) => false;
		public virtual bool OpenUrls (NSUrl[] urls, string bundleIdentifier, NSWorkspaceLaunchOptions options, NSAppleEventDescriptor descriptor, string[] identifiers) => false;
		public virtual void ActivateFileViewer (NSUrl[] fileUrls) { }

		/// <summary>No icons are had here: an image of no size.</summary>
		public virtual NSImage IconForFileType (string fileType) => new NSImage ();
	}
}
