// Stand-in for Apple's AppKit (Xamarin.Mac): NSSharingService.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>No sharing services (mail and the like) are had here: none is found by name.</summary>
	public class NSSharingService : NSObject
	{
		public NSSharingService () : base () { }
		protected NSSharingService (NSObjectFlag t) : base (t) { }
		protected internal NSSharingService (IntPtr handle) : base (handle) { }

		public static NSSharingService GetSharingService (NSString serviceName) => null;

		public virtual string Subject { get; set; }
		public virtual NSObject[] Recipients { get; set; }
		public virtual NSUrl[] AttachmentFileUrls { get; set; }
		public virtual void PerformWithItems (NSObject[] items) { }
	}
}
