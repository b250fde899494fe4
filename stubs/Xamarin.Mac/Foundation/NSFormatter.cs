// Stand-in for Apple's Foundation (Xamarin.Mac): NSFormatter.
using System;

namespace Foundation
{
	public class NSFormatter : NSObject
	{
		public NSFormatter () { }
		public NSFormatter (NSCoder coder) { }
		protected NSFormatter (NSObjectFlag t) : base (t) { }
		public NSFormatter (IntPtr handle) : base (handle) { }

		public virtual string StringFor (NSObject value) => value?.ToString ();

		/// <summary>Every partial string is valid unless a formatter says otherwise.</summary>
		public virtual bool IsPartialStringValid (string partialString, out string newString, out NSString error)
		{
			newString = null;
			error = null;
			return true;
		}
	}
}
