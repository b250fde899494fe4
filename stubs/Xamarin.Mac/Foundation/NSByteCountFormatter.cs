// Stand-in for Apple's Foundation (Xamarin.Mac): NSByteCountFormatter and NSByteCountFormatterCountStyle.
using System;
using System.Globalization;

namespace Foundation
{
	/// <summary>Byte counts as text: "File" and "Decimal" styles count 1000 bytes to the KB, "Memory" and "Binary" 1024.</summary>
	public class NSByteCountFormatter : NSFormatter
	{
		/// <summary>
		/// Divides the count by 1000, or by 1024 in the Memory and Binary styles, until it drops
		/// below one unit, so 1572864 bytes in Memory style becomes 1.5 and prints as "1.5 MB".
		/// </summary>
		public NSByteCountFormatterCountStyle CountStyle { get; set; }

		public bool IncludesUnit { get; set; } = true;

		public bool IncludesActualByteCount { get; set; }

		public bool ZeroPadsFractionDigits { get; set; }

		public static string Format(long byteCount, NSByteCountFormatterCountStyle countStyle) => new NSByteCountFormatter { CountStyle = countStyle }.Format(byteCount);

		public override string StringFor(NSObject value) => value is NSNumber number ? Format(number.Int64Value) : null;

		public string Format(long byteCount)
		{
			double unit = CountStyle == NSByteCountFormatterCountStyle.Memory || CountStyle == NSByteCountFormatterCountStyle.Binary ? 1024 : 1000;
			string[] names = { "bytes", "KB", "MB", "GB", "TB", "PB" };
			if (byteCount == 0)
				return "Zero KB";
			if (Math.Abs(byteCount) < unit)
				return byteCount + (IncludesUnit ? (Math.Abs(byteCount) == 1 ? " byte" : " bytes") : "");
			double value = byteCount;
			int i = 0;
			while (Math.Abs(value) >= unit && i < names.Length - 1)
			{
				value /= unit;
				i++;
			}
			string text = value.ToString(i <= 1 ? "0" : ZeroPadsFractionDigits ? "0.0" : "0.#", CultureInfo.CurrentCulture) + (IncludesUnit ? " " + names[i] : "");
			return IncludesActualByteCount ? text + " (" + byteCount.ToString("#,0", CultureInfo.CurrentCulture) + " bytes)" : text;
		}
	}

	public enum NSByteCountFormatterCountStyle : long
	{
		File = 0,
		Memory = 1,
		Decimal = 2,
		Binary = 3,
	}
}
