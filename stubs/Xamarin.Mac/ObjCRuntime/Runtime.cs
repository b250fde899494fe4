// Stand-in for Apple's Objective-C runtime (Xamarin.Mac): Runtime.
using System;
using Foundation;

namespace ObjCRuntime
{
	public static class Runtime
	{
		public static NSObject GetNSObject(IntPtr ptr) => NSObject.Lookup(ptr);

		public static T GetNSObject<T>(IntPtr ptr) where T : NSObject => NSObject.Lookup(ptr) as T;

		/// <summary>
		/// The owns flag is ignored here, whereas in Xamarin.Mac it says whether the caller's
		/// reference passes to the wrapper.
		/// </summary>
		public static T GetNSObject<T>(IntPtr ptr, bool owns) where T : NSObject => NSObject.Lookup(ptr) as T;
	}
}
