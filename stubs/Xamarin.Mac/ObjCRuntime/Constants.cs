// Stand-in for Apple's Objective-C runtime (Xamarin.Mac): Constants, the framework library paths.
namespace ObjCRuntime
{
	public static class Constants
	{
		public const string FoundationLibrary = "/System/Library/Frameworks/Foundation.framework/Foundation";
		public const string AppKitLibrary = "/System/Library/Frameworks/AppKit.framework/AppKit";
		public const string CoreGraphicsLibrary = "/System/Library/Frameworks/ApplicationServices.framework/Frameworks/CoreGraphics.framework/CoreGraphics";
		public const string ObjectiveCLibrary = "/usr/lib/libobjc.dylib";
	}
}
