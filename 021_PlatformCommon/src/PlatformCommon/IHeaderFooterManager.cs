/*
 * Header and footer manager combining the Bates, date and page-number settings. Items are handled
 * by name: SetItem picks one by index and name, SaveItem stores one and reports through its out
 * flag whether it was added, and RemoveItem drops one. Fonts, margins, page ranges and templates
 * each have their own update-from-XML method.
 */
using System.Collections.Generic;
using Mirilix.PDF.Fonts.Cache.FontItem;
using PlatformCommon.Support.HeaderFooter;

namespace PlatformCommon
{
	public interface IHeaderFooterManager : IBatesNumberProvider, IDateProvider, IPageNumberProvider
	{
		HeaderFooterItem CurrentItem { get; }
		List<string> HeaderFooterItemNames { get; }
		void SetItem(int pIndex, string pName);
		void UpdateFontFromXml (PageRangeDocItem pCurrentDocItem);
		void UpdateFontItem (string family, bool isBold, bool isItalic);
		AFontItem LookupFontItem (string family, bool isBold, bool isItalic);
		void UpdateMarginsFromXml ();
		void UpdatePageRangeFromXml (PageRangeDocItem pCurrentDocItem);
		void UpdateHeaderFooterTemplatesFromXml ();
		void SaveItem(string pName, out bool pAdded);
		void RemoveItem(string pName);
	}
}
