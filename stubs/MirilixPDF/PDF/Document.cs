// Stand-in for the PDF engine: Document, a PDF file with its pages, transactions and save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Security;

namespace Mirilix.PDF
{
	public partial class Document
	{
		public enum SaveTypeEnum { SaveTypeSave, FULL, OptimizeObjectStreams, eReduceFileSize }

		string m_sFullFileName;
		readonly Stack<DocumentTransaction> m_oTransactions = new Stack<DocumentTransaction> ();
		readonly List<string> m_oUndo = new List<string> ();
		readonly List<string> m_oRedo = new List<string> ();

		public Document (Documents pDocuments, string pFileName)
		{
			Documents = pDocuments;
			m_sFullFileName = pFileName;
			DocCatalog = new DocCatalog (this);
			DocSecurityFlags = new DocSecurityFlags ();
		}

		/// <summary>A new document that starts with the pages it is given.</summary>
		public Document (Documents pDocuments, string pFileName, IEnumerable<Page> pPages) : this (pDocuments, pFileName)
		{
			foreach (var p in pPages)
				DocCatalog.Pages.Add (p);
		}

		internal static Document FromFile (Documents pDocuments, string pPath)
		{
			var doc = new Document (pDocuments, Path.GetFullPath (pPath));
			foreach (var (box, rotate) in PdfFileReader.ReadPages (pPath)) {
				var page = new Page (doc, box) { Rotate = rotate };
				doc.DocCatalog.Pages.Add (page);
			}
			return doc;
		}

		public Documents Documents { get; }
		public DocCatalog DocCatalog { get; private set; }
		public Pages Pages => DocCatalog.Pages;
		/// <summary>The flags name the document they are set on.</summary>
		public DocSecurityFlags DocSecurityFlags {
			get => m_oSecurityFlags;
			set {
				m_oSecurityFlags = value;
				if (value != null)
					value.Document = this;
			}
		}
		DocSecurityFlags m_oSecurityFlags;

		public string FullFileName { get => m_sFullFileName; set => m_sFullFileName = value; }
		public string FileName => Path.GetFileName (m_sFullFileName ?? string.Empty);
		public string BaseFileName => Path.GetFileNameWithoutExtension (m_sFullFileName ?? string.Empty);
		public string LocalFileName { get => m_sLocalFileName ?? m_sFullFileName; set => m_sLocalFileName = value; }
		string m_sLocalFileName;

		public bool IsTemp { get; set; }
		public bool IsTempRemote { get; set; }
		public bool IsNew { get; set; }
		public bool IsRemote { get; set; }
		public bool ReadOnly { get; set; }
		public Remote.ARemoteDocument RemoteDocument { get; set; }
		public Mirilix.PDF.Dependencies.IDocumentSource DMSDocument { get; set; }
		public object Tag { get; set; }

		bool m_bDirty;
		public bool IsDirty {
			get => m_bDirty;
			set {
				if (m_bDirty == value)
					return;
				m_bDirty = value;
				if (value)
					Documents?.RaiseDocDirty (this);
				OnDocDirtyUpdate?.Invoke (this, value, false);
			}
		}

		// Transactions and undo markers: a transaction started at depth zero becomes one undo step when it ends.
		public bool InTransaction => m_oTransactions.Count > 0;
		public string TransactionText => m_oTransactions.Count > 0 ? m_oTransactions.Peek ().Text : string.Empty;
		public bool IsInUndoRedo { get; set; }
		public bool CanUndo => m_oUndo.Count > 0;
		public bool CanRedo => m_oRedo.Count > 0;

		public DocumentTransaction TransactionStart (string pText) => TransactionStart (pText, DocTransRebuildEnum.Default, null);
		public DocumentTransaction TransactionStart (string pText, DocTransRebuildEnum pRebuild) => TransactionStart (pText, pRebuild, null);
		public DocumentTransaction TransactionStart (string pText, DocTransRebuildEnum pRebuild, object pData)
		{
			var t = new DocumentTransaction (pText ?? string.Empty, pRebuild) { Document = this };
			m_oTransactions.Push (t);
			return t;
		}

		public void TransactionEnd ()
		{
			if (m_oTransactions.Count == 0)
				return;
			var t = m_oTransactions.Pop ();
			if (m_oTransactions.Count == 0) {
				m_oUndo.Add (t.Text);
				m_oRedo.Clear ();
				IsDirty = true;
				Documents?.RaiseDocTransEnd (this, t);
			}
		}

		public void TransactionCancel (bool pRollback)
		{
			if (m_oTransactions.Count > 0)
				m_oTransactions.Pop ();
		}

		public bool Undo ()
		{
			if (m_oUndo.Count == 0)
				return false;
			IsInUndoRedo = true;
			try {
				var t = m_oUndo [m_oUndo.Count - 1];
				m_oUndo.RemoveAt (m_oUndo.Count - 1);
				m_oRedo.Add (t);
			} finally {
				IsInUndoRedo = false;
			}
			return true;
		}

		public bool Redo ()
		{
			if (m_oRedo.Count == 0)
				return false;
			IsInUndoRedo = true;
			try {
				var t = m_oRedo [m_oRedo.Count - 1];
				m_oRedo.RemoveAt (m_oRedo.Count - 1);
				m_oUndo.Add (t);
			} finally {
				IsInUndoRedo = false;
			}
			return true;
		}

		/// <summary>All annotations of all pages.</summary>
		public DocumentAnnotations Annotations => new DocumentAnnotations (this, Pages.SelectMany (p => p.Annotations));

		/// <summary>Writes the document back to its file (the file's bytes are kept as they are: nothing here edits PDF content).</summary>
		public bool Save ()
		{
			Documents?.RaiseDocSave (this);
			if (string.IsNullOrEmpty (m_sFullFileName))
				return false;
			if (!File.Exists (m_sFullFileName))
				File.WriteAllBytes (m_sFullFileName, Array.Empty<byte> ());
			else
				File.SetLastWriteTimeUtc (m_sFullFileName, DateTime.UtcNow);
			IsDirty = false;
			IsNew = false;
			Documents?.RaiseDocSaved (this);
			return true;
		}

		public bool Save (SaveTypeEnum pSaveType, int pVersion) => Save ();

		/// <summary>Copies the document's file to the new path, which becomes the document's file.</summary>
		public bool SaveAs (string pPath)
		{
			if (string.IsNullOrEmpty (pPath))
				return false;
			Documents?.RaiseDocSave (this);
			if (!string.IsNullOrEmpty (m_sFullFileName) && File.Exists (m_sFullFileName)) {
				if (!string.Equals (Path.GetFullPath (m_sFullFileName), Path.GetFullPath (pPath), StringComparison.Ordinal))
					File.Copy (m_sFullFileName, pPath, true);
			} else {
				File.WriteAllBytes (pPath, Array.Empty<byte> ());
			}
			m_sFullFileName = pPath;
			m_sLocalFileName = null;
			IsDirty = false;
			IsNew = false;
			IsTemp = false;
			Documents?.RaiseDocSaved (this);
			return true;
		}

		public bool SaveAsTempFile (string pPath)
		{
			if (string.IsNullOrEmpty (m_sFullFileName) || !File.Exists (m_sFullFileName))
				return false;
			File.Copy (m_sFullFileName, pPath, true);
			return true;
		}

		public override string ToString () => FileName;
	}
}
