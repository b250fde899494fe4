// Stand-in for the PDF engine: font items, a font known by family and style.
using System;
using System.Collections.Generic;

namespace Mirilix.PDF.Fonts.Cache.FontItem
{
	public abstract partial class AFontItem : Mirilix.Fonts.IFontItem
	{
		protected AFontItem (string pFamily, bool pBold = false, bool pItalic = false)
		{
			FamilyName = pFamily; Bold = pBold; Italic = pItalic;
		}

		public string FamilyName { get; }
		public string Name => FamilyName + (Bold ? " Bold" : string.Empty) + (Italic ? " Italic" : string.Empty);
		public bool Bold { get; }
		public bool Italic { get; }

		public override string ToString () => Name;
	}

	/// <summary>One of the 14 standard PDF fonts.</summary>
	public partial class StandardFontItem : AFontItem
	{
		public StandardFontItem (string pFamily, bool pBold = false, bool pItalic = false) : base (pFamily, pBold, pItalic) { }
	}

	/// <summary>A font installed on the system.</summary>
	public partial class SystemFontItem : AFontItem
	{
		public SystemFontItem (string pFamily, bool pBold = false, bool pItalic = false) : base (pFamily, pBold, pItalic) { }
	}

	/// <summary>The styles of one system font family; callers list it among the font items.</summary>
	public partial class SystemFontItemCollection : AFontItem
	{
		internal readonly List<SystemFontItem> m_vItems = new List<SystemFontItem> ();
		public SystemFontItemCollection (string pFamily) : base (pFamily) { }
	}
}
