using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;

namespace ValviDor.Model.PDF.Core
{
	/// <summary>
	/// What comparing documents needs of the PDF side: the open documents by name, documents
	/// opened from a path (asking for a password through the given handler), the graphics factory
	/// pages are rasterised with, and copies of documents to write the result into. A cloud
	/// document (of the given remote type) is copied through the given save-as function.
	/// </summary>
	public class CompareDocsServiceAPI
	{
		private readonly Documents _documents;
		private readonly Documents _background;
		private readonly HandlerPromptPassword _promptPassword;
		private readonly Func<Document, string, bool> _saveRemoteDocumentAs;
		private readonly Type _remoteDocumentType;

		public CompareDocsServiceAPI(Documents pDocuments, IFileSourceFactory pFileSourceFactory, IPDFGraphicsFactory pGraphicsFactory,
			IMainThreadInvoker pMainThreadInvoker, HandlerPromptPassword pPromptPassword,
			Func<Document, string, bool> pSaveRemoteDocumentAs, Type pRemoteDocumentType)
		{
			_documents = pDocuments;
			_background = new Documents(pDocuments.GlobalPDFRes);
			FileSourceFactory = pFileSourceFactory;
			GraphicsFactory = pGraphicsFactory;
			MainThreadInvoker = pMainThreadInvoker;
			_promptPassword = pPromptPassword;
			_saveRemoteDocumentAs = pSaveRemoteDocumentAs;
			_remoteDocumentType = pRemoteDocumentType;
		}

		public IFileSourceFactory FileSourceFactory { get; private set; }

		public IPDFGraphicsFactory GraphicsFactory { get; private set; }

		public IMainThreadInvoker MainThreadInvoker { get; private set; }

		public IList<string> GetOpenDocumentNames()
		{
			return _documents.Select(d => d.FileName).ToList();
		}

		/// <summary>
		/// The open document of that name or path; otherwise the file at that path, opened in the
		/// background (in a collection of its own, which the program does not show). Null when there is neither.
		/// </summary>
		public Document GetDocument(string pNameOrPath)
		{
			if (string.IsNullOrEmpty(pNameOrPath))
			{
				return null;
			}
			Document open = _documents.FirstOrDefault(d => d.FileName == pNameOrPath || d.FullFileName == pNameOrPath);
			if (open != null || !File.Exists(pNameOrPath))
			{
				return open;
			}
			Documents.DocumentOpenResultEnu result;
			_background.OnPromptPassword += _promptPassword;
			try
			{
				Document document = _background.Open(pNameOrPath, true, out result, false);
				return result == Documents.DocumentOpenResultEnu.Open ? document : null;
			}
			finally
			{
				_background.OnPromptPassword -= _promptPassword;
			}
		}

		public int GetPageCount(string pNameOrPath)
		{
			Document document = GetDocument(pNameOrPath);
			return document == null ? 0 : document.Pages.Count;
		}

		/// <summary>
		/// Writes a copy of the document to the path; false when it could not. A document open
		/// from that path (an earlier result) is closed first, unsaved, as its file is replaced.
		/// </summary>
		public bool CopyDocument(Document pDocument, string pPath)
		{
			_documents.Close(_documents.FirstOrDefault(d => d.FullFileName == pPath), false);
			if (pDocument.RemoteDocument != null && _remoteDocumentType != null && _remoteDocumentType.IsInstanceOfType(pDocument.RemoteDocument))
			{
				return _saveRemoteDocumentAs(pDocument, pPath);
			}
			if (!File.Exists(pDocument.FullFileName))
			{
				return false;
			}
			File.Copy(pDocument.FullFileName, pPath, true);
			return true;
		}

		/// <summary>
		/// Opens the file as the active document.
		/// </summary>
		public Document OpenAndActivate(string pPath)
		{
			Documents.DocumentOpenResultEnu result;
			Document document = _documents.Open(pPath, false, out result, true);
			return result == Documents.DocumentOpenResultEnu.Open ? document : null;
		}
	}
}
