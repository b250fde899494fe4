// Stand-in for Apple's Foundation (Xamarin.Mac): NSDateFormatter.
using System;

namespace Foundation
{
	public class NSDateFormatter : NSFormatter
	{
		public NSDateFormatter () { }

		public virtual NSDateFormatterStyle DateStyle { get; set; }
		public virtual NSDateFormatterStyle TimeStyle { get; set; }
	}
}
