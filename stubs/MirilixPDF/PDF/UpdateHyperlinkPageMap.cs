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
		public bool Insert (int pIndex, Document pSource, List<int> pPages, bool pIncludeBookmarks, bool pIncludeFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pUseFileNameAsPageLabel, int pProgressID, ref UpdateHyperlinkPageMap pMap, bool pFlag6)
		{
			bool inserted = Insert (pIndex, pSource, pPages, pIncludeBookmarks, pIncludeFileAttach, pMergeDocProp, pMergeLayers, pUseFileNameAsPageLabel, pProgressID, pFlag6);
			pMap = new UpdateHyperlinkPageMap ();
			if (inserted)
				for (int i = 0; i < pPages.Count; i++)
					pMap.AddPageMapEntry (pSource.Pages [pPages [i]], this [pIndex + i]);
			return inserted;
		}
	}
}
