// Stand-in for Apple's Foundation (Xamarin.Mac): NSDecimal and NSDecimalNumber.
namespace Foundation
{
	public struct NSDecimal
	{
		readonly decimal m_value;

		NSDecimal(decimal value) { m_value = value; }

		public static explicit operator NSDecimal(decimal value) => new NSDecimal(value);

		public static explicit operator decimal(NSDecimal value) => value.m_value;

		public override string ToString() => m_value.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	public class NSDecimalNumber : NSNumber
	{
		public NSDecimalNumber(NSDecimal value) : base((double)(decimal)value) { NSDecimalValue = value; }

		/// <summary>
		/// Text that is not a number throws here, whereas Foundation gives NaN.
		/// </summary>
		public NSDecimalNumber(string value) : this((NSDecimal)decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture)) { }

		public NSDecimal NSDecimalValue { get; }
	}
}
