/*
 * A formatter that limits what can be typed into a field to an optional leading minus and digits.
 * When AllowDecimal is true, at most one decimal separator of the chosen culture is also allowed.
 * IsPartialStringValid checks each edit against the matching regex. StringFor shows the value's
 * text, and the exported getObjectValue hands the typed string back as an NSString.
 */
using System;
using Foundation;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Runtime.InteropServices;

namespace ElriLio.UIControls
{
	[Register ("NumericInputValidator")]
	public class NumericInputValidator : NSFormatter
	{
		public NumericInputValidator () : base ()
		{
			Init ();
		}

		public NumericInputValidator (IntPtr pIntPtr) : base (pIntPtr)
		{
			Init ();
		}

		public NumericInputValidator (NSCoder pCoder) : base (pCoder)
		{
			Init ();
		}

		private void Init ()
		{
			AllowDecimal = true;
			// Examples: "", "-" and "-12" match; "1-2" and "1.5" do not.
			_intRegex = new Regex ("^-?\\d*$");
			_floatRegex = BuildFloatRegex (CultureInfo.CurrentCulture);
		}

		public bool AllowDecimal { get; set; }

		private Regex _intRegex;
		private Regex _floatRegex;
		/// <summary>
		/// Only the decimal regex depends on culture, so the integer regex is left alone.
		/// </summary>
		internal void SetCulture (CultureInfo pInfo)
		{
			_floatRegex = BuildFloatRegex (pInfo);
		}

		private Regex BuildFloatRegex (CultureInfo pInfo)
		{
			// The separator is escaped because "." is a regex metacharacter. With "." as
			// separator, "3.5", "3.", ".5" and "-" match, and "3.5.1" fails; with "," the same
			// holds for "3,5".
			return new Regex ("^-?\\d*" + Regex.Escape (pInfo.NumberFormat.NumberDecimalSeparator) + "?\\d*$");
		}

		public override string StringFor (NSObject value)
		{
			return value == null ? "" : value.ToString();
		}

		[Export("getObjectValue:forString:errorDescription:")]
		bool _ObjectFor(IntPtr pObjectFor, string pString, IntPtr pErrorDescription)
		{
			var s = (NSString)pString;

			if (s != null)
			{
				// The string's handle is written into the caller's out pointer; no error
				// description is set and true is returned.
				Marshal.WriteIntPtr (pObjectFor, s.Handle);
			}

			return true;
		}

		public override bool IsPartialStringValid (string partialString, out string newString, out NSString error)
		{
			error = null;
			// AllowDecimal is read on every edit, so changing it takes effect on the next
			// keystroke.
			var rx = AllowDecimal ? _floatRegex : _intRegex;

			// A null string is accepted and passed through unchanged.
			if (partialString == null || rx.IsMatch(partialString)) {
				newString = partialString;
				return true;
			} else {
				newString = null;
				return false;
			}
		}
	}
}
