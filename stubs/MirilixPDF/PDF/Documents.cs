// Stand-in for the PDF engine: Documents, the open documents and the events raised about them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;

namespace Mirilix.PDF
{
	public partial class Documents : IEnumerable<Document>
	{
		public enum DocumentOpenResultEnu
		{
			None, NONE = None, NotDeterminedYet,
			// Callers name success, failure by password and cancelling under several names: each set is one value.
			Open, Ok = Open, docOpenOK = Open, Success = Open, Successful = Open, DOR_Succeeded = Open,
			AlreadyOpen, BadPassword, DOR_WasPasswordError = BadPassword, Cancelled, CANCELLED = Cancelled, NotFound, Error, Failed, Invalid
		}

		readonly List<Document> m_oDocuments = new List<Document> ();

		/// <summary>Without a shared resource store given, the documents keep their own.</summary>
		public Documents (Mirilix.PDF.Util.GlobalPDFRes pGlobalPDFRes) { GlobalPDFRes = pGlobalPDFRes ?? new Mirilix.PDF.Util.GlobalPDFRes (); }

		public event HandlerDocumentBool OnDocOpen;
		public event HandlerDocument OnDocOpened;
		public event HandlerDocument OnDocClose;
		public event HandlerDocumentBool OnDocClosed;
		public event HandlerDocument OnDocSave;
		public event HandlerDocument OnDocSaved;
		public event HandlerDocument OnDocDirty;
		public event HandlerDocument OnDocUnloaded;
		public event HandlerDocument OnBeforeDocUnload;
		public event HandlerDocument OnDocReactivate;
		public event HandlerDocumentString OnDocError;
		public event HandlerDocumentProgress OnProgressDoc;
		public event HandlerDocumentProgress OnProgressReset;
		public event HandlerPageProgress OnProgressLoad;
		public event HandlerPageProgress OnProgressDraw;
		public event HandlerPage OnPageRotate;
		public event HandlerPage OnPageLoaded;
		public event HandlerPage OnPageLoading;
		public event HandlerPageBool OnPageUnloaded;
		public event HandlerPage OnPageDraw;
		public event HandlerAnnotation OnAnnotationBeforeUpdate;
		public event HandlerAnnotation OnAnnotationAdd;
		public event HandlerAnnotation OnAnnotationUpdate;
		public event HandlerAnnotation OnAnnotationDelete;
		public event HandlerAnnotation OnAnnotationGroup;
		public event HandlerAnnotations OnAnnotationUngroup;
		public event HandlerAnnotation OnAnnotationParentUpdate;
		public event HandlerDocumentStringBool OnBatchAnnotationBegin;
		public event HandlerDocument OnBatchAnnotationEnd;
		public event HandlerDocumentBool OnSequencesUpdated;
		public event Action<Mirilix.PDF.Sequences.BSISequenceItem> OnSequenceUpdated;
		public event Action<AAction, Mirilix.PDF.JavaScript.JavaScriptEvent, bool> OnAction;

		public int Count => m_oDocuments.Count;
		public Document this [int i] => m_oDocuments [i];
		public bool Contains (Document pDocument) => m_oDocuments.Contains (pDocument);
		public IEnumerator<Document> GetEnumerator () => m_oDocuments.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();

		/// <summary>Opens a PDF file: the document's pages come from the file's page tree; a source given is its DMSDocument.</summary>
		public Document Open (string pPath, bool pReadOnly, out DocumentOpenResultEnu pResult, bool pActivate = true, object pCloudDocument = null, Mirilix.PDF.Dependencies.IDocumentSource pSource = null)
		{
			var existing = m_oDocuments.FirstOrDefault (d => string.Equals (d.FullFileName, pPath, StringComparison.Ordinal));
			if (existing != null) {
				if (pActivate)
					Announce (existing);
				pResult = DocumentOpenResultEnu.Open;
				return existing;
			}
			if (!File.Exists (pPath)) {
				pResult = DocumentOpenResultEnu.NotFound;
				return null;
			}
			if (!PdfFileReader.IsPdf (pPath)) {
				pResult = DocumentOpenResultEnu.Invalid;
				return null;
			}
			Document doc;
			try {
				doc = Document.FromFile (this, pPath);
			} catch (NotSupportedException) {
				// encrypted by a security handler or revision the stand-in does not read
				pResult = DocumentOpenResultEnu.Invalid;
				return null;
			}
			if (doc.Locked) {
				// the open password, asked for through the prompt; a cancelled prompt or none opens nothing
				var args = new PromptPasswordEventArgs { CancelLoad = true };
				OnPromptPassword?.Invoke (doc, args);
				if (args.CancelLoad || !doc.Unlock (args.Password)) {
					pResult = OnPromptPassword == null ? DocumentOpenResultEnu.BadPassword : DocumentOpenResultEnu.Cancelled;
					return null;
				}
			}
			doc.ReadOnly = pReadOnly;
			doc.DMSDocument = pSource;
			m_oDocuments.Add (doc);
			Announce (doc);
			pResult = DocumentOpenResultEnu.Open;
			return doc;
		}

		public Document Open (string pPath, out DocumentOpenResultEnu pResult) => Open (pPath, false, out pResult);

		// The forms callers use with the result passed by reference.
		public Document Open (string pPath, bool pReadOnly, ref DocumentOpenResultEnu pResult, bool pActivate)
		{
			var d = Open (pPath, pReadOnly, out var r, pActivate);
			pResult = r;
			return d;
		}

		public Document Open (string pPath, bool pReadOnly, ref DocumentOpenResultEnu pResult, object pSource) => Open (pPath, pReadOnly, ref pResult, true);

		public Document Open (string pPath, bool pReadOnly, ref DocumentOpenResultEnu pResult, bool pActivate, object pSource, object pCloudDocument)
			=> Open (pPath, pReadOnly, out pResult, pActivate, pCloudDocument, pSource as Mirilix.PDF.Dependencies.IDocumentSource);

		/// <summary>A new document that is not yet on disk; it starts with no pages, and is announced (OnDocOpen,
		/// OnDocOpened) once the caller has given it pages (the first Pages.Insert of a document, or the end of the
		/// transaction that inserted them) on the main thread, when pActivate; one built off it, when activated.</summary>
		public Document CreateNewDocument (string pFileName, bool pActivate)
		{
			var doc = new Document (this, pFileName) { IsNew = true, PendingOpen = pActivate };
			m_oDocuments.Add (doc);
			return doc;
		}

		/// <summary>Announces a new document to be activated once its pages exist and no transaction is open on it, on the
		/// main thread: one built on a worker (Overlay Pages' result) is told of when the program activates it
		/// (ActivateNewDocument), on the thread the activation runs on.</summary>
		internal void AnnounceNewDocument (Document pDocument)
		{
			if (pDocument.PendingOpen == true && pDocument.Pages.Count > 0 && !pDocument.InTransaction && global::Foundation.NSThread.IsMain)
				Announce (pDocument);
		}

		/// <summary>Tells of a document the program is to show (OnDocOpen, OnDocOpened), once: one opened is shown,
		/// activated or not; one made without activation is told of when it is activated.</summary>
		void Announce (Document pDocument)
		{
			if (pDocument.Announced)
				return;
			pDocument.PendingOpen = null;
			pDocument.Announced = true;
			OnDocOpen?.Invoke (pDocument, true);
			OnDocOpened?.Invoke (pDocument);
		}

		/// <summary>A scratch document with one blank letter-size page.</summary>
		public Document CreateTempDocument (string pFileName)
		{
			var doc = new Document (this, pFileName) { IsTemp = true, IsNew = true };
			doc.Pages.Add (new Page (doc, 612, 792));
			return doc;
		}

		public void ActivateNewDocument (Document pDocument)
		{
			if (pDocument == null)
				return;
			if (!m_oDocuments.Contains (pDocument))
				m_oDocuments.Add (pDocument);
			Announce (pDocument);
		}

		public void Close (Document pDocument, bool pSave)
		{
			if (pDocument == null || !m_oDocuments.Contains (pDocument))
				return;
			OnDocClose?.Invoke (pDocument);
			if (pSave)
				pDocument.Save ();
			m_oDocuments.Remove (pDocument);
			OnDocClosed?.Invoke (pDocument, pSave);
		}

		public bool CloseAll (bool pSave, bool pPrompt)
		{
			foreach (var d in m_oDocuments.ToList ())
				Close (d, pSave);
			return true;
		}

		internal void RaiseProgressDoc (Document d, float pProgress, int pProgressID) => OnProgressDoc?.Invoke (d, pProgress, pProgressID);
		internal void RaiseDocSave (Document d) => OnDocSave?.Invoke (d);
		internal void RaiseDocSaved (Document d) { OnDocSaved?.Invoke (d); d.RaiseOwnDocSaved (); }
		internal void RaiseDocDirty (Document d) { OnDocDirty?.Invoke (d); d.RaiseOwnDocDirty (); }
		internal void RaiseDocError (Document d, string s) => OnDocError?.Invoke (d, s);
		internal void RaisePageRotate (Page p) => OnPageRotate?.Invoke (p);
		internal void RaiseAnnotationBeforeUpdate (Annotation a) => OnAnnotationBeforeUpdate?.Invoke (a);
		internal void RaiseAnnotationAdd (Annotation a) => OnAnnotationAdd?.Invoke (a);
		internal void RaiseAnnotationUpdate (Annotation a) => OnAnnotationUpdate?.Invoke (a);
		internal void RaiseAnnotationDelete (Annotation a) => OnAnnotationDelete?.Invoke (a);
		internal void RaiseAnnotationGroup (Annotation a) => OnAnnotationGroup?.Invoke (a);
		internal void RaiseAnnotationUngroup (List<Annotation> a) => OnAnnotationUngroup?.Invoke (a);
		internal void RaiseAnnotationParentUpdate (Annotation a) => OnAnnotationParentUpdate?.Invoke (a);
		internal void RaiseBatchBegin (Document d, string s, bool b) => OnBatchAnnotationBegin?.Invoke (d, s, b);
		internal void RaiseBatchEnd (Document d) => OnBatchAnnotationEnd?.Invoke (d);
		internal void RaiseAction (AAction a, object e, bool b) => OnAction?.Invoke (a, e as Mirilix.PDF.JavaScript.JavaScriptEvent, b);
	}
}

/// <summary>The two-argument Open that callers call with the result passed by reference: C# cannot overload the instance method on ref against out, so this form is an extension, in the global namespace so that every caller sees it.</summary>
public static class DocumentsOpenByReference
{
	public static Mirilix.PDF.Document Open (this Mirilix.PDF.Documents pDocuments, string pPath, ref Mirilix.PDF.Documents.DocumentOpenResultEnu pResult)
		=> pDocuments.Open (pPath, false, ref pResult, true);
}
