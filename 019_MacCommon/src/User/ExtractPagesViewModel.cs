/*
 * Holds the options of the extract pages dialog and extracts pages from the active document.
 * ExtractPages checks the page list, then registration, then a confirmation for secured documents.
 * It builds either one new document per page or a single document for all pages and passes them to
 * the IPDFSaver. After a successful save, CompleteExtraction can delete the source pages, then
 * either opens the new files or releases them. ReadPreferences and WritePreferences move five of
 * the option flags to and from preferences; UpdateHyperlinksWithRelativeLinks is not stored.
 */
using System;
using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.Framework;
using Mirilix.Apple.Resources;
using Mirilix.Apple.Utilities;
using System.IO;
using Mirilix.PDF.Framework;
using Mirilix.Core.Utilities;
using Mirilix.Core.Application;
using PlatformCommon;
using Mac.Common.Application;
using static System.IO.Path;
using File = System.IO.File;
namespace Mac.Common.User
{
	public partial class ExtractPagesViewModel
	{
		readonly IPDFSaver _pdfSaver;
		/// <summary>
		/// The action takes a title, a message and a button caption, as IsOpen and ActivateFile use
		/// it.
		/// </summary>
		readonly Action<String, String, String> _presentAlertViewAction;

		public ExtractPagesViewModel(IPDFSaver pPDFSaver, Action<String, String, String> pPresentAlertViewAction)
		{
			_pdfSaver = pPDFSaver;
			_presentAlertViewAction = pPresentAlertViewAction;
		}

		internal PageRangeViewModel.RangeTypeEnum RangeType {get; set;}
		public int CurrentPageCount { get; set; }
		public int CurrentPageIndex { get; set; }
		/// <summary>
		/// Holds zero-based page indices; file names add 1 to them.
		/// </summary>
		public List<int> PagesToExtract {get; set;}
		public bool DeletePagesAfterExtracting {get; set;}
		public bool ExtractPagesAsSeparateFiles {get; set;}
		public bool UsePageLabelToNameFiles{ get; set; }
		public bool OverwriteExistingFiles{ get; set; }
		public bool OpenFilesAfterExtraction{ get; set; }
		public bool UpdateHyperlinksWithRelativeLinks{ get; set; }

		public bool DeletePagesAfterExtractingDefault{
			get { return APreferences.Keg.ExtractPagesDeletePageAfter_Default; } 
		}
		public bool ExtractPagesAsSeparateFilesDefault {
			get { return APreferences.Keg.ExtractPagesAsSeparateFiles_Default; }
		}
		public bool UsePageLabelToNameFilesDefault {
			get { return APreferences.Keg.ExtractPagesUsePageLabel_Default; } 
		}
		public bool OverwriteExistingFilesDefault {
			get { return APreferences.Keg.ExtractPagesOverwriteExistingFile_Default; } 
		}
		public bool OpenFilesAfterExtractionDefault {
			get { return APreferences.Keg.ExtractPagesOpenFiles_Default; } 
		}
		public bool UpdateHyperlinksWithRelativeLinksDefault{
			get { return false; } 
		}

		public void ExtractPages()
		{
			// A null or empty selection returns without any prompt.
			if(PagesToExtract == null || PagesToExtract.Count == 0)
			{
				return;
			}
			// Nothing is extracted unless ShowRegistration returns true.
			if(!AApplicationMac.Core.ShowRegistration())
			{
				return;
			}

			var doc = AApplicationBase.Core.ActiveDocument;
			// A secured document needs the user's confirmation before pages are copied out of it.
			if(doc.SecurityEnabled)
			{
				var confirmExtract = AApplicationBase.Core.PresentConfirmationAlert(Resources.StrExtractPagesSecurityWarningMessage);
				if(!confirmExtract)
				{
					return;
				}
			}

			var newDocuments = new List<Document>();
			if(ExtractPagesAsSeparateFiles)
			{
				foreach(var index in PagesToExtract)
				{
					var indices = new List<int>();
					indices.Add(index);
					string fileName = String.Empty;
					if(UsePageLabelToNameFiles)
					{
						//Get Page Label
						var page = doc.DocCatalog.Pages[index];
						fileName = page.PageLabel(true);
					}
					else
					{
						// For example, "Report.pdf" at index 2 gives "Report 3", which
						// ExtractPagesToNewDocument turns into "Report 3.pdf".
						fileName = GetFileNameWithoutExtension (doc.FileName) + " " + (index + 1);
					}
					// A null result drops that page and its file; the loop continues with the next
					// index.
					var extractedDoc = ExtractPagesToNewDocument(indices, fileName);
					if(extractedDoc != null)
					{
						newDocuments.Add(extractedDoc);
					}
				}
			}
			else
			{
				string docName = GetFileNameWithoutExtension(AApplicationBase.Core.ActiveDocument.FileName); 
				var fileName = string.Format(Resources.StrPagesFrom, docName);
				var extractedDoc = ExtractPagesToNewDocument (PagesToExtract, fileName);
				if (extractedDoc != null)
				{
					newDocuments.Add (extractedDoc);
				}
			}

			// When no document was built, nothing is saved and no source pages are deleted.
			if(newDocuments.Count == 0)
			{
				return;
			}
			if(ExtractPagesAsSeparateFiles)
			{
				//Save Extracted Files as Separate Document
				SaveExtractedDocumentsAsSeparateFiles(PagesToExtract, newDocuments);
			}
			else
			{
				//Save Extracted Document
				SaveExtractedDocument(PagesToExtract, newDocuments);
			}
		}

		/// <summary>
		/// Builds the new document in its own Documents collection, copies document-level data from
		/// the active document, then inserts the chosen pages at position 0. It returns null when
		/// there is no active context, the index list is empty or the insert fails.
		/// </summary>
		public Document ExtractPagesToNewDocument(List<int> pIndices, string pDocName) 
		{
			if(AApplicationBase.Core.ActiveDocumentContext != null && pIndices.Count > 0) 
			{
				string fileName = pDocName;

				// GetExtension returns an empty string for a name without an extension, so "Report
				// 3" becomes "Report 3.pdf" while a name that has an extension is left unchanged.
				if (GetExtension(fileName) == null || GetExtension(fileName).Length == 0)
				{
					fileName = fileName + ".pdf";
				}

				Mirilix.PDF.Util.GlobalPDFRes res = null;
				var newDocuments = new Documents(res);
				Document newDocument = newDocuments.CreateNewDocument(fileName, true);

				newDocument.CopyDocDataForExtract(AApplicationBase.Core.ActiveDocument, false);
				var inserted = newDocument.DocCatalog.Pages.Insert(0, AApplicationBase.Core.ActiveDocument, pIndices,
					false, false, false, false, false, -1, true);
				if(inserted)
				{
					if(UpdateHyperlinksWithRelativeLinks)
					{
						UpdateHyperlinks(newDocument);
					}
					return newDocument;
				}
			}
			return null;
		}

		public void ReadPreferences()
		{
			// Only five flags are read; UpdateHyperlinksWithRelativeLinks is not.
			DeletePagesAfterExtracting = APreferences.Keg.ExtractPagesDeletePageAfter;
			ExtractPagesAsSeparateFiles = APreferences.Keg.ExtractPagesAsSeparateFiles;
			UsePageLabelToNameFiles = APreferences.Keg.ExtractPagesUsePageLabel;
			OverwriteExistingFiles = APreferences.Keg.ExtractPagesOverwriteExistingFile;
			OpenFilesAfterExtraction = APreferences.Keg.ExtractPagesOpenFiles;
		}

		public void WritePreferences()
		{
			APreferences.Keg.ExtractPagesDeletePageAfter = DeletePagesAfterExtracting;
			APreferences.Keg.ExtractPagesAsSeparateFiles = ExtractPagesAsSeparateFiles;
			APreferences.Keg.ExtractPagesUsePageLabel = UsePageLabelToNameFiles;
			APreferences.Keg.ExtractPagesOverwriteExistingFile = OverwriteExistingFiles;
			APreferences.Keg.ExtractPagesOpenFiles = OpenFilesAfterExtraction;
		}

		/// <summary>
		/// Reached only from the save callbacks, and only when they report success.
		/// </summary>
		void CompleteExtraction(List<int> pExtractedPages, List<Document> pExtractedDocs)
		{
			if(DeletePagesAfterExtracting)
			{
				// The source pages are deleted before the new files are opened.
				DeletePagesFromActiveDocument(pExtractedPages);
			}
			if(OpenFilesAfterExtraction)
			{
				//Show files
				foreach(var doc in pExtractedDocs)
				{
					ActivateFile(doc.FullFileName);
				}
			}
			else
			{
				//Release extracted documents
				foreach(var doc in pExtractedDocs)
				{
					// Documents that are not opened are released here.
					doc.ReleaseDocument();
				}
			}
		}

		void DeletePagesFromActiveDocument(List<int> pIndices)
		{
			var docContext = AApplicationBase.Core.ActiveDocumentContext;
			if(docContext != null)
			{
				AApplicationMac.Core.DeletePages(docContext, pIndices);
			}
		}

		void SaveExtractedDocument(List<int> pIndices, List<Document> pDocuments)
		{
			// This path uses only the first document; ExtractPages adds at most one in this mode.
			var doc = pDocuments[0];
			HandlerDocumentStringRetBool allowSaveDelegate = delegate(Document document, string filePath) {
				// A target that is already open is refused, and IsOpen shows an alert for it.
				return !IsOpen(filePath);
			};
			// Completion runs only when the save succeeded, as for separate files.
			HandlerStringBool onCompleteDelegate = delegate(string filePath, bool successful) {
				if(successful)
					CompleteExtraction(pIndices, pDocuments);
				return;
			};
			_pdfSaver.SaveAs(doc, allowSaveDelegate, onCompleteDelegate, null);
		}

		void SaveExtractedDocumentsAsSeparateFiles(List<int> pIndices, List<Document> pDocuments)
		{
			HandlerDocumentStringRetBool allowSaveDelegate = delegate(Document document, string filePath) 
			{
				// IsOpen is checked first, so the overwrite prompt in AllowSave appears only for
				// files that are not open.
				return !IsOpen(filePath) && AllowSave(filePath);
			};

			// As on the single-file path, the source pages are kept unless the whole folder save
			// succeeded.
			Action<List<String>, Boolean> completionAction = delegate(List<string> savedFilePaths, bool successful) 
			{
				if(successful)
				{
					CompleteExtraction(pIndices, pDocuments);
				}
			};

			HandlerStringRetBool fileExists = delegate(string filePath) 
			{
				return OverwriteExistingFiles ? true : File.Exists(filePath); //return true because that'll ask our next question
			};
			_pdfSaver.SaveAllToFolder(pDocuments, fileExists, allowSaveDelegate, completionAction, null); 
			// This refresh runs once SaveAllToFolder returns, whatever the save's outcome.
			AApplicationMac.Core.ActiveAnnotationsStateProvider.RefreshState();
		}

		bool AllowSave(string pFileName)
		{
			// The user is asked only when overwriting is off and the file already exists; the
			// answer decides the save.
			if(!OverwriteExistingFiles && File.Exists(pFileName))
			{
				return AApplicationMac.Core.PresentConfirmationAlert(
						String.Format(Resources.StrOverwriteFileMessage, pFileName)
					);
			}
			return true;
		}

		bool IsOpen(string pPath)
		{
			var docs = Redline.Core.Documents;
			var open = false;
			// The static Equals compares the two paths as strings, so the match is exact and
			// case-sensitive. The loop does not stop at a match, but at most one alert is shown.
			foreach(var doc in docs)
			{
				if(Equals(pPath, doc.FullFileName))
				{
					open = true;
				}
			}
			if (open)
			{
				_presentAlertViewAction (Resources.StrNeedToCloseTitle,
					string.Format (Resources.StrOverwriteDocumentMessage, pPath),
					Resources.StrOk);
			}

			return open;
		}

		void ActivateFile(string pPath )
		{
			var openResult = new Documents.DocumentOpenResultEnu();
			Redline.Core.Documents.Open(pPath , false, ref openResult, true);
			// Any result other than docOpenOK shows an error alert naming the path.
			if(openResult != Documents.DocumentOpenResultEnu.docOpenOK)
			{
				_presentAlertViewAction (Resources.StrErrorOpeningDocumentTitle,
					Resources.StrOverwriteDocumentMessage + " \"" + pPath + "\" ",
					Resources.StrOk);
			}
		}

		internal bool DeleteAfterExtractControl()
		{
			// The delete option is offered only when the document has more than one page and the
			// range is not All; with one page, or with the All range, every page would be removed.
			return CurrentPageCount > 1 && this.RangeType != PageRangeViewModel.RangeTypeEnum.All;
		}

	}
}
