// Stand-in for the PDF engine: the map from source pages to the pages inserted from them, that links are updated through.
using System.Collections.Generic;

namespace Mirilix.PDF
{
	public partial class UpdateHyperlinkPageMap
	{
		readonly Dictionary<Page, Page> m_oMap = new Dictionary<Page, Page> ();

		/// <summary>The page pSource became (or is kept as).</summary>
		public void AddPageMapEntry (Page pSource, Page pTarget) => m_oMap [pSource] = pTarget;

		/// <summary>Takes over every entry of pOther (none when it is null).</summary>
		public void AddPageMapEntryRange (UpdateHyperlinkPageMap pOther)
		{
			if (pOther == null)
				return;
			foreach (var entry in pOther.m_oMap)
				m_oMap [entry.Key] = entry.Value;
		}

		public Page GetTargetPage (Page pSource) => m_oMap.TryGetValue (pSource, out var page) ? page : null;
	}

	public partial class Pages
	{
		/// <summary>Inserts the pages, then maps each source page to the page inserted from it.</summary>
		public bool Insert (int pIndex, Document pSource, List<int> pPages, bool pFlag1, bool pFlag2, bool pFlag3, bool pFlag4, bool pFlag5, int pID, ref UpdateHyperlinkPageMap pMap, bool pFlag6)
		{
			bool inserted = Insert (pIndex, pSource, pPages, pFlag1, pFlag2, pFlag3, pFlag4, pFlag5, pID, pFlag6);
			pMap = new UpdateHyperlinkPageMap ();
			if (inserted)
				for (int i = 0; i < pPages.Count; i++)
					pMap.AddPageMapEntry (pSource.Pages [pPages [i]], this [pIndex + i]);
			return inserted;
		}
	}
}
