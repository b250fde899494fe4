// Stand-in for Apple's CoreText (Xamarin.Mac): CTFontManager.
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace CoreText
{
	/// <summary>Keeps the fonts registered for the process.</summary>
	public static class CTFontManager
	{
		static readonly List<CGFont> s_registered = new List<CGFont>();

		public static bool RegisterGraphicsFont(CGFont font, out NSError error)
		{
			error = null;
			if (font == null)
			{
				error = new NSError(new NSString("com.apple.CoreText.CTFontManagerErrorDomain"), 104, null);
				return false;
			}
			lock (s_registered)
			{
				if (s_registered.Contains(font))
				{
					error = new NSError(new NSString("com.apple.CoreText.CTFontManagerErrorDomain"), 105, null);
					return false;
				}
				s_registered.Add(font);
			}
			return true;
		}

		public static bool UnregisterGraphicsFont(CGFont font, out NSError error)
		{
			error = null;
			// An unregistered font returns false with no error here. Core Text reports an error.
			lock (s_registered)
				return s_registered.Remove(font);
		}
	}
}
