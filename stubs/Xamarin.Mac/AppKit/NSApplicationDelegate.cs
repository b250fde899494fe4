// Stand-in for Apple's AppKit (Xamarin.Mac): NSApplicationDelegate.
using System;
using Foundation;

namespace AppKit
{
	/// <summary>The application's delegate: NSApplication calls these at launch, activation, file opening and termination.</summary>
	public class NSApplicationDelegate : NSObject
	{
		public NSApplicationDelegate() { }

		protected NSApplicationDelegate(NSObjectFlag t) : base(t) { }

		protected internal NSApplicationDelegate(IntPtr handle) : base(handle) { }

		[Export("applicationWillFinishLaunching:")]
		public virtual void WillFinishLaunching(NSNotification notification) { }

		[Export("applicationDidFinishLaunching:")]
		public virtual void DidFinishLaunching(NSNotification notification) { }

		[Export("applicationWillBecomeActive:")]
		public virtual void WillBecomeActive(NSNotification notification) { }

		[Export("applicationDidBecomeActive:")]
		public virtual void DidBecomeActive(NSNotification notification) { }

		[Export("applicationDidResignActive:")]
		public virtual void DidResignActive(NSNotification notification) { }

		[Export("applicationShouldTerminate:")]
		public virtual NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender) => NSApplicationTerminateReply.Now;

		[Export("applicationWillTerminate:")]
		public virtual void WillTerminate(NSNotification notification) { }

		[Export("application:openFile:")]
		public virtual bool OpenFile(NSApplication sender, string filename) => false;

		[Export("application:openFiles:")]
		public virtual void OpenFiles(NSApplication sender, string[] filenames)
		{
			// Each file goes to OpenFile here, unlike AppKit, where NSApplication itself calls
			// application:openFile: for each file only when the delegate lacks
			// application:openFiles:.
			foreach (var file in filenames)
				OpenFile(sender, file);
		}
	}
}
