// Stand-in for Apple's Foundation (Xamarin.Mac): NSDateFormatter and NSDateFormatterStyle.
using System;
using System.Globalization;

namespace Foundation
{
	/// <summary>Turns dates into text and back with .NET formatting (a set DateFormat first, else the date and time styles).</summary>
	public class NSDateFormatter : NSFormatter
	{
		public NSDateFormatter() { }

		public NSDateFormatterStyle DateStyle { get; set; }

		public NSDateFormatterStyle TimeStyle { get; set; }

		public string DateFormat { get; set; }

		public NSLocale Locale { get; set; }

		CultureInfo Culture => Locale?.Culture ?? CultureInfo.CurrentCulture;

		string Pattern
		{
			get
			{
				// DateFormat is read as a .NET custom format string in this stub, not as a Unicode
				// date pattern as in Foundation, so letters such as "a" for AM/PM mean other
				// things here.
				if (!string.IsNullOrEmpty(DateFormat))
					return DateFormat;
				var f = Culture.DateTimeFormat;
				// Medium, Long and Full all take the culture's long pattern in this stub, where
				// Foundation gives each style its own form.
				string date = DateStyle == NSDateFormatterStyle.None ? "" : DateStyle == NSDateFormatterStyle.Short ? f.ShortDatePattern : f.LongDatePattern;
				string time = TimeStyle == NSDateFormatterStyle.None ? "" : TimeStyle == NSDateFormatterStyle.Short ? f.ShortTimePattern : f.LongTimePattern;
				return (date + " " + time).Trim();
			}
		}

		public string ToString(NSDate date) => date == null ? null : ((DateTime)date).ToLocalTime().ToString(Pattern, Culture);

		public string StringFor(NSObject value) => value is NSDate d ? ToString(d) : null;

		public NSDate Parse(string date)
		{
			DateTime parsed;
			return DateTime.TryParseExact(date, Pattern, Culture, DateTimeStyles.AssumeLocal, out parsed) || DateTime.TryParse(date, Culture, DateTimeStyles.AssumeLocal, out parsed)
				? (NSDate)parsed : null;
		}
	}

	public enum NSDateFormatterStyle : ulong
	{
		None = 0,
		Short = 1,
		Medium = 2,
		Long = 3,
		Full = 4,
	}
}
