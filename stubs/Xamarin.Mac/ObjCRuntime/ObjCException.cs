// Stand-in for Apple's Objective-C runtime (Xamarin.Mac): ObjCException.
using System;

namespace ObjCRuntime
{
	public class ObjCException : Exception
	{
		public ObjCException(string message) : base(message) { }

		public string Reason => Message;
	}
}
