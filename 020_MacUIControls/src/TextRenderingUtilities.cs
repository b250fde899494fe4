using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace MacUIControls
{
	/// <summary>
	/// Measures text as AppKit would draw it, for sizing labels and columns before layout.
	/// </summary>
	public static class TextRenderingUtilities
	{
		/// <summary>
		/// The size of the text in the given font, or in the system font at its standard size when
		/// no font is given. A null text measures as empty.
		/// </summary>
		public static CGSize MeasureText(this string pText, NSFont pFont = null)
		{
			NSFont font = pFont ?? NSFont.SystemFontOfSize(NSFont.SystemFontSize);
			NSDictionary attributes = NSDictionary.FromObjectAndKey(font, NSStringAttributeKey.Font);
			return MeasureText(pText, attributes);
		}

		/// <summary>
		/// The size of the text drawn with the given string attributes.
		/// </summary>
		public static CGSize MeasureText(string pText, NSDictionary pAttributes)
		{
			return new NSString(pText ?? string.Empty).StringSize(pAttributes);
		}

		/// <summary>
		/// The width of the widest string in the system font (bold when pBold), rounded up to whole
		/// points; 0 for an empty list.
		/// </summary>
		public static int MeasureMaximumTextWidth(this IList<string> pStrings, bool pBold = false)
		{
			NSFont font = pBold ? NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize) : NSFont.SystemFontOfSize(NSFont.SystemFontSize);
			int maximum = 0;
			foreach (string text in pStrings)
			{
				int width = (int)Math.Ceiling((double)MeasureText(text, font).Width);
				maximum = Math.Max(maximum, width);
			}
			return maximum;
		}
	}
}
