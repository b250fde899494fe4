/*
 * View model for inserting pages from other files into the active document. The constructor adds
 * the files, stores the page count, applies defaults and then reads preferences, which overwrite
 * the placement and the relative-to choice. Three radio-style bool properties share one
 * RelativeToOptions field. GetStartPage combines that field, the placement and the typed page
 * number into a zero-based insertion index. CombineDocuments runs the combiner inside a batch
 * annotation session, refreshes pages and bookmarks, and saves the choices back to preferences.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Localization.Properties;
using static Mirilix.Framework.Redline;
using Mirilix.PDF;
using SelleTro.Logging;
using Mac.Common.User;
using Mirilix;
using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common.ViewModels
{
	public class InsertPagesViewModel : CombineDocumentsViewModel
	{
		// current (cached) state values
		private PlacementOptions _placement;
		private RelativeToOptions _relativeTo;
		private string _specificPageString;
		private int _specificPage;

		public InsertPagesViewModel(IEnumerable<string> pFilesToInsert, int pageCount)
		{
			foreach (string p in pFilesToInsert)
			{
				AddDocument(p);
			}

			// Must be set before GetStartPage is used, because the Last and After cases depend on
			// it.
			PageCount = pageCount;

			// defaults
			Placement = PlacementOptions.Before;
			// Assigned to the field directly, so no change notifications fire for this default.
			_relativeTo = RelativeToOptions.First;
			ShouldInterleave = false;
			SpecificPageString = "1";

			// Runs after the defaults, so values stored in preferences win over them.
			ReadPreferences();
		}

		public int PageCount { get; private set; }

		public PlacementOptions Placement
		{
			get { return _placement; }
			// Also refreshes InterleaveEnabled, because the placement shifts the start page.
			set
			{
				_placement = value;
				NotifyPropertyChanged("InterleaveEnabled");
			}
		}

		public bool RelativeToFirst
		{
			get { return _relativeTo == RelativeToOptions.First; }
			// Setting false leaves the current choice as it is. All three radio properties are
			// still re-notified so bound buttons stay mutually exclusive.
			set
			{
				if (value)
				{
					_relativeTo = RelativeToOptions.First;
				}
				NotifyAllRadios();
				NotifyPropertyChanged("InterleaveEnabled");
			}
		}

		public bool RelativeToLast
		{
			get { return _relativeTo == RelativeToOptions.Last; }
			set
			{
				if (value)
				{
					_relativeTo = RelativeToOptions.Last;
				}
				NotifyAllRadios();
				NotifyPropertyChanged("InterleaveEnabled");
			}
		}

		public bool RelativeToSpecific
		{
			get { return _relativeTo == RelativeToOptions.Specific; }
			set
			{
				if (value)
				{
					_relativeTo = RelativeToOptions.Specific;
				}
				NotifyAllRadios();
				NotifyPropertyChanged("InterleaveEnabled");
			}
		}

		private void NotifyAllRadios()
		{
			NotifyPropertyChanged("RelativeToFirst");
			NotifyPropertyChanged("RelativeToLast");
			NotifyPropertyChanged("RelativeToSpecific");
		}

		public string SpecificPageString
		{
			get { return _specificPageString; }
			set
			{
				if (int.TryParse(value, out int page))
				{
					// Non-numeric text or null leaves the previous page number in place.
					_specificPage = page;
					NotifyPropertyChanged("InterleaveEnabled");
				}
				_specificPageString = value;
			}
		}

		/// <summary>
		/// False only when the insertion point equals the page count, which means the pages go
		/// after the last page.
		/// </summary>
		public bool InterleaveEnabled
		{
			get { return GetStartPage() != PageCount; }
		}

		public bool ShouldInterleave { get; set; }

		public enum PlacementOptions
		{
			Before,
			After
		}

		public enum RelativeToOptions
		{
			First,
			Last,
			Specific
		}

		public override void CombineDocuments()
		{
			// With nothing to insert, the method returns before the batch session starts and
			// before preferences are written.
			if (DocumentList == null || DocumentList.Count == 0) return;

			Document destDoc = AApplicationMac.Core.ActiveDocument;
			int startPage = GetStartPage();

			var combiner = new DocumentCombiner(IncludeBookmarks,
												IncludeFileAttachments,
												MergeDocumentProperties,
												MergeLayers,
												UseFileNameInPageLabel,
												ShouldInterleave,
												startPage);

			try
			{
				// The batch session is opened before combining and closed in finally, so End runs
				// even if combining throws. The exception is only logged and not rethrown.
				Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(destDoc, Mirilix.Core.Localization.Properties.Resources.StrInsertPages, true, Mirilix.Core.Application.Annotations.BatchAnnotationManagerBase.BatchRebuildType.AfterProcessing);
				combiner.CombineDocuments(destDoc, DocumentList, PageRangeMap, Mirilix.Framework.Redline.Core.AnnotationManager);
			}
			catch (Exception ex)
			{
				LoggerUtilities.Logger.LogErr(ex);
			}
			finally
			{
				((Mirilix.Core.Application.Annotations.IBatchAnnotationManager)Mirilix.Framework.Redline.Core.BatchAnnotationManager).End(destDoc);
				// Tells the application that pages changed from the insertion index onwards.
				AApplicationMac.Core.PagesChanged(AApplicationMac.Core.ActiveDocumentContext, startPage, false);

				// refresh the bookmark's page labels
				if (IncludeBookmarks && destDoc.DocCatalog.Outline != null)
				{
					// The bookmarks tab is looked up by name, and the reload is skipped if no tab
					// of that type is registered.
					var tab = Mirilix.Framework.Redline.Core.DockTabs["Bookmarks"] as BookmarksTab;
					if (tab != null)
					{
						tab.ReloadOutLine(destDoc.DocCatalog.Outline);
					}
				}
			}

			// Reached even after a logged failure, because the catch block handles the exception.
			WritePreferences();
		}

		/// <summary>
		/// Returns a zero-based index. For example, with 10 pages, Last and After give 9, then 10,
		/// which is the end of the document. Specific page 3 with Before gives 2. A specific page
		/// beyond the count, such as 12 with After, stays at 11 because the increment only applies
		/// below PageCount.
		/// </summary>
		private int GetStartPage()
		{
			// First keeps 0, and the switch has no case for it.
			int startPage = 0;
			switch (_relativeTo)
			{
				case RelativeToOptions.Last:
					startPage = PageCount - 1;
					break;

				case RelativeToOptions.Specific:
					startPage = _specificPage - 1;
					break;
			}

			if (Placement == PlacementOptions.After && startPage < PageCount)
			{
				startPage++;
			}

			return startPage;
		}

		public override void AddOpenFiles(ref List<string> pSecuredDocsList)
		{
			base.AddOpenFiles(ref pSecuredDocsList);
			// The destination document is removed from the sources so that it is not inserted into
			// itself.
			var activeDoc = AApplicationMac.Core.ActiveDocument;
			DocumentList.Remove(activeDoc);
		}

		/// <summary>
		/// Returns true at the first open document other than the active one that is not already in
		/// the list. Documents already listed are skipped.
		/// </summary>
		public override bool HasOpenFiles()
		{
			var activeDoc = AApplicationMac.Core.ActiveDocument;
			foreach (var doc in Mirilix.Framework.Redline.Core.Documents)
			{
				if (doc != activeDoc)
				{
					// If the document is already open to combine, don't count as having open files
					if (DocumentListContainsDocument(doc))
					{
						continue;
					}
					return true;
				}
			}
			return false;
		}

		public override void ReadPreferences()
		{
			base.ReadPreferences();

			// Stored integers are cast straight back to the enums, and the same integer values are
			// written back in WritePreferences.
			_relativeTo = (RelativeToOptions)Mirilix.PDF.APreferences.Keg.DocInsertPagesInsertRelativeTo;
			Placement = (PlacementOptions)Mirilix.PDF.APreferences.Keg.DocInsertPagesPlacement;
		}

		public override void WritePreferences()
		{
			base.WritePreferences();

			Mirilix.PDF.APreferences.Keg.DocInsertPagesInsertRelativeTo = (int)_relativeTo;
			Mirilix.PDF.APreferences.Keg.DocInsertPagesPlacement = (int)Placement;
		}
	}
}
