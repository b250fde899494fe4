// Stand-in for Apple's AppKit (Xamarin.Mac): NSFont.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A font keeps its name, family, size and traits; no glyphs are had here, their widths are estimated.</summary>
	public class NSFont : NSObject
	{
		const string SystemName = ".SystemFont";

		public NSFont () : base () { }
		protected NSFont (NSObjectFlag t) : base (t) { }
		protected internal NSFont (IntPtr handle) : base (handle) { }

		internal NSFont (string name, string family, nfloat size, NSFontTraitMask traits) : base ()
		{
			FontName = name; FamilyName = family; PointSize = size; Traits = traits;
		}

		public virtual string FontName { get; private set; }
		public virtual string FamilyName { get; private set; }
		public virtual string DisplayName => FontName;
		public virtual nfloat PointSize { get; private set; }
		internal NSFontTraitMask Traits { get; private set; }

		/// <summary>The width of the text in the font, estimated from the widths a sans-serif face gives its narrow, wide,
		/// capital and other glyphs (a bold face's a tenth wider).</summary>
		internal nfloat WidthOf (string text)
		{
			double em = 0;
			foreach (char c in text ?? string.Empty)
				em += "iljI.,:;'!| ".IndexOf (c) >= 0 ? 0.28 : "ftrJ()[]-/".IndexOf (c) >= 0 ? 0.34 : "mwMW@%".IndexOf (c) >= 0 ? 0.85
					: char.IsUpper (c) ? 0.68 : 0.55;
			return (nfloat)Math.Ceiling (em * PointSize * ((Traits & NSFontTraitMask.Bold) != 0 ? 1.1 : 1));
		}

		/// <summary>The height of a line of text in the font.</summary>
		internal nfloat LineHeight => (nfloat)Math.Ceiling ((double)PointSize * 1.2);

		public static nfloat SystemFontSize => 13;
		public static nfloat SmallSystemFontSize => 11;

		public static NSFont SystemFontOfSize (nfloat fontSize) => new NSFont (SystemName, SystemName, fontSize, 0);
		public static NSFont BoldSystemFontOfSize (nfloat fontSize) => new NSFont (SystemName + "-Bold", SystemName, fontSize, NSFontTraitMask.Bold);
		public static NSFont LabelFontOfSize (nfloat fontSize) => SystemFontOfSize (fontSize);
		public static NSFont MessageFontOfSize (nfloat fontSize) => SystemFontOfSize (fontSize);

		/// <summary>The font of that name and size; the family is the name up to its style suffix.</summary>
		public static NSFont FromFontName (string fontName, nfloat fontSize)
		{
			if (string.IsNullOrEmpty (fontName))
				return null;
			int dash = fontName.IndexOf ('-');
			var traits = (NSFontTraitMask)0;
			string style = dash > 0 ? fontName.Substring (dash + 1) : string.Empty;
			if (style.Contains ("Bold"))
				traits |= NSFontTraitMask.Bold;
			if (style.Contains ("Italic") || style.Contains ("Oblique"))
				traits |= NSFontTraitMask.Italic;
			return new NSFont (fontName, dash > 0 ? fontName.Substring (0, dash) : fontName, fontSize, traits);
		}

		protected override bool IsEqualTo (NSObject obj)
		{
			return obj is NSFont f && f.FontName == FontName && f.PointSize == PointSize;
		}

		public override int GetHashCode () => (FontName, (double)PointSize).GetHashCode ();
	}
}
