using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common
{
	/// <summary>
	/// Text measuring for views that size themselves to their titles.
	/// </summary>
	public static class DrawingUtil
	{
		/// <summary>
		/// The size the text takes on one line in the given font; a null text measures as empty.
		/// </summary>
		public static CGSize StringSize(string pText, NSFont pFont)
		{
			return new NSString(pText ?? string.Empty).StringSize(new NSStringAttributes { Font = pFont });
		}
	}
}
