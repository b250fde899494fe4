// Stand-in for the PDF engine: Standard14, the 14 standard Type 1 fonts by family and style.
using System;

namespace Mirilix.PDF.Fonts.Type1.Standard14
{
	public static partial class Standard14
	{
		[Flags]
		public enum FontStyleEnu { None = 0, Regular = 0, Bold = 1, Italic = 2 }

		/// <summary>The standard font's PDF name for the family and style, e.g. Helvetica with Bold gives "Helvetica-Bold".</summary>
		public static string FontName (string pFamily, FontStyleEnu pStyle)
		{
			bool bold = (pStyle & FontStyleEnu.Bold) == FontStyleEnu.Bold, italic = (pStyle & FontStyleEnu.Italic) == FontStyleEnu.Italic;
			switch (pFamily) {
			case "Times":
			case "Times-Roman":
				return bold && italic ? "Times-BoldItalic" : bold ? "Times-Bold" : italic ? "Times-Italic" : "Times-Roman";
			case "Courier":
			case "Helvetica":
				return pFamily + (bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : string.Empty);
			default:
				return pFamily;
			}
		}
	}
}
