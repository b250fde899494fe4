using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.IO;
using System.Xml;
using System.Xml.Linq;

using Mirilix.PDF;
using static Mirilix.PDF.Pages;
using static Mirilix.PDF.Documents;
using Mirilix.PDF.Fonts;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.Fonts.TextData.SearchResult;
using Mirilix.PDF.Util;
using Mirilix.Framework;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using PlatformCommon;
using Mirilix.Foundation.Core.FileAccess;

namespace PlatformCommon.Support.Search
{
	/// <summary>
	/// Search manager. Uses a redline view as a search presenter which currently
	/// isn't ideal but it works.
	/// </summary>
	public class SearchManager : IUserSettings
	{
		/// <summary>
		/// SearchPages and SearchFormFields start true and every other option starts false;
		/// LoadUserSettings can then override any of them except SearchPages and
		/// SearchFileProperties.
		/// </summary>
		public SearchManager()
		{
			SearchPages = true;
			SearchFormFields = true;
			m_oSyncRoot = new object();
			m_oMode = null;
			m_oResults = new List<SearchResultDoc>();
			m_oSearchResultsPageList = new List<Page>();
			m_bSuppressObsoleteChecking = false;
			// The manager subscribes to the static Redline event here and never unsubscribes, so
			// every instance stays registered for preference registration.
			Redline.OnRegisterPreferences += RedlineCore_OnRegisterPreferences;
		}

		#region Delegates

		/// <summary>
		/// Added one search result handler.
		/// </summary>
		/// <param name="pSearchResult">The search result that was added.</param>
		/// <param name="pIndex">The index that was added.</param>
		public delegate void SearchResultHandler(APDFSearchResult pSearchResult, int pIndex);

		/// <summary>
		/// The many search result handler.
		/// </summary>
		/// <param name="pSearchResults">The results of the search that was done.</param>
		/// <param name="pStartPos">The index of the first result added.</param>
		/// <param name="pCount">The count of all of the results added.</param>
		/// <param name="pIsFirst">True if it is the first set of results for this document.</param>
		public delegate void SearchResultsHandler(Document pDocument, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount, bool pIsFirst);

		/// <summary>
		/// The search progress handler.
		/// </summary>
		/// <param name="pProgress">The progress of the search out of 100.</param>
		public delegate void SearchProgressHandler(Document pDocument, int pProgress);

		/// <summary>
		/// A search handler.
		/// </summary>
		public delegate void SearchHandler();

		#endregion

		#region Private Class

		/// <summary>
		/// A Search Mode.
		/// </summary>
		public class SearchModeItem
		{
			/// <summary>
			/// Search modes.
			/// </summary>
			public enum SearchModeEnum
			{
				CurrentFile,
				CurrentPage,
				SelectedPages,
				AllFiles,
				Folder,
				RecentFiles
			}

			#region Constructors

			/// <summary>
			/// Creates a new search mode item.
			/// </summary>
			/// <param name="pMode">Search mode.</param>
			/// <param name="pPageList">Optional page list.</param>
			public SearchModeItem(SearchModeEnum pMode, List<Int32> pPageList)
			{
				m_eMode = pMode;
				m_sFolder = null;
				m_bIncludeFolders = false;
				m_iPageList = pPageList;
			}

			/// <summary>
			/// Creates a new search mode item.
			/// </summary>
			/// <param name="pMode">Search mode.</param>
			/// <param name="pFolder">The search folder.</param>
			/// <param name="pIncludeSubFolders">True if sub folders are to be included.</param>
			public SearchModeItem(SearchModeEnum pMode, String pFolder, Boolean pIncludeSubFolders)
			{
				m_eMode = pMode;
				m_sFolder = pFolder;
				m_bIncludeFolders = pIncludeSubFolders;
				m_iPageList = null;
			}

			#endregion

			/// <summary>
			/// The search mode.
			/// </summary>
			public SearchModeEnum Mode
			{
				get { return m_eMode; }
			}

			/// <summary>
			/// The folder for searching.
			/// </summary>
			/// <remarks>Only valid for a Folder search mode.</remarks>
			public String Folder
			{
				get { return m_sFolder; }
			}

			/// <summary>
			/// True if sub folders should be included in the search.
			/// </summary>
			/// <remarks>Only valid for a Folder search mode.</remarks>
			public Boolean IncludeSubFolders
			{
				get { return m_bIncludeFolders; }
			}

			/// <summary>
			/// The page list for the search.
			/// </summary>
			/// <remarks>Should be filled if the Search Mode is SelectedPages.
			/// Only valid for a CurrentFile search mode.</remarks>
			public List<Int32> PageList
			{
				get { return m_iPageList; }
			}

			private SearchModeEnum m_eMode;
			private String m_sFolder;
			private Boolean m_bIncludeFolders;
			private List<Int32> m_iPageList;

		}

		/// <summary>
		/// A search result document.
		/// </summary>
		public class SearchResultDoc
		{
			#region Constructors

			/// <summary>
			/// Creates a new search result doc.
			/// </summary>
			/// <param name="pFileName">File path with a closed file.</param>
			public SearchResultDoc(String pFileName)
			{
				m_oDoc = null;
				m_sFileName = pFileName;
				m_oResults = new List<APDFSearchResult>();
			}

			/// <summary>
			/// Creates a new search result for an open document.
			/// </summary>
			/// <param name="pDoc">Open file path.</param>
			public SearchResultDoc(Document pDoc)
			{
				m_oDoc = pDoc;
				m_sFileName = pDoc.FileName;
				m_oResults = new List<APDFSearchResult>();
			}

			#endregion

			/// <summary>
			/// The document.
			/// </summary>
			public Document Document
			{
				get { return m_oDoc; }
				internal set { m_oDoc = value; }
			}

			/// <summary>
			/// File name if the document is closed. This is used instead of
			/// Document.FileName.
			/// </summary>
			public String FileName
			{
				get { return m_sFileName; }
			}

			/// <summary>
			/// The search results.
			/// </summary>
			public List<APDFSearchResult> Results
			{
				get { return m_oResults; }
			}

			private Document m_oDoc;
			private String m_sFileName;
			private List<APDFSearchResult> m_oResults;
		}

		#endregion

		#region Private Data

		/// <summary>
		/// The key used to store the SearchManager data in the settings descriptor.
		/// </summary>
		private const String PREFERENCES_NAME = "TheSearchManager";

		/// <summary>
		/// The name of the node used to store the search options.
		/// </summary>
		private const String SEARCH_OPTIONS_NODE_NAME = "SearchOptions";

		/// <summary>
		/// The name of the node used to store the CaseSensitive option.
		/// </summary>
		private const String CASE_SENSITIVE_NAME = "CaseSensitive";

		/// <summary>
		/// The name of the node used to store the WholeWordsOnly option.
		/// </summary>
		private const String WHOLE_WORDS_ONLY_NAME = "WholeWordsOnly";

		/// <summary>
		/// The name of the node used to store the XfdfComments option.
		/// </summary>
		private const String SEARCH_COMMENTS_NAME = "SearchComments";

		/// <summary>
		/// The name of the node used to store the IncludeXfdfFormFields option.
		/// </summary>
		private const String SEARCH_FORM_FIELDS_NAME = "SearchFormFields";

		/// <summary>
		/// The name of the node used to store the SearchPages option.
		/// </summary>
		private const String SEARCH_PAGES_NAME = "SearchPages";

		/// <summary>
		/// The name of the node used to store the SearchFilenames option.
		/// </summary>
		private const String SEARCH_FILENAMES = "SearchFilenames";

		private List<SearchResultDoc> m_oResults;
		private List<Page> m_oSearchResultsPageList;
		private SearchModeItem m_oMode;
		private Boolean m_bSearching;
		private Boolean m_bCancelSearch;
		private Object m_oSyncRoot;
		private String m_sTerms;
		private Page m_oVisualPage;
		private Int32 m_iVisualSensitivity;
		private Int32 m_iVisualResolution;
		private Boolean m_bSuppressObsoleteChecking;
		#endregion

		#region Events

		/// <summary>
		/// Search started/added results.
		/// </summary>
		public event SearchResultsHandler OnSearchResults;

		/// <summary>
		/// Search result obsolete.
		/// </summary>
		public event SearchResultHandler OnSearchResultObsolete;

		/// <summary>
		/// Search results obsolete completed.
		/// </summary>
		public event SearchHandler OnSearchResultObsoleteComplete;

		/// <summary>
		/// Search was cancelled.
		/// </summary>
		public event SearchHandler OnSearchCancel;

		/// <summary>
		/// Search completed.
		/// </summary>
		public event SearchHandler OnSearchComplete;

		/// <summary>
		/// Search progress.
		/// </summary>
		public event SearchProgressHandler OnProgressUpdate;

		#endregion

		#region Properties

		/// <summary>
		/// True if the search should be case sensitive.
		/// </summary>
		public Boolean CaseSensitive { get; set; }

		/// <summary>
		/// True if the search should be whole words only.
		/// </summary>
		public Boolean WholeWordsOnly { get; set; }

		/// <summary>
		/// True if the search should search pages.
		/// </summary>
		public Boolean SearchPages { get; set; }

		/// <summary>
		/// True if the search should search comments.
		/// </summary>
		public Boolean SearchComments { get; set; }

		/// <summary>
		/// True if the search should search form fields.
		/// </summary>
		public Boolean SearchFormFields { get; set; }

		/// <summary>
		/// True if the search should search file names.
		/// </summary>
		public Boolean SearchFilenames { get; set; }

		/// <summary>
		/// True if the search should search file properties (title, subject, author, keywords).
		/// </summary>
		public Boolean SearchFileProperties { get; set; }

		/// <summary>
		/// Registered when Redline requests registration of preferences.
		/// </summary>
		private void RedlineCore_OnRegisterPreferences()
		{
			// Registers this instance under PREFERENCES_NAME, which ties it to the
			// LoadUserSettings and SaveUserSettings calls below.
			Redline.Core.PreferenceManager.Register(PREFERENCES_NAME, this, true);
		}

		/// <summary>
		/// Load user preferences.
		/// </summary>
		public void LoadUserSettings(XElement pXmlNode)
		{			
			// Element returns null when there is no SearchOptions node, and the loop then throws;
			// Boolean.Parse throws on any value other than "True" or "False", ignoring case.
			XElement searchOptions = pXmlNode.Element(SEARCH_OPTIONS_NODE_NAME);
			foreach (XAttribute att in searchOptions.Attributes())
			{
				// Attributes with unknown names are skipped. SearchPages and SearchFileProperties
				// have no case, so their values are never restored from settings.
				switch (att.Name.LocalName)
				{
					case CASE_SENSITIVE_NAME:
					{
						CaseSensitive = Boolean.Parse(att.Value);
						break;
					}
					case WHOLE_WORDS_ONLY_NAME:
					{
						WholeWordsOnly = Boolean.Parse(att.Value);
						break;
					}
					case SEARCH_COMMENTS_NAME:
					{
						SearchComments = Boolean.Parse(att.Value);
						break;
					}
					case SEARCH_FORM_FIELDS_NAME:
					{
						SearchFormFields = Boolean.Parse(att.Value);
						break;
					}
					case SEARCH_FILENAMES:
					{
						SearchFilenames = Boolean.Parse(att.Value);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Save user preferences.
		/// </summary>
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			// Writes one element with one attribute per option; these names must match the cases
			// in LoadUserSettings. Boolean.ToString writes "True" or "False", which Boolean.Parse
			// reads back.
			pXmlTextWriter.WriteStartElement( SEARCH_OPTIONS_NODE_NAME );
       		pXmlTextWriter.WriteAttributeString( CASE_SENSITIVE_NAME, CaseSensitive.ToString() );
       		pXmlTextWriter.WriteAttributeString( WHOLE_WORDS_ONLY_NAME, WholeWordsOnly.ToString() );
       		pXmlTextWriter.WriteAttributeString( SEARCH_COMMENTS_NAME, SearchComments.ToString() );
       		pXmlTextWriter.WriteAttributeString( SEARCH_FORM_FIELDS_NAME, SearchFormFields.ToString() );
       		pXmlTextWriter.WriteAttributeString( SEARCH_FILENAMES, SearchFilenames.ToString() );
       		pXmlTextWriter.WriteEndElement();
		}

		/// <summary>
		/// True if the search manager should skip the check that looks to see if search results
		/// are obsolete. Search results are obsolete any time an action occurs that could
		/// change the results of the search. For example, someone changes text in a file,
		/// the search results are out of date since the text changed and therefore the
		/// rectangles would also have to be recalculated. Search results are obsolete
		/// when content on the page object changes. Search results are also obsolete when
		/// the page object changes, since text comes from the page object. To find out
		/// if a search result is obsolete, check PDFSearchResult.IsObsolete.
		/// </summary>
		/// <remarks>
		/// Setting SuppressObsoleteChecking to true can have performance benefits if you
		/// are running a search and don't care about the obsolete ness that can result
		/// from making modifications.</remarks>
		/// <seealso cref="SearchResultBase.IsObsolete"/>
		public Boolean SuppressObsoleteChecking
		{
			get { return m_bSuppressObsoleteChecking; }
			set { m_bSuppressObsoleteChecking = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Removes one search result entry.
		/// </summary>
		/// <param name="pResult"></param>
		public void RemoveResult(PDFTextResult pResult)
		{
			if (pResult != null)
			{
				foreach (SearchResultDoc doc in m_oResults)
				{
					// Matches only results whose document is open, and removes from the first
					// matching entry only; entries for closed files are never touched.
					if (doc.Document != null && doc.Document == pResult.Page.Document)
					{
						doc.Results.Remove(pResult);
						break;
					}
				}
			}
		}

		void m_oRedline_OnRedlineClosing()
		{
			CancelSearch();
		}

		/// <summary>
		/// Cancels the search.
		/// </summary>
		public void CancelSearch()
		{
			// Only sets a flag. SearchThread checks it between files and between pages, and
			// DoSearchResults checks it before raising each event, so a running page search
			// finishes its current page first.
			m_bCancelSearch = true;
		}

		/// <summary>
		/// Sets the search results to reset.
		/// </summary>
		public void ResetResults()
		{
			foreach (SearchResultDoc doc in m_oResults)
			{
				// Documents opened only for the search are not in the Redline document list, so
				// they are closed here without saving; documents the user had open are left open.
				if (doc.Document != null && !(Redline.Core.Documents.Contains(doc.Document)))
				{
					Redline.Core.Documents.Close(doc.Document, false);
				}
			}

			m_oResults.Clear();
			m_oResults = null;
			m_oResults = new List<SearchResultDoc>();
			m_oSearchResultsPageList.Clear();
			m_oSearchResultsPageList = null;
			m_oSearchResultsPageList = new List<Page>();
			// The UI is always notified, even if the list was already empty, so the results pages
			// view stays in step with the new empty list.
			AApplicationBase.Core.UpdateSearchResultsPages( m_oSearchResultsPageList );
		}

		/// <summary>
		/// Resets all results for a document when the document is saved, once a running search is done.
		/// </summary>
		/// <param name="pDoc">The document that was saved.</param>
		public void ResetResults(Document pDoc)
		{
			// ResetResults(Document) does not stop a running search; it waits for the search to let go
			// of the lock on the lists, then drops this document's entry and its pages.
			lock (m_oSyncRoot)
			{
				if (m_oResults.Count == 0)
				{
					return;
				}

				for (Int32 i = 0; i < m_oResults.Count; ++i)
				{
					SearchResultDoc result = m_oResults[i];
					if (result.Document == pDoc)
					{
						// Only the first matching entry is removed, which relies on each document
						// appearing at most once in the results.
						m_oResults.RemoveAt(i);
						break;
					}
				}

				Boolean found = false;
				for (Int32 i = 0; i < m_oSearchResultsPageList.Count; ++i)
				{
					Page page = m_oSearchResultsPageList[i];
					if (page.Document == pDoc)
					{
						found = true;
						m_oSearchResultsPageList.RemoveAt(i);
						// Steps back after RemoveAt so the element shifted into slot i is not skipped
						// when several pages from the same document are adjacent.
						--i;
					}
				}

				// The UI is refreshed only when at least one page was actually removed.
				if (found)
				{
					AApplicationBase.Core.UpdateSearchResultsPages( m_oSearchResultsPageList );
				}
			}
		}

		/// <summary>
		/// True if the search manager is searching.
		/// </summary>
		public Boolean Searching
		{
			get { return m_bSearching; }
		}

		/// <summary>
		/// Gets all the search results.
		/// </summary>
		public List<SearchResultDoc> Results
		{
			get { return m_oResults; }
		}

		/// <summary>
		/// Starts a search.
		/// </summary>
		/// <remarks>Searches must happen after OnReady and before OnRedlineClosing.</remarks>
		/// <param name="pMode">Search mode (must be supplied).</param>
		/// <param name="pTerms">Search terms (comma/semicolon separated).</param>
		/// <param name="pCaseSensitive">True if the search is case sensitive.</param>
		/// <param name="pWholeWordsOnly">True if we should only search for whole words.</param>
		/// <param name="pSearchPages">True if we should search in pages.</param>
		/// <param name="pSearchMarkups">True if we should search in markup comments.</param>
		/// <param name="pSearchFormFields">True if we should search form field names and values.</param>
		/// <param name="pSearchFilenames">True if we should search file names.</param>
		/// <param name="pSearchFileProperties">True if we should search file properties (title, subject, author, keywords).</param>
		public void Search(SearchModeItem pMode, String pTerms, Boolean pCaseSensitive,
			Boolean pWholeWordsOnly, Boolean pSearchPages, Boolean pSearchMarkups,
			Boolean pSearchFormFields, Boolean pSearchFilenames, Boolean pSearchFileProperties)
		{
			CaseSensitive = pCaseSensitive;
			WholeWordsOnly = pWholeWordsOnly;
			SearchPages = pSearchPages;
			SearchComments = pSearchMarkups;
			SearchFormFields = pSearchFormFields;
			SearchFilenames = pSearchFilenames;
			SearchFileProperties = pSearchFileProperties;
			Search(pMode, pTerms);
		}

		/// <summary>
		/// Starts a search. The UI isn't updated with results.
		/// </summary>
		/// <remarks>Searches must happen after OnRedlineStarted and before
		/// OnRedlineClosing. Data is returned in the OnSearchResults event</remarks>
		/// <param name="pMode">Search mode (must be supplied).</param>
		/// <param name="pTerms">Search terms (comma/semicolon separated).</param>
		public void Search(SearchModeItem pMode, String pTerms)
		{
			// A second call made while a search runs is dropped silently; its options, mode and
			// terms are not stored.
			if (m_bSearching)
			{
				return;
			}

			// Results are cleared on the calling thread before the background task starts, so
			// handlers see an empty list until the first OnSearchResults event.
			ResetResults();

			m_oMode = pMode;
			m_oVisualPage = null;
			m_sTerms = pTerms;
			// The cancel flag must be cleared before starting the task, or the new search would
			// stop on its first check.
			m_bCancelSearch = false;
			m_bSearching = true;
			// SearchThread runs on a thread-pool task, so every event it raises arrives off the
			// calling thread.
			Task.Factory.StartNew(SearchThread);
		}

		/// <summary>
		/// Searches in the files in a given folder.
		/// </summary>
		private void SearchThread()
		{
			try
			{
				// The lock covers the whole search; Search set m_bSearching before starting this task.
				lock (m_oSyncRoot)
				{
					List<String> files = null;

					#region Setup Search

					// The current-document modes and AllFiles fill the result list with open
					// documents; Folder and RecentFiles fill files with the paths to search.
					switch (m_oMode.Mode)
					{
						case SearchModeItem.SearchModeEnum.CurrentFile:
						case SearchModeItem.SearchModeEnum.CurrentPage:
						case SearchModeItem.SearchModeEnum.SelectedPages:
 						{
							m_oResults.Add(new SearchResultDoc(AApplicationBase.Core.ActiveDocumentContext.Document));
							break;
						}
						case SearchModeItem.SearchModeEnum.AllFiles:
						{
							foreach (Document doc in Redline.Core.Documents)
							{
								m_oResults.Add(new SearchResultDoc(doc));
							}
							break;
						}
						case SearchModeItem.SearchModeEnum.Folder:
						{
							files = new List<String>();
							GetFiles(files, m_oMode.Folder, "*.pdf", m_oMode.IncludeSubFolders);
							break;
						}
						case SearchModeItem.SearchModeEnum.RecentFiles:
						{
							Boolean refreshed;
							files = new List<String>();
							foreach (IRecentItem item in AApplicationBase.Core.FileAccessViewModel.GetRecent(RecentFileSortType.byDate, out refreshed))
							{
								files.Add(item.LocalPath);
							}
							break;
						}
					}

					if (files != null)
					{
						foreach (String file in files)
						{
							Document doc = Redline.Core.Documents[file];
							if (doc != null)
							{
								m_oResults.Add(new SearchResultDoc(doc));
							}
							else
							{
								m_oResults.Add(new SearchResultDoc(file));
							}
						}
					}
					#endregion

					#region Perform Search
					Boolean first = true;
					// The total is held as a Single so progress / total uses floating-point
					// division. For example, with 4 files and progress 1 this gives 25%.
					Single total = m_oResults.Count;
					Int32 progress = 0;

					for (Int32 pos = 0; pos < m_oResults.Count; ++pos, ++progress)
					{
						if (m_bCancelSearch)
						{
							break;
						}

						String foundFile = null;
						SearchResultDoc doc = m_oResults[pos];

						#region Search File Name

						if (SearchFilenames)
						{
							// The name is matched without its extension, and on a match the
							// reported text has ".pdf" added back.
							String file = Path.GetFileNameWithoutExtension(doc.FileName);
							if (PDFTextData.StringContains(file, m_sTerms,
								CaseSensitive, WholeWordsOnly))
							{
								foundFile = file + ".pdf";
							}
						}
						#endregion

						#region Open Document, Search File Properties

						// The document has to be opened or parsed only for a file name match, file
						// properties or content search.
						Boolean docParse = SearchPages || SearchComments || SearchFormFields;
						if (foundFile != null || SearchFileProperties || docParse)
						{
							Document pDoc = doc.Document;
							if (pDoc == null)
							{
								try
								{
									DocumentOpenResultEnu result = default(DocumentOpenResultEnu);
									pDoc = Redline.Core.Documents.Open(doc.FileName, true, ref result, null);
									// Any open result other than docOpenOK skips the file, and no
									// result entry is added for it.
									if (result != DocumentOpenResultEnu.docOpenOK)
									{
										continue;
									}
								}
								catch (Exception ex)
								{
									PDFUtil.Report.Err(ex);
									continue;
								}
							}

							Int32 startPos = 0;
							Int32 newResults = 0;
							DateTime lastUpdate = DateTime.MinValue;

							if (pDoc != null)
							{
								try
								{

									if (foundFile != null)
									{
										// File name and property matches are attached to page 0,
										// so a document with no pages throws here and the
										// exception handler below catches it.
										PDFSearchResultGeneric res = new PDFSearchResultGeneric(
											pDoc.DocCatalog.Pages[0], "(File) ", foundFile,
											m_sTerms, CaseSensitive);

										doc.Results.Add(res);
										DoSearchResults(pDoc, doc.Results, 0, 1, true);
										first = false;
										startPos = 1;
									}

									if (SearchFileProperties)
									{
										List<PDFSearchResultGeneric> fileResults = new List<PDFSearchResultGeneric>();
										Dictionary<String, String> info = pDoc.DocumentInfo.GetBuiltAllInInfo();
										foreach (String s in info.Keys)
										{
											String val = info[s];
											if (PDFTextData.StringContains(val, m_sTerms,
												CaseSensitive, WholeWordsOnly))
											{
												String foundVal = "(File) (" + s + ") ";
												PDFSearchResultGeneric res = new PDFSearchResultGeneric(
													pDoc.DocCatalog.Pages[0], foundVal, val,
													m_sTerms, CaseSensitive);
												fileResults.Add(res);
											}
										}

										if (fileResults.Count > 0)
										{
											doc.Results.AddRange(fileResults.ToArray());
											DoSearchResults(pDoc, doc.Results, startPos,
												fileResults.Count, first);
											first = false;
											startPos += fileResults.Count;
										}
									}

									// For example, with 4 files and progress 0 this rounds to 0;
									// it is raised to 1 so listeners can tell the search has
									// started.
									Int32 percent = (Int32)Math.Round(progress / total * 100f);
									if (percent == 0) percent = 1;
									if (OnProgressUpdate != null)
									{
										OnProgressUpdate(pDoc, percent);
									}

									#region Search Document

									if (docParse)
									{
										List<Int32> pageList = m_oMode.PageList;

										// With no page list, every page of the document is
										// searched; the SelectedPages list holds zero-based
										// indexes.
										if (pageList == null)
										{
											pageList = new List<Int32>();
											for (Int32 pagePos = 0; pagePos < pDoc.DocCatalog.Pages.Count; ++pagePos)
											{
												pageList.Add(pagePos);
											}
										}

										Single pageTotal = pageList.Count;

										Int32 pageProgress = 0;
										foreach (Int32 pagePos in pageList)
										{
											Page page = pDoc.DocCatalog.Pages[pagePos];
											// Each page adds a slice of the current file's share.
											// For example, with 2 files, progress 1 and page 3 of
											// 10 this gives (0.5 + 0.3 / 2) * 100 = 65.
											Int32 percent1 = (Int32)Math.Round((progress / total + pageProgress / pageTotal / total) * 100f);
											Int32 percent2 = (Int32)Math.Round((progress / total + (pageProgress + 1f) / pageTotal / total) * 100f);
											if (percent2 == 0) percent2 = 1;
											if (m_bCancelSearch)
											{
												break;
											}
											// The page is added before the search runs and is
											// taken off the end again when it finds nothing, so
											// the list only keeps pages that have hits.
											m_oSearchResultsPageList.Add( page );

											// Records whether the text was already loaded before
											// this read, so only text the search itself loaded is
											// unloaded afterwards.
											Boolean usingRevuCache = page.IsTextLoaded;
											PDFTextData textData = page.TextData;
											if ( textData != null && 
													!(textData.Search(doc.Results, m_sTerms, CaseSensitive,
												         WholeWordsOnly, SearchPages, SearchComments, SearchFormFields)))
											{
												//Remove the page if it doesn't return any search results
												m_oSearchResultsPageList.RemoveAt( m_oSearchResultsPageList.Count - 1 );
												AApplicationBase.Core.UpdateSearchResultsPages( m_oSearchResultsPageList );
												if (!usingRevuCache)
												{
													page.UnloadText();
												}
											}

											// Batches results so listeners get at most about one
											// update per second; lastUpdate advances only when
											// something was sent.
											if ((DateTime.Now - lastUpdate).TotalSeconds > 1)
											{
												newResults = doc.Results.Count - startPos;
												if (newResults > 0)
												{
													DoSearchResults(pDoc, doc.Results, startPos, newResults, first);
													first = false;
													startPos = doc.Results.Count;
													lastUpdate = DateTime.Now;
												}
											}

											if (OnProgressUpdate != null)
											{
												OnProgressUpdate(pDoc, percent2);
											}

											++pageProgress;
										}

										// Sends any results left from the last batch that the
										// one-second throttle held back.
										newResults = doc.Results.Count - startPos;
										if (newResults > 0)
										{
											DoSearchResults(pDoc, doc.Results, startPos, newResults, first);
											first = false;
										}
									}

									#endregion

									// A document with no hits is dropped from the result list, and
									// it is closed if it was opened only for this search. pos is
									// decremented so the next entry is not skipped, and progress
									// still counts the file.
									if (doc.Results.Count == 0)
									{
										if (!Redline.Core.Documents.Contains(pDoc))
										{
											Redline.Core.Documents.Close(pDoc, false);
										}

										doc.Document = null;
										m_oResults.RemoveAt(pos);
										--pos;
									}
									else if (doc.Document == null)
									{
										doc.Document = pDoc;
									}

									// Forces a collection after each document to free page and
									// text data before the next file is processed.
									GC.Collect();
									GC.WaitForPendingFinalizers();
								}
								catch (Exception ex2)
								{
									PDFUtil.Report.Err(ex2);
								}
							}
						}

						#endregion
					}
					#endregion
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				// Clears the searching flag and raises exactly one of OnSearchCancel or
				// OnSearchComplete, even when an exception ended the search.
				m_bSearching = false;
				if (m_bCancelSearch)
				{
					if (OnSearchCancel != null)
					{
						OnSearchCancel();
					}
				}
				else
				{
					if (OnSearchComplete != null)
					{
						OnSearchComplete();
					}
				}
			}
		}

		/// <summary>
		/// Gets all the files in a given folder.
		/// </summary>
		/// <param name="pFiles"></param>
		/// <param name="pDirectory"></param>
		/// <param name="pSearchPattern"></param>
		/// <param name="pIncludeSubFolders"></param>
		private void GetFiles(List<String> pFiles, String pDirectory,
			String pSearchPattern, Boolean pIncludeSubFolders)
		{
			// Only the top folder's files are taken here; with pIncludeSubFolders true the method
			// recurses, and any access error stops the whole call.
			String[] files = Directory.GetFiles(pDirectory, pSearchPattern);
			pFiles.AddRange(files);

			//	search all folders
			if (pIncludeSubFolders)
			{
				String[] directories = Directory.GetDirectories(pDirectory);
				foreach (String dir in directories)
				{
					GetFiles(pFiles, dir, pSearchPattern, pIncludeSubFolders);
				}
			}
		}

		/// <summary>
		/// Does all the steps to perform search results.
		/// </summary>
		/// <param name="pDocument">The document.</param>
		/// <param name="pSearchResults">The list of search results.</param>
		/// <param name="pStartPos">The start position of insert.</param>
		/// <param name="pCount">The count to insert.</param>
		/// <param name="pIsFirst">True if it's the first set.</param>
		private void DoSearchResults(Document pDocument, List<APDFSearchResult> pSearchResults, Int32 pStartPos, Int32 pCount, Boolean pIsFirst)
		{
			// Once a cancel is requested no more results are raised, even for results already
			// gathered.
			if (m_bCancelSearch)
			{
				return;
			}

			if (OnSearchResults != null)
			{
				OnSearchResults(pDocument, pSearchResults, pStartPos, pCount, pIsFirst);
			}
		}

		#endregion
	}
}
