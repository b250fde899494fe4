/*
 * Watches the file of each open document on disk and, when something other than this app changes
 * it, alerts the user and closes the document without saving. FileChangeResponder subscribes to
 * the document collection's open, close, save and saved events and keeps one FilePresenters per
 * document, registered with NSFileCoordinator. The presenter is removed before a save and
 * recreated after it, so the app writes the file while nothing watches it. The new presenter then
 * takes the saved file's modification date as its baseline. Project documents and remote documents
 * are ignored.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using PDF = Mirilix.PDF;
using Foundation;
using Mac.Common.Application;
using System.Collections.Generic;

namespace Mac.Common
{
	public class FileChangeResponder
	{
		/// <summary>
		/// Presenters currently registered with NSFileCoordinator, one per watched document.
		/// </summary>
		private List<FilePresenters> _presenters;

		public FileChangeResponder()
		{
			_presenters = new List<FilePresenters>();

			Core.Documents.OnDocOpen += Redline_Core_Documents_OnDocOpen;
			Core.Documents.OnDocClosed += Redline_Core_Documents_OnDocClosed;
			Core.Documents.OnDocSave += Redline_Core_Documents_OnDocSave;
			Core.Documents.OnDocSaved += Redline_Core_Documents_OnDocSaved;
		}

		private void Redline_Core_Documents_OnDocSaved(PDF.Document pDocument)
		{
			AddPresenter(pDocument);
		}

		private void Redline_Core_Documents_OnDocSave(PDF.Document pDocument)
		{
			RemovePresenter(pDocument);
		}

		private void Redline_Core_Documents_OnDocClosed(PDF.Document pDocument, bool pBool)
		{
			RemovePresenter(pDocument);
		}

		private void Redline_Core_Documents_OnDocOpen(PDF.Document pDocument, bool pBool)
		{
			AddPresenter(pDocument);
		}

		private void AddPresenter(PDF.Document pDocument)
		{
			var presenter = new FilePresenters(pDocument);
			NSFileCoordinator.AddFilePresenter(presenter);
			_presenters.Add(presenter);
		}

		private void RemovePresenter(PDF.Document pDocument)
		{
			// Matches by document reference and takes the first presenter whose Document is this
			// one.
			var filePresenter = _presenters.Find((FilePresenters presenter) => { return presenter.Document == pDocument; });
			NSFileCoordinator.RemoveFilePresenter(filePresenter);
			_presenters.Remove(filePresenter);
		}
	}

	public class FilePresenters : NSFilePresenter
	{
		private NSOperationQueue _opQueue;
		private NSDate _lastEditedTime;

		public FilePresenters(PDF.Document pDoc)
		{
			Document = pDoc;
			// NSFileCoordinator delivers presenter messages on this queue, so PresentedItemChanged
			// runs off the main thread.
			_opQueue = new NSOperationQueue();
			var attributes = NSFileManager.DefaultManager.GetAttributes(Document.FullFileName);

			if(attributes != null)
			{
				// Baseline modification date. It stays null if the attributes can't be read, and
				// then the first change with a readable date counts as an outside edit.
				_lastEditedTime = attributes.ModificationDate;
			}
		}

		public PDF.Document Document { get; private set; }

		public override NSOperationQueue PesentedItemOperationQueue
		{
			get
			{
				return _opQueue;
			}
		}

		public override NSUrl PresentedItemURL
		{
			get
			{
				return NSUrl.FromFilename(Document.FullFileName);
			}
		}

		public override void PresentedItemChanged()
		{
			var attributes = NSFileManager.DefaultManager.GetAttributes(Document.FullFileName);
			var isCurrentProjectDocument = Document.DMSDocument is ProjectDocumentSource;
			var isCurrentRemoteDocument = Document.RemoteDocument is Mirilix.PDF.Remote.StudioRemoteDocument;

			if(attributes != null && !object.Equals(attributes.ModificationDate, _lastEditedTime) 
				&& !isCurrentRemoteDocument && !isCurrentProjectDocument)
			{
				// The baseline is updated before dispatching, so repeated notifications for the
				// same modification date raise only one alert.
				_lastEditedTime = attributes.ModificationDate;

				// The alert and the close are moved to the main thread because this method runs on
				// the presenter's operation queue.
				MainThreadInvoker.ExecuteOnMainThread(() =>
				{
					AApplicationMac.Core.ShowErrorAlert(Resources.StrFileError, string.Format(Resources.StrFileEditedOutsideRevu, Document.FileName));

					// There shouldn't be any unsaved changes, so any editing was done external to Revu
					// At this point we have no way to save Revu's edits to the external file so we're going to abort the current
					// Revu edits and close the document.
					Document.IsDirty = false;
					Core.Documents.Close(Document, false);
				}, false);
			}
		}
	}
}
