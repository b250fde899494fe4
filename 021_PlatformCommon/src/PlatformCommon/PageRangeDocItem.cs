/*
 * Holds a PDF document with a page selection and derives from it the zero-based page indices to
 * act on. The result depends on the range type (all, selected or custom, current page or view), an
 * odd/even filter, an orientation filter and a reverse flag. The derived list is cached in
 * m_oPages and built lazily by LoadPages through Pages; each setter that changes an input clears
 * the cache so the next read rebuilds it. The current page index is clamped into the derived list,
 * and the range and filter setters try to keep the same page current. Items sort through CompareTo
 * by the static SortBy, with ties falling through to other keys and finally to a per-instance ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PDF;
using System.IO;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
	public class PageRangeDocItem : IComparable
	{
		/// <summary>
		/// Odd and Even refer to one-based page numbers: Odd keeps indices 0, 2, 4 and Even keeps
		/// 1, 3, 5.
		/// </summary>
		public enum PageRangeFilterEnum
		{
			All = 0,
			Odd = 1,
			Even = 2
		}

		/// <summary>
		/// Landscape means width greater than height; Portrait also takes square pages, where width
		/// equals height.
		/// </summary>
		public enum PageRangeFilterSizeEnum
		{
			Both = 0,
			Landscape = 1,
			Portrait = 2
		}

		public enum SortByEnum
		{
			Name,
			Path,
			Date,
			StartPage,
			EndPage
		}
		/// <summary>
		/// Static and shared by all instances, so changing it changes the order of every list
		/// sorted afterwards.
		/// </summary>
		internal static SortByEnum SortBy = SortByEnum.Name;


		/// <summary>
		/// The ID is taken from the static counter and then incremented, so items created later get
		/// higher IDs.
		/// </summary>
		public PageRangeDocItem(Document pDoc, List<int> pPages, int pActivePage)
		{
			m_bShowFolderPath = true;
			Reset(pDoc, pPages, pActivePage);
			m_iID = BASEID++;
			m_ePageRangeFilter = PageRangeFilterEnum.All;
			m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Both;
		}

		/// <summary>
		/// Same as the constructor above, but the caller chooses whether the folder path is shown.
		/// </summary>
		public PageRangeDocItem(Document pDoc, List<int> pPages, int pActivePage, bool pShowFolderPath)
		{
			m_bShowFolderPath = pShowFolderPath;
			Reset(pDoc, pPages, pActivePage);
			m_iID = BASEID++;
			m_ePageRangeFilter = PageRangeFilterEnum.All;
			m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Both;
		}
		
		/// <summary>
		/// Copies all state, the ID included, through Apply; the two items then refer to the same
		/// selected-pages list object.
		/// </summary>
		protected PageRangeDocItem(PageRangeDocItem pCopy)
		{
			Apply(pCopy);
		}

		/// <summary>
		/// With null pPages on a 10-page document and pActivePage 3, the range is AllPages, the
		/// start is 4, the end is 10 and the selection is [3]. A negative active page selects every
		/// page. With pPages [2,5] and active page 7, the start falls back to the first derived
		/// page plus one, which is 3, and the end is also 3.
		/// </summary>
		public virtual void Reset(Document pDoc, List<int> pPages, int pActivePage)
		{
			m_oDoc = pDoc;
			// The cache is cleared first, so the Pages reads below build the list from the new
			// selection and the current filters.
			m_oPages = null;
			m_bPagesReversed = false;

			m_oSelectedPages = pPages;
			if (m_oSelectedPages != null)
			{
				m_sSelectedPagesTextDefault = PDFUtil.ParsePageListToRanges(m_oSelectedPages);
			}
			else
			{
				m_sSelectedPagesTextDefault = string.Empty;
			}
			m_rWindowRect = Mirilix.Core.Graphics.BBRectangleF.Empty;

			m_iActivePage = pActivePage;
			m_iCurrentPageIndex = 0;

			if (m_oSelectedPages == null)
			{
				m_ePageRange = PageRangeEnum.AllPages;
				m_iStartPageRange = pActivePage + 1;
				m_iEndPageRange = m_oDoc.DocCatalog.Pages.Count;
				if (pActivePage >= 0 && pActivePage < m_iEndPageRange)
				{
					m_oSelectedPages = new List<int>();
					m_oSelectedPages.Add(pActivePage);
				}
				else if (pActivePage < 0)
				{
					// Add all pages
					m_oSelectedPages = new List<int>();
					for (int i = 0; i < m_iEndPageRange; i++)
					{
						m_oSelectedPages.Add(i);
					}
				}
			}
			else
			{
				m_ePageRange = PageRangeEnum.SelectedPages;
				if (Pages.Contains(pActivePage))
				{
					m_iStartPageRange = pActivePage + 1;
				}
				else
				{
					m_iStartPageRange = m_oPages.Count > 0 ? m_oPages[0] + 1 : pActivePage + 1;
				}
				m_iEndPageRange = m_iStartPageRange;
			}

			m_sSelectedPagesText = PDFUtil.ParsePageListToRanges(m_oSelectedPages);
			// The current index becomes the active page's position in the derived list, and stays
			// 0 when the page is not in it.
			if (Pages.Contains(pActivePage))
			{
				m_iCurrentPageIndex = Pages.IndexOf(pActivePage);
			}
			m_sSelectedPagesText = PDFUtil.ParsePageListToRanges(m_oSelectedPages);
		}

		public object Clone()
		{
			// Always returns a base PageRangeDocItem, even when called on a subclass instance.
			return new PageRangeDocItem(this);
		}

		public void Apply(PageRangeDocItem pCopy)
		{
			m_oDoc = pCopy.m_oDoc;
			m_iID = pCopy.m_iID;
			// The cached list is not copied and is rebuilt on the next read of Pages.
			m_oPages = null;
			m_bPagesReversed = pCopy.m_bPagesReversed;
			m_bShowFolderPath = pCopy.m_bShowFolderPath;

			m_oSelectedPages = pCopy.m_oSelectedPages;
			m_sSelectedPagesText = pCopy.SelectedPagesText;
			m_sSelectedPagesTextDefault = pCopy.SelectedPagesTextDefault;
			m_ePageRange = pCopy.m_ePageRange;
			m_iStartPageRange = pCopy.m_iStartPageRange;
			m_iEndPageRange = pCopy.m_iEndPageRange;

			m_iActivePage = pCopy.m_iActivePage;
			m_iCurrentPageIndex = pCopy.m_iCurrentPageIndex;
			m_ePageRangeFilter = pCopy.m_ePageRangeFilter;
			m_ePageRangeFilterSize = pCopy.m_ePageRangeFilterSize;

			m_rWindowRect = pCopy.m_rWindowRect;
		}

		public bool ReplaceDocument(Document pDoc, List<int> pPages, int pActivePage)
		{
			// A null document leaves the item unchanged and returns false; otherwise the whole
			// selection is reset.
			if (pDoc == null)
			{
				return false;
			}
			Reset(pDoc, pPages, pActivePage);
			return true;
		}

		public bool ReplaceDocument(Document pDoc)
		{
			if (pDoc == null)
			{
				return false;
			}
			// Only the document is swapped; the selection, start and end, and the cached list are
			// left as they were.
			m_oDoc = pDoc;
			return true;
		}

		/// <summary>
		/// Source of per-instance IDs, which act as the final tie-breaker in CompareTo.
		/// </summary>
		private static int BASEID = 0;
		protected Document m_oDoc;
		protected int m_iID;
		/// <summary>
		/// Cache of the derived page indices; null means Pages rebuilds it on the next read.
		/// </summary>
		protected List<int> m_oPages;
		/// <summary>
		/// Zero-based page indices used by the SelectedPages and Custom range types.
		/// </summary>
		protected List<int> m_oSelectedPages;
		protected string m_sSelectedPagesText;
		protected string m_sSelectedPagesTextDefault;
		protected bool m_bShowFolderPath;
		protected bool m_bPagesReversed;
		protected int m_iCurrentPageIndex;
		protected PageRangeEnum m_ePageRange;
		protected PageRangeFilterEnum m_ePageRangeFilter;
		protected PageRangeFilterSizeEnum m_ePageRangeFilterSize;
		/// <summary>
		/// Start and end are one-based page numbers, as set by Reset adding one to the active page.
		/// </summary>
		protected int m_iStartPageRange;
		protected int m_iEndPageRange;
		protected int m_iActivePage;
		protected Mirilix.Core.Graphics.BBRectangleF m_rWindowRect;

		public string FileName
		{
			get { return m_oDoc.LocalFileName; }
		}

		public Document Document
		{
			get { return m_oDoc; }
		}

		public List<int> Pages
		{
			get
			{
				if (m_oPages == null)
				{
					LoadPages();
				}
				return m_oPages;
			}
		}

		// Active Pages override that allows you to set custom pages.
		public List<int> SelectedPages
		{
			get
			{
				return m_oSelectedPages;
			}
			set
			{
				// Clears the cache; the selected-pages text is not updated to match.
				m_oSelectedPages = value;
				m_oPages = null;
			}
		}

		public string SelectedPagesText
		{
			get
			{
				return m_sSelectedPagesText;
			}
			set
			{
				// Identical text is ignored, so the selection is not parsed again.
				if (m_sSelectedPagesText != value)
				{
					m_sSelectedPagesText = value;
					m_oSelectedPages = PDFUtil.ParsePageRangesToList(m_oDoc, m_sSelectedPagesText);
					// If the text yields no pages, the current page index is added, so the
					// selection is not empty after this setter runs.
					if (m_oSelectedPages.Count == 0)
					{
						m_oSelectedPages.Add(m_iCurrentPageIndex);
					}
					m_oPages = null;
				}
			}
		}

		public string SelectedPagesTextDefault
		{
			get { return m_sSelectedPagesTextDefault; }
			internal set { m_sSelectedPagesTextDefault = value; }
		}


		public Mirilix.Core.Graphics.BBRectangleF WindowRect
		{
			get { return m_rWindowRect; }
			set { m_rWindowRect = value; }
		}

		public bool PageReverse
		{
			get { return m_bPagesReversed; }
			set
			{
				// Only a real change clears the cache; the reversal itself is applied in LoadPages
				// after filtering.
				if (m_bPagesReversed != value)
				{
					m_bPagesReversed = value;
					m_oPages = null;
				}
			}
		}

		private void LoadPages()
		{
			m_oPages = new List<int>();
			// With AllPages on a 5-page document, Odd gives [0,2,4] and Even gives [1,3]. With the
			// selection [0,1,4,5], Even gives [1,5]. The orientation filter then keeps only the
			// pages whose width and height match.
			switch (m_ePageRange)
			{
				case PageRangeEnum.AllPages:
					int iPageCount = m_oDoc.DocCatalog.Pages.Count;
					switch (m_ePageRangeFilter)
					{
						case PageRangeFilterEnum.All:
						default:
							switch (m_ePageRangeFilterSize)
							{
								case PageRangeFilterSizeEnum.Both:
								default:
									for (int i = 0; i < iPageCount; i++)
									{
										m_oPages.Add(i);
									}
									break;
								case PageRangeFilterSizeEnum.Landscape:
									Pages docPages = m_oDoc.DocCatalog.Pages;
									for (int i = 0; i < iPageCount; i++)
									{
										Page page = docPages[i];
										if (page.Width > page.Height)
										{
											m_oPages.Add(i);
										}
									}
									break;
								case PageRangeFilterSizeEnum.Portrait:
									docPages = m_oDoc.DocCatalog.Pages;
									for (int i = 0; i < iPageCount; i++)
									{
										Page page = docPages[i];
										if (page.Width <= page.Height)
										{
											m_oPages.Add(i);
										}
									}
									break;
							}
							break;
						case PageRangeFilterEnum.Even:
							switch (m_ePageRangeFilterSize)
							{
								case PageRangeFilterSizeEnum.Both:
								default:
									for (int i = 1; i < iPageCount; i += 2) // Add 1 because we are 0 relative.
									{
										m_oPages.Add(i);
									}
									break;
								case PageRangeFilterSizeEnum.Landscape:
									Pages docPages = m_oDoc.DocCatalog.Pages;
									for (int i = 1; i < iPageCount; i += 2) // Add 1 because we are 0 relative.
									{
										Page page = docPages[i];
										if (page.Width > page.Height)
										{
											m_oPages.Add(i);
										}
									}
									break;
								case PageRangeFilterSizeEnum.Portrait:
									docPages = m_oDoc.DocCatalog.Pages;
									for (int i = 1; i < iPageCount; i += 2) // Add 1 because we are 0 relative.
									{
										Page page = docPages[i];
										if (page.Width <= page.Height)
										{
											m_oPages.Add(i);
										}
									}
									break;
							}
							break;
						case PageRangeFilterEnum.Odd:
							switch (m_ePageRangeFilterSize)
							{
								case PageRangeFilterSizeEnum.Both:
								default:
									for (int i = 0; i < iPageCount; i += 2)
									{
										m_oPages.Add(i);
									}
									break;
								case PageRangeFilterSizeEnum.Landscape:
									Pages docPages = m_oDoc.DocCatalog.Pages;
									for (int i = 0; i < iPageCount; i += 2)
									{
										Page page = docPages[i];
										if (page.Width > page.Height)
										{
											m_oPages.Add(i);
										}
									}
									break;
								case PageRangeFilterSizeEnum.Portrait:
									docPages = m_oDoc.DocCatalog.Pages;
									for (int i = 0; i < iPageCount; i += 2)
									{
										Page page = docPages[i];
										if (page.Width <= page.Height)
										{
											m_oPages.Add(i);
										}
									}
									break;
							}
							break;
					}
					break;
				case PageRangeEnum.SelectedPages:
				case PageRangeEnum.Custom:
					// A null selection leaves an empty list, and the reversal step is skipped.
					if (m_oSelectedPages == null)
					{
						return;
					}
					switch (m_ePageRangeFilter)
					{
						case PageRangeFilterEnum.All:
						default:
							switch (m_ePageRangeFilterSize)
							{
								case PageRangeFilterSizeEnum.Both:
								default:
									foreach (int iPage in m_oSelectedPages)
									{
										m_oPages.Add(iPage);
									}
									break;
								case PageRangeFilterSizeEnum.Landscape:
									Pages docPages = m_oDoc.DocCatalog.Pages;
									foreach (int iPage in m_oSelectedPages)
									{
										Page page = docPages[iPage];
										if (page.Width > page.Height)
										{
											m_oPages.Add(iPage);
										}
									}
									break;
								case PageRangeFilterSizeEnum.Portrait:
									docPages = m_oDoc.DocCatalog.Pages;
									foreach (int iPage in m_oSelectedPages)
									{
										Page page = docPages[iPage];
										if (page.Width <= page.Height)
										{
											m_oPages.Add(iPage);
										}
									}
									break;
							}
							break;
						case PageRangeFilterEnum.Even:
							switch (m_ePageRangeFilterSize)
							{
								case PageRangeFilterSizeEnum.Both:
								default:
									foreach (int iPage in m_oSelectedPages)
									{
										// An odd zero-based index is an even page number; for
										// example, index 1 is page 2.
										if (iPage % 2 == 1)
										{
											m_oPages.Add(iPage);
										}
									}
									break;
								case PageRangeFilterSizeEnum.Landscape:
									Pages docPages = m_oDoc.DocCatalog.Pages;
									foreach (int iPage in m_oSelectedPages)
									{
										if (iPage % 2 == 1)
										{
											Page page = docPages[iPage];
											if (page.Width > page.Height)
											{
												m_oPages.Add(iPage);
											}
										}
									}
									break;
								case PageRangeFilterSizeEnum.Portrait:
									docPages = m_oDoc.DocCatalog.Pages;
									foreach (int iPage in m_oSelectedPages)
									{
										if (iPage % 2 == 1)
										{
											Page page = docPages[iPage];
											if (page.Width <= page.Height)
											{
												m_oPages.Add(iPage);
											}
										}
									}
									break;
							}
							break;
						case PageRangeFilterEnum.Odd:
							switch (m_ePageRangeFilterSize)
							{
								case PageRangeFilterSizeEnum.Both:
								default:
									foreach (int iPage in m_oSelectedPages)
									{
										if (iPage % 2 == 0)
										{
											m_oPages.Add(iPage);
										}
									}
									break;
								case PageRangeFilterSizeEnum.Landscape:
									Pages docPages = m_oDoc.DocCatalog.Pages;
									foreach (int iPage in m_oSelectedPages)
									{
										if (iPage % 2 == 0)
										{
											Page page = docPages[iPage];
											if (page.Width > page.Height)
											{
												m_oPages.Add(iPage);
											}
										}
									}
									break;
								case PageRangeFilterSizeEnum.Portrait:
									docPages = m_oDoc.DocCatalog.Pages;
									foreach (int iPage in m_oSelectedPages)
									{
										if (iPage % 2 == 0)
										{
											Page page = docPages[iPage];
											if (page.Width <= page.Height)
											{
												m_oPages.Add(iPage);
											}
										}
									}
									break;
							}
							break;
					}
					break;
				case PageRangeEnum.CurrentPage:
				case PageRangeEnum.CurrentView:
					// These range types reset both filters themselves, so a filter chosen earlier
					// is lost once the list is rebuilt in this mode.
					m_ePageRangeFilter = PageRangeFilterEnum.All;
					m_ePageRangeFilterSize = PageRangeFilterSizeEnum.Both;
					if (m_iActivePage == -1)
					{
						// An active page of -1 falls back to the first page.
						m_oPages.Add(0);
					}
					else
					{
						m_oPages.Add(m_iActivePage);
					}
					break;
			}

			if (m_bPagesReversed)
			{
				m_oPages.Reverse();
			}
		}

		public int CurrentPageIndex
		{
			get
			{
				// The getter writes the clamped value back; with 3 derived pages, a stored 7
				// becomes 2.
				if (m_iCurrentPageIndex >= Pages.Count)
				{
					m_iCurrentPageIndex = Pages.Count - 1;
				}
				else if (m_iCurrentPageIndex < 0)
				{
					m_iCurrentPageIndex = 0;
				}
				return m_iCurrentPageIndex;
			}
			set
			{
				// Values are clamped into the derived list; with 3 pages, -1 becomes 0 and 9
				// becomes 2.
				if (value >= Pages.Count)
				{
					m_iCurrentPageIndex = Pages.Count - 1;
				}
				else if (value < 0)
				{
					m_iCurrentPageIndex = 0;
				}
				else
				{
					m_iCurrentPageIndex = value;
				}
			}
		}

		public Page CurrentPage
		{
			get
			{
				List<int> oPages = Pages;
				int iCurrentPageIndex = CurrentPageIndex;
				if (oPages.Count > 0)
				{
					// The index is mapped through the derived list to a page object; the result is
					// null when the list is empty.
					return m_oDoc.DocCatalog.Pages[oPages[iCurrentPageIndex]];
				}
				return null;
			}
		}

		public PageRangeEnum PageRangeType
		{
			get { return m_ePageRange; }
			set
			{
				// The current page is read before m_oPages is cleared. The index is then
				// re-derived from that page in the rebuilt list. If that page is absent, IndexOf
				// returns -1 and the setter clamps it to 0.
				Page page = CurrentPage;
				m_ePageRange = value;
				m_oPages = null;
				if (page != null)
				{
					int iPageNumberIndex = page.Index;
					CurrentPageIndex = Pages.IndexOf(iPageNumberIndex);
				}
			}
		}

		public PageRangeFilterEnum PageRangeFilter
		{
			get { return m_ePageRangeFilter; }
			set
			{
				// With pages [0..4] and page 2 current, switching to Even rebuilds the list as
				// [1,3]. IndexOf then returns -1, the index is clamped to 0, and page 1 becomes
				// current.
				Page page = CurrentPage;
				m_ePageRangeFilter = value;
				m_oPages = null;
				if (page != null)
				{
					int iPageNumberIndex = page.Index;
					CurrentPageIndex = Pages.IndexOf(iPageNumberIndex);
				}
			}
		}

		public PageRangeFilterSizeEnum PageRangeFilterSize
		{
			get { return m_ePageRangeFilterSize; }
			set
			{
				// The current page is kept the same way when the orientation filter changes.
				Page page = CurrentPage;
				m_ePageRangeFilterSize = value;
				m_oPages = null;
				if (page != null)
				{
					int iPageNumberIndex = page.Index;
					CurrentPageIndex = Pages.IndexOf(iPageNumberIndex);
				}
			}
		}

		public int StartPage
		{
			get { return m_iStartPageRange; }
		}
		public void StartPageSet(int pStartPage, bool pUpdateEndPage)
		{
			m_iStartPageRange = pStartPage;
			// When asked, the end is raised to match, so start 8 with end 5 gives end 8.
			if (pUpdateEndPage && m_iEndPageRange < m_iStartPageRange)
			{
				m_iEndPageRange = m_iStartPageRange;
			}
			m_oPages = null;
		}

		public int EndPage
		{
			get { return m_iEndPageRange; }
		}
		public void EndPageSet(int pEndPage, bool pUpdateStartPage)
		{
			m_iEndPageRange = pEndPage;
			// When asked, the start is lowered to match, so end 2 with start 6 gives start 2.
			if (pUpdateStartPage && m_iEndPageRange < m_iStartPageRange)
			{
				m_iStartPageRange = m_iEndPageRange;
			}
			m_oPages = null;
		}

		#region IComparable implementation

		private int CompareToFileName(PageRangeDocItem pIfi)
		{
			// Only the file-name parts are compared, with string.CompareTo, which uses
			// culture-sensitive ordering.
			string sThisFile = Path.GetFileName(m_oDoc.FileName);
			string sThatFile = Path.GetFileName(pIfi.m_oDoc.FileName);
			return sThisFile.CompareTo(sThatFile);
		}

		private int CompareToPath(PageRangeDocItem pIfi)
		{
			string sThisFile = m_oDoc.FileName;
			string sThatFile = pIfi.m_oDoc.FileName;
			return sThisFile.CompareTo(sThatFile);
		}

		private int CompareToDate(PageRangeDocItem pIfi)
		{
			// The local files' last write times are read from disk at every comparison.
			FileInfo thisFileInfo = new FileInfo(m_oDoc.LocalFileName);
			FileInfo thatFileInfo = new FileInfo(pIfi.m_oDoc.LocalFileName);
			long lThisTicks = thisFileInfo.LastWriteTime.Ticks;
			long lThatTicks = thatFileInfo.LastWriteTime.Ticks;
			return lThisTicks.CompareTo(lThatTicks);
		}


		private int CompareToStartPage(PageRangeDocItem pIfi)
		{
			return m_iStartPageRange.CompareTo(pIfi.m_iStartPageRange);
		}

		private int CompareToEndPage(PageRangeDocItem pIfi)
		{
			return m_iEndPageRange.CompareTo(pIfi.m_iEndPageRange);
		}

		/// <summary>
		/// Compares to another PageRangeDocItem using the current sort order
		/// </summary>
		/// <param name="obj">The object this instance is being compared to</param>
		/// <returns>A value indicating the order of this instance relative to obj in a sorted list</returns>
		public int CompareTo(object obj)
		{
			// Anything other than a PageRangeDocItem, null included, throws ArgumentException.
			// Each sort key breaks ties with the others and finally with the ID. For example, two
			// items of the same file sorted by Name with starts 3 and 5 are ordered by start.
			if (obj is PageRangeDocItem)
			{
				PageRangeDocItem ifi = obj as PageRangeDocItem;
				int ret = 0;
				switch (SortBy)
				{
					case SortByEnum.Name:
						ret = CompareToFileName(ifi);
						if (ret == 0)
						{
							ret = CompareToStartPage(ifi);
							if (ret == 0)
							{
								ret = CompareToEndPage(ifi);
								if (ret == 0)
								{
									return m_iID.CompareTo(ifi.m_iID);
								}
							}
						}
						return ret;
					case SortByEnum.Path:
						ret = CompareToPath(ifi);
						if (ret == 0)
						{
							ret = CompareToStartPage(ifi);
							if (ret == 0)
							{
								ret = CompareToEndPage(ifi);
								if (ret == 0)
								{
									return m_iID.CompareTo(ifi.m_iID);
								}
							}
						}
						return ret;
					case SortByEnum.Date:
						ret = CompareToDate(ifi);
						if (ret == 0)
						{
							ret = CompareToPath(ifi);
							if (ret == 0)
							{
								ret = CompareToStartPage(ifi);
								if (ret == 0)
								{
									ret = CompareToEndPage(ifi);
									if (ret == 0)
									{
										return m_iID.CompareTo(ifi.m_iID);
									}
								}
							}
						}
						return ret;
					case SortByEnum.StartPage:
						ret = CompareToStartPage(ifi);
						if (ret == 0)
						{
							ret = CompareToEndPage(ifi);
							if (ret == 0)
							{
								ret = CompareToFileName(ifi);
								if (ret == 0)
								{
									return m_iID.CompareTo(ifi.m_iID);
								}
							}
						}
						return ret;
					case SortByEnum.EndPage:
						ret = CompareToEndPage(ifi);
						if (ret == 0)
						{
							ret = CompareToStartPage(ifi);
							if (ret == 0)
							{
								ret = CompareToFileName(ifi);
								if (ret == 0)
								{
									return m_iID.CompareTo(ifi.m_iID);
								}
							}
						}
						return ret;
				}
				return 0;
			}
			throw new ArgumentException();
		}
		#endregion

		/// <summary>
		/// Lists every zero-based index of the document, independent of any instance state.
		/// </summary>
		public static List<int> BuildAllPagesList(Document pDoc)
		{
			List<int> oPages = new List<int>();
			int iPageCount = pDoc.DocCatalog.Pages.Count;
			for (int i = 0; i < iPageCount; i++)
			{
				oPages.Add(i);
			}
			return oPages;
		}

		public void AllPagesSelected()
		{
			if (m_oDoc != null)
			{
				// Goes through the SelectedPagesText setter, so the one-based text "1-N" is parsed
				// again and the cache is cleared unless the text is unchanged.
				SelectedPagesText = "1-" + m_oDoc.DocCatalog.Pages.Count.ToString();
			}
		}

		public Mirilix.PDF.HeaderFooter.PageRangeData GetPageRangeData()
		{
			// The odd/even filter is exported as three flags, the orientation filter and range
			// type as their numeric enum values, and the selection as text.
			return new Mirilix.PDF.HeaderFooter.PageRangeData
			{
				PageRangeFilterAll = m_ePageRangeFilter == PageRangeFilterEnum.All,
				PageRangeFilterOdd = m_ePageRangeFilter == PageRangeFilterEnum.Odd,
				PageRangeFilterEven = m_ePageRangeFilter == PageRangeFilterEnum.Even,
				PageRangeFilterSize = (int)m_ePageRangeFilterSize,
				AllPagesSelected = m_ePageRange == PageRangeEnum.AllPages,
				PageRangeType = (byte)m_ePageRange,
				SelectedPages = SelectedPagesText
			};

		}
	}
}
