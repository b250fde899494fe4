// Stand-in for Apple's Foundation (Xamarin.Mac): NSNumberFormatter, NSNumberFormatterStyle and NSNumberFormatterPadPosition.
using System;
using System.Globalization;

namespace Foundation
{
	/// <summary>Turns numbers into text and back with .NET formatting: with the fraction digits set (none unless set),
	/// percent style with the multiplier (100 unless set), the minimum and maximum kept for validation.</summary>
	public class NSNumberFormatter : NSFormatter
	{
		public NSNumberFormatter() { }

		public NSNumberFormatterStyle NumberStyle { get; set; }

		public NSNumber Multiplier { get; set; }

		public NSNumber Minimum { get; set; }

		public NSNumber Maximum { get; set; }

		public nint MinimumFractionDigits { get; set; }

		public nint MaximumFractionDigits { get; set; }

		public bool PartialStringValidationEnabled { get; set; }

		public NSNumberFormatterPadPosition PaddingPosition { get; set; }

		public string PositiveFormat { get; set; } = "#";

		public string NegativeFormat { get; set; }

		public NSLocale Locale { get; set; }

		public bool AllowsFloats { get; set; } = true;

		public bool UsesGroupingSeparator { get; set; }

		CultureInfo Culture => Locale?.Culture ?? CultureInfo.CurrentCulture;

		double Factor => Multiplier?.DoubleValue ?? (NumberStyle == NSNumberFormatterStyle.Percent ? 100.0 : 1.0);

		public string StringFromNumber(NSNumber number)
		{
			if (number == null)
				return null;
			double value = number.DoubleValue * Factor;
			int digits = (int)Math.Max(MinimumFractionDigits, Math.Min(MaximumFractionDigits, FractionDigitsOf(value)));
			// Only Decimal adds grouping and only Percent adds a suffix, so Currency, Scientific
			// and SpellOut print as plain numbers here, unlike Foundation.
			string format = (UsesGroupingSeparator || NumberStyle == NSNumberFormatterStyle.Decimal ? "#,0" : "0") + (digits > 0 ? "." + new string('0', (int)MinimumFractionDigits) + new string('#', digits - (int)MinimumFractionDigits) : "");
			string text = Math.Round(value, digits).ToString(format, Culture);
			return NumberStyle == NSNumberFormatterStyle.Percent ? text + Culture.NumberFormat.PercentSymbol : text;
		}

		static int FractionDigitsOf(double value)
		{
			for (int d = 0; d < 15; d++)
				if (Math.Abs(Math.Round(value, d) - value) < 1e-12)
					return d;
			return 15;
		}

		public string StringFor(NSObject value) => value is NSNumber n ? StringFromNumber(n) : null;

		public NSNumber NumberFromString(string text)
		{
			if (text == null)
				return null;
			text = text.Trim();
			if (NumberStyle == NSNumberFormatterStyle.Percent)
				text = text.TrimEnd(Culture.NumberFormat.PercentSymbol.ToCharArray()).Trim();
			double value;
			// Parsing here ignores Minimum, Maximum and AllowsFloats, which Foundation enforces by
			// rejecting such text.
			if (!double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, Culture, out value))
				return null;
			return NSNumber.FromDouble(value / Factor);
		}
	}

	public enum NSNumberFormatterStyle : ulong
	{
		None = 0,
		Decimal = 1,
		Currency = 2,
		Percent = 3,
		Scientific = 4,
		SpellOut = 5,
	}

	public enum NSNumberFormatterPadPosition : ulong
	{
		BeforePrefix = 0,
		AfterPrefix = 1,
		BeforeSuffix = 2,
		AfterSuffix = 3,
	}
}
