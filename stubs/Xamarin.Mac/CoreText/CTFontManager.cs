// Stand-in for Apple's CoreText (Xamarin.Mac): CTFontManager.
using System;
using CoreGraphics;
using Foundation;

namespace CoreText
{
	public static class CTFontManager
	{
		/// <summary>Nothing renders text here, so a font is only accepted: true when one is given.</summary>
		public static bool RegisterGraphicsFont (CGFont font, out NSError error)
		{
			error = null;
			return font != null;
		}
	}
}
