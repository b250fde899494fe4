// Stand-in for Apple's Foundation (Xamarin.Mac): NSFormatter.
using System;

namespace Foundation
{
	public class NSFormatter : NSObject
	{
		public NSFormatter () { }
		protected NSFormatter (NSObjectFlag t) : base (t) { }
		public NSFormatter (IntPtr handle) : base (handle) { }
	}
}
