/*
 * Caches the system font at the standard size and a bold system font one point larger, both
 * created once in the static constructor. With a standard size of 13, the bold font is 14.
 */
using AppKit;

namespace Mac.Common.Util
{
	public static class FontUtilities
	{
		private static NSFont s_oNormalFont;

		private static NSFont s_oNormalBoldFont;

		static FontUtilities()
		{
			s_oNormalFont = NSFont.SystemFontOfSize(NSFont.SystemFontSize);
			s_oNormalBoldFont = NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize + 1);
		}

		public static NSFont NormalFont
		{
			get
			{
				return s_oNormalFont;
			}
		}

		public static NSFont NormalBoldFont
		{
			get
			{
				return s_oNormalBoldFont;
			}
		}
	}
}
