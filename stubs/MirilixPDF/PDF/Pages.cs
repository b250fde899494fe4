// Stand-in for the PDF engine: the page list of a document, with its priority lock.
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.PDF
{
	public partial class Pages : IEnumerable<Page>
	{
		readonly List<Page> m_oPages = new List<Page> ();
		readonly object m_oLock = new object ();
		readonly Document m_oDocument;

		public Pages (Document pDocument) { m_oDocument = pDocument; }

		public int Count => m_oPages.Count;
		/// <summary>The page at the index; null outside the pages (the hyperlink dialog reports a bad page number so).</summary>
		public Page this [int i] => i >= 0 && i < m_oPages.Count ? m_oPages [i] : null;

		public void Add (Page pPage) { pPage.Document = m_oDocument; m_oPages.Add (pPage); }
		public void Insert (int pIndex, Page pPage) { pPage.Document = m_oDocument; m_oPages.Insert (pIndex, pPage); }
		public bool Delete (Page pPage) => m_oPages.Remove (pPage);
		/// <summary>The pages become the ones given, in their order (undo and redo put a kept state back).</summary>
		internal void Reset (IEnumerable<Page> pPages)
		{
			var pages = new List<Page> (pPages);
			m_oPages.Clear ();
			foreach (var p in pages)
				Add (p);
		}
		public void Delete (int pIndex) => m_oPages.RemoveAt (pIndex);
		public int IndexOf (Page pPage) => m_oPages.IndexOf (pPage);
		public int FindPageIndex (Page pPage) => m_oPages.IndexOf (pPage);

		/// <summary>The index of the page whose label is the text, else of the page whose number (from one) it is; -1 when none.</summary>
		public int FindPageIndex (string pLabel)
		{
			if (string.IsNullOrWhiteSpace (pLabel))
				return -1;
			var t = pLabel.Trim ();
			for (int i = 0; i < m_oPages.Count; i++)
				if (m_oPages [i].PageLabel (false) == t)
					return i;
			return int.TryParse (t, out var n) && n >= 1 && n <= m_oPages.Count ? n - 1 : -1;
		}
		public void Move (int pFrom, int pTo)
		{
			var p = m_oPages [pFrom];
			m_oPages.RemoveAt (pFrom);
			m_oPages.Insert (pTo, p);
		}

		/// <summary>Takes the page lock; the priority and page only matter to the real scheduler.</summary>
		public bool PriorityLockEnter (float pPriority, Page pPage, bool pAbortLower)
		{
			return Monitor.TryEnter (m_oLock, 5000);
		}

		public void PriorityLockExit (float pPriority)
		{
			if (Monitor.IsEntered (m_oLock))
				Monitor.Exit (m_oLock);
		}

		/// <summary>Takes the page lock for drawing the whole document.</summary>
		public bool PriorityLockEnter (float pPriority) => PriorityLockEnter (pPriority, (Page) null, false);

		/// <summary>Takes the page lock for drawing the whole document (the flag only matters to the real scheduler).</summary>
		public bool PriorityLockEnter (float pPriority, bool pAbortLower) => PriorityLockEnter (pPriority, (Page) null, pAbortLower);

		/// <summary>Takes the page lock for drawing the listed pages.</summary>
		public bool PriorityLockEnter (float pPriority, List<Page> pPages) => PriorityLockEnter (pPriority, (Page) null, false);

		public void PriorityLockAbort (float pPriority) { }
		public void PriorityLockAbort (float pPriority, bool pWait) { }

		public IEnumerator<Page> GetEnumerator () => m_oPages.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}
}
