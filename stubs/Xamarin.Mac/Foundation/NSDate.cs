// Stand-in for Apple's Foundation (Xamarin.Mac): NSDate.
using System;

namespace Foundation
{
	/// <summary>A point in time, counted in seconds from 2001-01-01 UTC.</summary>
	public class NSDate : NSObject, IComparable<NSDate>
	{
		/// <summary>
		/// Stores a date as seconds from the reference date, and converts to and from DateTime
		/// through that count.
		/// </summary>
		static readonly DateTime s_reference = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public NSDate() : this((DateTime.UtcNow - s_reference).TotalSeconds) { }

		NSDate(double seconds) { SecondsSinceReferenceDate = seconds; }

		public double SecondsSinceReferenceDate { get; }

		public static NSDate Now => new NSDate();

		public static NSDate DistantFuture => new NSDate(63113904000.0);

		public static NSDate FromTimeIntervalSinceNow(double seconds) => new NSDate(Now.SecondsSinceReferenceDate + seconds);

		public NSDate AddSeconds(double seconds) => new NSDate(SecondsSinceReferenceDate + seconds);

		public static explicit operator DateTime(NSDate date) => s_reference.AddSeconds(date.SecondsSinceReferenceDate);

		public static explicit operator NSDate(DateTime dt)
		{
			// An Unspecified kind is taken as local time here, whereas Xamarin.Mac throws an
			// ArgumentException for it.
			if (dt.Kind == DateTimeKind.Unspecified)
				dt = DateTime.SpecifyKind(dt, DateTimeKind.Local);
			return new NSDate((dt.ToUniversalTime() - s_reference).TotalSeconds);
		}

		protected override bool IsEqualTo(NSObject other) => other is NSDate d && d.SecondsSinceReferenceDate == SecondsSinceReferenceDate;

		public override int GetHashCode() => SecondsSinceReferenceDate.GetHashCode();

		public int CompareTo(NSDate other) => SecondsSinceReferenceDate.CompareTo(other.SecondsSinceReferenceDate);

		public NSComparisonResult Compare(NSDate other) => (NSComparisonResult)Math.Sign(CompareTo(other));

		public override string Description => ((DateTime)this).ToString("yyyy-MM-dd HH:mm:ss +0000");
	}

	public enum NSComparisonResult : long
	{
		Ascending = -1,
		Same = 0,
		Descending = 1,
	}
}
