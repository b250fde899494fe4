/*
 * Keeps header/footer user settings (date format, page numbering, Bates numbering, fit-in-margins
 * flag) and a dictionary of named HeaderFooterItem objects, and writes them to and reads them from
 * XML under a preference registered when the framework raises OnRegisterPreferences. The unsaved
 * working item sits under the empty-string key. The manager can fill the current item from
 * header/footer XML found on a document's pages. UpdateFontFromXml loads that XML, so it must run
 * before the margin, page-range and template updates that read it. HeaderFooterSupport applies or
 * removes header/footers across a list of documents, each inside its own document transaction that
 * is ended on success or cancelled and rebuilt otherwise.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.HeaderFooter;
using Mirilix.PDF.Util;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace PlatformCommon.Support.HeaderFooter
{
	#region HeaderFooterManager
	////////////////////////////////////////////////////////
	// HeaderFooterManager
	////////////////////////////////////////////////////////

	public class HeaderFooterManager : IUserSettings, IHeaderFooterManager, IBatesNumberProvider, IDateProvider, IPageNumberProvider
	{
		/// <summary>
		/// Element names read by LoadUserSettings and written by SaveUserSettings;
		/// KEY_HEADER_FOOTER is the name this object is registered under with the preference
		/// manager.
		/// </summary>
		private const string KEY_HEADER_FOOTER = "HeaderFooter";
		private const string KEY_DATE_FORMAT = "DateFormat";
		private const string KEY_PAGE_NUMBER_FORMAT = "PageNumberFormat";
		private const string KEY_PAGE_NUMBER_START = "PageNumberStart";
		private const string KEY_BATES_DIGITS = "BatesDigits";
		private const string KEY_BATES_START = "BatesStart";
		private const string KEY_BATES_PREFIX = "BatesPrefix";
		private const string KEY_BATES_SUFFIX = "BatesSuffix";
		private const string KEY_FIT_CONTENTS_IN_MARGINS = "FitContentsInMargins";
		private const string KEY_SAVED_SETTINGS = "SavedSettings";
		private const string KEY_HEADER_FOOTER_ITEM = "HeaderFooterItem";
		
		private const string DEFAULT_DEFAULT_DATE_FORMAT = "MM/dd/yy";
		/// <summary>
		/// Despite the DEFAULT_ prefix these fields hold the live settings: the properties and
		/// LoadUserSettings overwrite them, and the initial values only serve as fallbacks when an
		/// element is absent.
		/// </summary>
		private string DEFAULT_DATE_FORMAT = DEFAULT_DEFAULT_DATE_FORMAT;
		private string DEFAULT_PAGE_NUM_FORMAT = "Page 1 of n";
		private int DEFAULT_START_PAGE_NUMBER = 1;
		private bool DEFAULT_FIT_CONTENTS_IN_MARGINS = false;

		private int DEFAULT_BATES_DIGITS = 6;
		private int DEFAULT_BATES_START = 1;
		private string DEFAULT_BATES_PREFIX = string.Empty;
		private string DEFAULT_BATES_SUFFIX = string.Empty;

		/// <summary>
		/// Items keyed by name; the empty-string key holds the unsaved working item, which
		/// SaveUserSettings skips.
		/// </summary>
		private Dictionary<string, HeaderFooterItem> m_oSavedItemsDict = null;
		/// <summary>
		/// Either the empty-key working item, a clone made by SetItem, or the object last stored by
		/// SaveItem.
		/// </summary>
		private HeaderFooterItem m_oCurrentItem= null;
		/// <summary>
		/// Parsed page XML; null until InitHeaderFooterXML finds XML, and it keeps its previous
		/// value when a later lookup finds none.
		/// </summary>
		private HeaderFooterXml m_oHeaderFooterXml = null;

		public HeaderFooterManager()
		{
			m_oSavedItemsDict = new Dictionary<string, HeaderFooterItem>();
			m_oCurrentItem = null;
			m_oHeaderFooterXml = null;
            
			m_oCurrentItem = new HeaderFooterItem();
			// Registering the working item under the empty key lets SetItem(0, ...) and the saved
			// names share one dictionary.
			m_oSavedItemsDict[String.Empty] = m_oCurrentItem;

            // Preferences are registered only when the framework raises this event, not during
            // construction.
            Mirilix.Framework.Redline.OnRegisterPreferences += RedlineCore_OnRegisterPreferences;
		}


        #region IBatesNumberProvider Members

        /// <summary>
        /// The Bates, date and page-number properties read and write the same fields
        /// SaveUserSettings persists, so any value set here is written on the next save.
        /// </summary>
        public int BatesDigits
        {
            get { return DEFAULT_BATES_DIGITS; }
            set { DEFAULT_BATES_DIGITS = value; }
        }

        public int BatesStart
        {
            get { return DEFAULT_BATES_START; }
            set { DEFAULT_BATES_START = value; }
        }

        public string BatesPrefix
        {
            get { return DEFAULT_BATES_PREFIX; }
            set { DEFAULT_BATES_PREFIX = value; }
        }

        public string BatesSuffix
        {
            get { return DEFAULT_BATES_SUFFIX; }
            set { DEFAULT_BATES_SUFFIX = value; }
        }
        #endregion

        #region IDateProvider Members

        public string DateFormat
        {
            get { return DEFAULT_DATE_FORMAT; }
            set { DEFAULT_DATE_FORMAT = value; }
        }

        #endregion

        #region IPageNumberProvider Members

        public string PageNumFormat
        {
            get { return DEFAULT_PAGE_NUM_FORMAT; }
            set { DEFAULT_PAGE_NUM_FORMAT = value; }
        }

        public int StartPageNumber
        {
            get { return DEFAULT_START_PAGE_NUMBER; }
            set { DEFAULT_START_PAGE_NUMBER = value; }
        }

        #endregion

        private void RedlineCore_OnRegisterPreferences()
        {
            Mirilix.Framework.Redline.Core.PreferenceManager.Register(KEY_HEADER_FOOTER, this, false);
        }


		#region IUserSettings Members

		/// <summary>
		/// Each missing element keeps the current value. int.Parse and bool.Parse throw
		/// FormatException on malformed text, which stops the method before the settings after it
		/// are read.
		/// </summary>
		public void LoadUserSettings(XElement pXmlNode)
		{
            XElement xElement = null;

            xElement = pXmlNode.Element(KEY_DATE_FORMAT);
            DEFAULT_DATE_FORMAT = xElement != null ? xElement.Value : DEFAULT_DATE_FORMAT;
			// In .NET format strings "mm" means minutes, so this stored value is replaced by the
			// month-based default MM/dd/yy.
			if (DEFAULT_DATE_FORMAT == "mm/dd/yy")
			{
				DEFAULT_DATE_FORMAT = DEFAULT_DEFAULT_DATE_FORMAT;
			}

            xElement = pXmlNode.Element(KEY_PAGE_NUMBER_FORMAT);
            DEFAULT_PAGE_NUM_FORMAT = xElement != null ? xElement.Value : DEFAULT_PAGE_NUM_FORMAT;
            
            xElement = pXmlNode.Element(KEY_PAGE_NUMBER_START);
            DEFAULT_START_PAGE_NUMBER = xElement != null ? int.Parse(xElement.Value) : DEFAULT_START_PAGE_NUMBER;

            xElement = pXmlNode.Element(KEY_BATES_DIGITS);
            DEFAULT_BATES_DIGITS = xElement != null ? int.Parse(xElement.Value) : DEFAULT_BATES_DIGITS;

            xElement = pXmlNode.Element(KEY_BATES_START);
            DEFAULT_BATES_START = xElement != null ? int.Parse(xElement.Value) : DEFAULT_BATES_START;

            xElement = pXmlNode.Element(KEY_BATES_PREFIX);
            DEFAULT_BATES_PREFIX = xElement != null ? xElement.Value : DEFAULT_BATES_PREFIX;

            xElement = pXmlNode.Element(KEY_BATES_SUFFIX);
            DEFAULT_BATES_SUFFIX = xElement != null ? xElement.Value : DEFAULT_BATES_SUFFIX;

            xElement = pXmlNode.Element(KEY_FIT_CONTENTS_IN_MARGINS);
            DEFAULT_FIT_CONTENTS_IN_MARGINS = xElement != null ? bool.Parse(xElement.Value) : DEFAULT_FIT_CONTENTS_IN_MARGINS;

            // Items are merged into the dictionary rather than replacing it; a repeated name keeps
            // the last element read, and elements FromXML turns into null are skipped.
            IEnumerable<XElement> oHeaderFooterItems = pXmlNode.Elements(KEY_HEADER_FOOTER_ITEM);
            if (oHeaderFooterItems != null)
            {
                foreach (XElement xHeaderFooterItem in oHeaderFooterItems)
                {
                    HeaderFooterItem item = HeaderFooterItem.FromXML(xHeaderFooterItem);
                    if (item != null)
                    {
                        m_oSavedItemsDict[item.Name] = item;
                    }
                }
            }
		}

		/// <summary>
		/// Prefix and suffix are written only when non-empty, so on load an absent element leaves
		/// the current value in place.
		/// </summary>
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteElementString(KEY_DATE_FORMAT, DEFAULT_DATE_FORMAT);
			pXmlTextWriter.WriteElementString(KEY_PAGE_NUMBER_FORMAT, DEFAULT_PAGE_NUM_FORMAT);
			pXmlTextWriter.WriteElementString(KEY_PAGE_NUMBER_START, DEFAULT_START_PAGE_NUMBER.ToString());
			pXmlTextWriter.WriteElementString(KEY_BATES_DIGITS, DEFAULT_BATES_DIGITS.ToString());
			pXmlTextWriter.WriteElementString(KEY_BATES_START, DEFAULT_BATES_START.ToString());
			if (!string.IsNullOrEmpty(DEFAULT_BATES_PREFIX))
			{
				pXmlTextWriter.WriteElementString(KEY_BATES_PREFIX, DEFAULT_BATES_PREFIX.ToString());
			}
			if (!string.IsNullOrEmpty(DEFAULT_BATES_SUFFIX))
			{
				pXmlTextWriter.WriteElementString(KEY_BATES_SUFFIX, DEFAULT_BATES_SUFFIX.ToString());
			}
			pXmlTextWriter.WriteElementString(KEY_FIT_CONTENTS_IN_MARGINS, DEFAULT_FIT_CONTENTS_IN_MARGINS.ToString());

			// The empty-key working item is skipped, so only named items are saved.
			foreach (string oName in m_oSavedItemsDict.Keys)
			{
				if (oName != string.Empty)
				{
					HeaderFooterItem oHeaderFooterItem = m_oSavedItemsDict[oName];
					if (oHeaderFooterItem != null)
					{
						pXmlTextWriter.WriteStartElement(KEY_HEADER_FOOTER_ITEM);
						oHeaderFooterItem.SaveUserSettings(pXmlTextWriter);
						pXmlTextWriter.WriteEndElement();
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Returns a new list of all keys, including the empty one, so callers can change it
		/// without touching the dictionary.
		/// </summary>
		public List<string> HeaderFooterItemNames
		{
			get
			{
				List<string> oNames = new List<string>();
				oNames.AddRange(m_oSavedItemsDict.Keys);
				return oNames;
			}
		}

		public HeaderFooterItem CurrentItem
		{
			get
			{
				return m_oCurrentItem;
			}
		}

		/// <summary>
		/// Only whether pIndex is 0 matters: 0 starts a fresh working item and replaces the
		/// empty-key entry. Any other index clones the item saved under pName, so edits stay off
		/// the saved entry until SaveItem. A name not in the dictionary throws
		/// KeyNotFoundException.
		/// </summary>
		public void SetItem(int pIndex, string pName)
		{
			if (0 == pIndex)
			{
				m_oCurrentItem = new HeaderFooterItem();
				m_oSavedItemsDict[string.Empty] = m_oCurrentItem;
			}
			else
			{
				m_oCurrentItem = m_oSavedItemsDict[pName].Clone();
			}
		}

		/// <summary>
		/// Returns the XML from pPage if it has any. Otherwise it scans every page of the document
		/// and, on the first hit, moves CurrentPageIndex to that page's position in the item's page
		/// list when the page is in it. If no page has
		/// header/footer data, the empty result is returned and the index is left unchanged.
		/// </summary>
		private string GetHeaderFooterXML(Page pPage, PageRangeDocItem pCurrentDocItem)
		{
			string oHeaderFooterXML = PageHeaderFooter.GetHeaderFooterXML(pPage, pCurrentDocItem.Document);
			if (!string.IsNullOrEmpty(oHeaderFooterXML))
			{
				return oHeaderFooterXML;
			}

			for (int i = 0; i < pCurrentDocItem.Document.DocCatalog.Pages.Count; ++i)
			{
				Page oPage = pCurrentDocItem.Document.DocCatalog.Pages[i];

				oHeaderFooterXML = PageHeaderFooter.GetHeaderFooterXML(oPage, pCurrentDocItem.Document);
				if (!string.IsNullOrEmpty(oHeaderFooterXML))
				{
					// i is a document page index, so its position in Pages is stored as
					// CurrentPageIndex when the page is in the range.
					int pos = pCurrentDocItem.Pages.IndexOf(i);
					if (pos >= 0)
					{
						pCurrentDocItem.CurrentPageIndex = pos;
					}
					break;
				}
			}

			return oHeaderFooterXML;
		}

		private void InitHeaderFooterXML(PageRangeDocItem pCurrentDocItem)
		{
			int idx = pCurrentDocItem.CurrentPageIndex;
			List<int> oPageList = pCurrentDocItem.Pages;
			// Pages holds document page indices and CurrentPageIndex is a position in it; for
			// example Pages {4, 7, 9} with CurrentPageIndex 1 selects document page 7.
			Page oPage = pCurrentDocItem.Document.DocCatalog.Pages[oPageList[idx]];

			string oHeaderFooterXML = GetHeaderFooterXML(oPage, pCurrentDocItem);
			if (!string.IsNullOrEmpty(oHeaderFooterXML))
			{
				// When no XML is found, the field is left as it was, which is null on the first
				// call.
				m_oHeaderFooterXml = new HeaderFooterXml(oHeaderFooterXML);
			}
		}

		/// <summary>
		/// Splits camel-case names into words when there is no space yet, for example
		/// "TimesNewRoman" becomes "Times New Roman". The regex only looks behind at the preceding
		/// character, so the space goes right before the capital. A capital that follows '-'
		/// gets no space.
		/// </summary>
		private void UpdateFontName(ref string pFontName) 
		{
			// If there is more than one uppercase character
			var upperCount = pFontName.ToCharArray().Where(Char.IsUpper).Count();
			if (upperCount > 1 && !pFontName.Contains(' '))
			{
				pFontName = System.Text.RegularExpressions.Regex.Replace(pFontName, "(?<=[^-])[A-Z]", (" $0"));
				pFontName = pFontName.Trim();
			}
		}

		/// <summary>
		/// Fills the current item's font, size, colour and underline from the page XML; calling
		/// InitHeaderFooterXML first is what makes m_oHeaderFooterXml available to this and the
		/// other Update...FromXml methods.
		/// </summary>
		public void UpdateFontFromXml(PageRangeDocItem pCurrentDocItem)
		{
			String fontString = String.Empty;
			String fontFamily = String.Empty;
			float fontSize = 0;
			bool underline = false;

			InitHeaderFooterXML(pCurrentDocItem);
			m_oHeaderFooterXml.GetFontInfo(ref fontString, ref fontSize, ref underline);

			fontFamily = fontString;
			// Only text before the first comma is the family. For "TimesNewRoman,BoldItalic" the
			// comma is at 13, the family becomes "TimesNewRoman" and then "Times New Roman". A
			// comma at position 0 keeps the whole string.
			int idx = fontString.IndexOf(',');
			if (idx > 0)
			{
				fontFamily = fontString.Substring(0, idx);
			}

			UpdateFontName(ref fontFamily);

			// Style is detected by substring anywhere in the full font string, so "BoldItalic"
			// sets both flags.
			bool isBold = fontString.Contains("Bold");
			bool isItalic = fontString.Contains("Italic");
			
			CurrentItem.FontItem = LookupFontItem(fontFamily, isBold, isItalic);

			m_oCurrentItem.FontSize = fontSize;
			m_oCurrentItem.FontColor = m_oHeaderFooterXml.GetFontColor();
			m_oCurrentItem.FontUnderline = underline;
		}


		public void UpdateFontItem(string family, bool isBold, bool isItalic)
		{
			CurrentItem.FontItem = LookupFontItem(family, isBold, isItalic);
		}

		/// <summary>
		/// Matching is done by the font cache obtained from PDFFactory.Worker; the returned item
		/// comes from that cache.
		/// </summary>
		public AFontItem LookupFontItem(string family, bool isBold, bool isItalic)
		{
			IFontCache oFontCache = PDFFactory.Worker.GetFontCache();
			return oFontCache.MatchFont(isBold, isItalic, family);
		}

		/// <summary>
		/// Reads m_oHeaderFooterXml, so UpdateFontFromXml must have loaded it; the double margins
		/// are narrowed to float.
		/// </summary>
		public void UpdateMarginsFromXml()
		{
			double left, top, right, bottom;
			m_oHeaderFooterXml.GetMargins(out left, out top, out right, out bottom);

			CurrentItem.SetMarginsLeft((float)left, true);
			CurrentItem.SetMarginsTop((float)top, true);
			CurrentItem.SetMarginsRight((float)right, true);
			CurrentItem.SetMarginsBottom((float)bottom, true);
		}

		public void UpdatePageRangeFromXml(PageRangeDocItem pCurrentDocItem)
		{
			bool evenEnabled, oddEnabled;
			int filterSize, filterType;
			string selectedPagesText;

			// Page range from xml
			m_oHeaderFooterXml.GetPageRangeInfo(out evenEnabled, out oddEnabled, out filterSize, out filterType, out selectedPagesText);

			// Exactly one of even/odd enabled selects that filter; both enabled or both disabled
			// give All.
			if (evenEnabled && !oddEnabled)
			{
				pCurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.Even;
			}
			else if (!evenEnabled && oddEnabled)
			{
				pCurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.Odd;
			}
			else
			{
				pCurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.All;
			}

			// The integers are cast straight to the enums without a range check, so a value
			// outside their members is stored as is.
			pCurrentDocItem.PageRangeFilterSize = (PageRangeDocItem.PageRangeFilterSizeEnum)filterSize;
			pCurrentDocItem.SelectedPagesText = selectedPagesText;

			// The document page index of the current page is captured first so its position can be
			// found again in the page list after the range type is applied.
			int curPageIndex = pCurrentDocItem.CurrentPage.Index;
			pCurrentDocItem.PageRangeType = (PageRangeEnum)(byte)filterType;
			// <-- Important: PageRange change must before CurrentPage change

			int idx = pCurrentDocItem.Pages.IndexOf(curPageIndex);
			// If the current page is no longer in the range, IndexOf gives -1 and that value is
			// stored.
			pCurrentDocItem.CurrentPageIndex = idx;
		}

		public void UpdateHeaderFooterTemplatesFromXml()
		{
			// Template positions 0-2 fill header slots and positions from 3 on fill footer slots
			// at i - 3; for example position 4 sets footer slot 1. Empty entries leave the
			// existing template in that slot unchanged.
			List<string> oTemplates = m_oHeaderFooterXml.GetHeaderFooterTemplates();

			for (int i = 0; i < oTemplates.Count; ++i)
			{
				if (!string.IsNullOrEmpty(oTemplates[i]))
				{
					if (i < 3)
					{
						CurrentItem.SetPageHeaderTemplate(i, oTemplates[i]);
					}
					else
					{
						CurrentItem.SetPageFooterTemplate(i - 3, oTemplates[i]);
					}
				}
			}
		}

		/// <summary>
		/// pAdded is true only for a new name; an existing name is overwritten. The current item
		/// object itself is stored, so later edits to CurrentItem also change this saved entry
		/// until SetItem replaces it.
		/// </summary>
		public void SaveItem(string pName, out bool pAdded)
		{
			pAdded = false;
			pAdded = !m_oSavedItemsDict.ContainsKey(pName);

			m_oCurrentItem.Save(pName);
			m_oSavedItemsDict[pName] = m_oCurrentItem;
		}
		
		public void RemoveItem(string pName)
		{
			// Dictionary.Remove does nothing when the name is absent.
			m_oSavedItemsDict.Remove(pName);
		}
	}

	#endregion

	#region HeaderFooterSupport

	/// <summary>
	/// HeaderFooterSupport class for Header/Footer related functions
	/// </summary>
	public static class HeaderFooterSupport
	{
		/// <summary>
		/// Obtained once per process and passed as the progress ID to the per-document helpers.
		/// </summary>
		private static readonly int HEADER_FOOTER_ID = UniqueID.Get();

		private const string KEY_FILENAME = "FileName";
		private const string KEY_PATH = "Path";
		private const string KEY_PAGELABEL = "PageLabel";
		private const string KEY_TITLE = "Title";
		private const string KEY_AUTHOR = "Author";
		private const string KEY_SUBJECT = "Subject";
		private const string KEY_PROJECT = "Project"; 
		private const string KEY_REVISOR = "Revisor";
		private const string KEY_CLIENT = "Client"; 
		private const string KEY_CREATIONDATE = "CreationDate";
		private const string KEY_MODDATE = "ModDate";
		private const string KEY_USERNAME = "UserName";

		/// <summary>
		/// Returns a new list each call; UpdateHeaderFooter assigns it to
		/// HeaderFooterXml.FileDataKeys before any document is processed.
		/// </summary>
		public static List<string> GetFileDataKeys()
		{
			string[] keys = { KEY_FILENAME, KEY_PATH, KEY_PAGELABEL, KEY_TITLE, KEY_AUTHOR,
							  KEY_SUBJECT, KEY_PROJECT, KEY_REVISOR, KEY_CLIENT, 
							  KEY_CREATIONDATE, KEY_MODDATE, KEY_USERNAME };
			return new List<string>(keys);
		}

		public static void UpdateHeaderFooter(List<PageRangeDocItem> pDocItemList, IHeaderFooterManager pHeaderFooterManager,
			Action<int> pUpdateProgress, Func<bool> pCancelCheck)
		{
			// A cancel requested before starting returns without opening any transaction.
			if (pCancelCheck())
			{
				return;
			}

			int previousCount = 0;
			int pagesToProcess = 0;

			foreach (PageRangeDocItem item in pDocItemList)
			{
				pagesToProcess += item.Pages.Count;
			}

			// Date format, page-number format and start page are read once from the manager and
			// shared by every document in the list.
			HeaderFooterDefaults defaults = new HeaderFooterDefaults(pHeaderFooterManager.DateFormat, pHeaderFooterManager.PageNumFormat, pHeaderFooterManager.StartPageNumber);
			HeaderFooterXml.FileDataKeys = GetFileDataKeys();

			foreach (PageRangeDocItem item in pDocItemList)
			{
				Document doc = item.Document;
				doc.TransactionStart(Mirilix.Apple.Resources.Resources.StrAddHeaderFooter, DocTransRebuildEnum.PreAndPostRebuild, null);
				bool success = false;

				try
				{
					// previousCount is the number of pages in earlier documents and offsets
					// progress; for example after documents with 5 and 8 pages the third starts at
					// 13.
					success = ApplyHeaderFooter(item, pHeaderFooterManager.CurrentItem, previousCount, HEADER_FOOTER_ID, defaults, pUpdateProgress, pCancelCheck);
					previousCount += item.Pages.Count;
				}
				finally
				{
					// success is false after cancellation, null inputs or an exception; in those
					// cases the transaction is cancelled and the document rebuilt instead of
					// committed.
					if (success)
					{
						doc.TransactionEnd();
					}
					else
					{
						Redline.Core.TransactionCancelAndRebuildDocEvent(doc);
					}
				}
			}
		}
		
		private static bool ApplyHeaderFooter(PageRangeDocItem pHeaderFooterDocItem, HeaderFooterItem pHeaderFooterItem, int pPreviousCount, int pProgressID, HeaderFooterDefaults pHeaderFooterDefaults,
			Action<int> pUpdateProgress, Func<bool> pCancelCheck)
		{
			try
			{
				if (pHeaderFooterDocItem == null || pHeaderFooterItem == null)
				{
					return false;
				}

				List<int> oPageList = pHeaderFooterDocItem.Pages;

				// Adapts the caller's delegates to the handler types AddHeaderFooters accepts.
				HandlerRetBool HRCancelCheck = new HandlerRetBool(() =>
					{ return pCancelCheck(); });

				HandlerInt HRProcess = new HandlerInt((int pProcessCount) =>
					{ pUpdateProgress(pProcessCount); });
				
				pHeaderFooterDocItem.Document.Pages.AddHeaderFooters(pHeaderFooterItem.PageHeaders,
					pHeaderFooterItem.PageFooters, pHeaderFooterDefaults, pHeaderFooterDocItem.GetPageRangeData(),
					pHeaderFooterItem.Margins, pHeaderFooterItem.FontItem, pHeaderFooterItem.FontSize, pHeaderFooterItem.FontColor,
					pHeaderFooterItem.FontUnderline, pHeaderFooterItem.FitContentInMargins, pPreviousCount, oPageList,
					HRCancelCheck, HRProcess);

				// Cancel is checked again after the call so that a cancellation during
				// AddHeaderFooters returns false and the caller rolls the document back.
				return (!pCancelCheck());
			}
			catch (Exception e)
			{
				// Exceptions are reported and turned into false, so the caller's finally block
				// cancels the transaction rather than letting the error escape.
				PDFUtil.Report.Err(e);
				return false;
			}
		}

		/// <summary>
		/// Same per-document transaction pattern as UpdateHeaderFooter, but with no cancel check
		/// before the loop; pages are cleared one by one in the helper below.
		/// </summary>
		public static void DeleteHeaderFooter(List<PageRangeDocItem> pDocItemList, IHeaderFooterManager pHeaderFooterManager,
			Action<int> pUpdateProgress, Func<bool> pCancelCheck)
		{
			int previousCount = 0;
			int pagesToProcess = 0;

			foreach (PageRangeDocItem item in pDocItemList)
			{
				pagesToProcess += item.Pages.Count;
			}

			foreach (PageRangeDocItem item in pDocItemList)
			{
				Document doc = item.Document;
				// The transaction is started with the StrApplyHeadersAndFooters resource string.
				doc.TransactionStart(Mirilix.Apple.Resources.Resources.StrApplyHeadersAndFooters, DocTransRebuildEnum.PreAndPostRebuild, null);
				bool success = false;

				try
				{
					success = DeleteHeaderFooter(item, previousCount, HEADER_FOOTER_ID, pUpdateProgress, pCancelCheck);
					previousCount += item.Pages.Count;
				}
				finally
				{
					if (success)
					{
						doc.TransactionEnd();
					}
					else
					{
						Redline.Core.TransactionCancelAndRebuildDocEvent(doc);
					}
				}
			}
		}

		private static bool DeleteHeaderFooter(PageRangeDocItem pHeaderFooterDocItem, int pPreviousCount, int pProgressID,
			Action<int> pUpdateProgress, Func<bool> pCancelCheck)
		{
			try
			{
				if (pHeaderFooterDocItem == null)
				{
					return false;
				}

				List<int> oPageList = pHeaderFooterDocItem.Pages;

				foreach (int index in oPageList)
				{
					Page page = pHeaderFooterDocItem.Document.DocCatalog.Pages[index];
					// Progress is the page's document index plus pages from earlier documents; for
					// example document page 3 after 10 earlier pages reports 13.
					int progressCount = (index + pPreviousCount);
					// Cancel is checked before each page; returning false makes the caller cancel
					// the transaction, which covers any pages this document already cleared.
					if (pCancelCheck())
					{
						return false;
					}
					else
					{
						page.DeleteAllHeaderFooters();
						pUpdateProgress(progressCount);
					}
				}
				return true;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return false;
			}
		}
	}
	#endregion
}
