// Stand-in for Apple's Foundation (Xamarin.Mac): NSAttributedString.
using System;

namespace Foundation
{
	public class NSAttributedString : NSObject
	{
		public NSAttributedString () : this (string.Empty) { }
		public NSAttributedString (string str) { Value = str ?? string.Empty; }

		public virtual string Value { get; }
	}
}
