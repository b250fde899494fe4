// Stand-in for Apple's AppKit (Xamarin.Mac): NSFontManager.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Makes fonts of a family with given traits, and converts a font's traits.</summary>
	public class NSFontManager : NSObject
	{
		public NSFontManager () : base () { }
		protected NSFontManager (NSObjectFlag t) : base (t) { }
		protected internal NSFontManager (IntPtr handle) : base (handle) { }

		public static NSFontManager SharedFontManager { get; } = new NSFontManager ();

		static string Suffix (NSFontTraitMask traits)
		{
			bool bold = (traits & NSFontTraitMask.Bold) != 0, italic = (traits & NSFontTraitMask.Italic) != 0;
			return bold && italic ? "-BoldItalic" : bold ? "-Bold" : italic ? "-Italic" : string.Empty;
		}

		/// <summary>
		/// weight is ignored and the family is never checked, unlike AppKit, which returns null for
		/// an unknown family.
		/// </summary>
		public virtual NSFont FontWithFamily (string family, NSFontTraitMask traits, nint weight, nfloat size)
		{
			if (string.IsNullOrEmpty (family))
				return null;
			return new NSFont (family + Suffix (traits), family, size, traits & (NSFontTraitMask.Bold | NSFontTraitMask.Italic));
		}

		/// <summary>Adds Bold/Italic or, with Unbold/Unitalic, takes them away.</summary>
		public virtual NSFont ConvertFont (NSFont fontObj, NSFontTraitMask trait)
		{
			if (fontObj == null)
				return null;
			var t = fontObj.Traits;
			t |= trait & (NSFontTraitMask.Bold | NSFontTraitMask.Italic);
			if ((trait & NSFontTraitMask.Unbold) != 0)
				t &= ~NSFontTraitMask.Bold;
			if ((trait & NSFontTraitMask.Unitalic) != 0)
				t &= ~NSFontTraitMask.Italic;
			return FontWithFamily (fontObj.FamilyName, t, 5, fontObj.PointSize);
		}

	}
}
