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

		/// <summary>A document of the file; an encrypted file that its empty open password does not open stays locked
		/// (no pages) until Unlock is given its password.</summary>
		internal static Document FromFile (Documents pDocuments, string pPath)
		{
			var doc = new Document (pDocuments, Path.GetFullPath (pPath));
			var bytes = File.ReadAllBytes (pPath);
			var text = System.Text.Encoding.Latin1.GetString (bytes);
			doc.m_oFileSecurity = StandardSecurity.Read (text, n => System.Text.RegularExpressions.Regex.Match (text, @"(?<!\d)" + n + @"\s+\d+\s+obj\b(.*?)\bendobj",
				System.Text.RegularExpressions.RegexOptions.Singleline).Groups [1].Value);
			if (doc.m_oFileSecurity == null)
				doc.Read (bytes);
			else {
				doc.m_oLockedBytes = bytes;
				doc.Unlock (string.Empty);
			}
			return doc;
		}

		StandardSecurity m_oFileSecurity;
		byte[] m_oLockedBytes;
		bool m_bOwnerPasswordUnknown;

		/// <summary>An encrypted file not opened yet: its password is wanted.</summary>
		internal bool Locked => m_oLockedBytes != null;

		/// <summary>Opens a locked file's content with its open or permissions password: the permissions password gives
		/// every permission, the open password those the file allows; false (still locked) for another password.</summary>
		internal bool Unlock (string pPassword)
		{
			var key = m_oFileSecurity.Check (pPassword, out bool owner, out string user);
			if (!Locked || key == null)
				return false;
			m_oFileSecurity.Key = key;
			m_sUserPassword = user;
			m_sOwnerPassword = owner ? pPassword : null;
			m_bOwnerPasswordUnknown = !owner && m_oFileSecurity.HasOwnPermissionsPassword (user);
			DocSecurityFlags = owner || !m_bOwnerPasswordUnknown ? new DocSecurityFlags () : m_oFileSecurity.Flags;
			Security = m_oFileSecurity;
			Read (m_oLockedBytes, m_oFileSecurity);
			m_oLockedBytes = null;
			return true;
		}

		/// <summary>Adds the pages (with their labels and annotations), the outline and the information entries of a PDF file's bytes.</summary>
		internal void Read (byte[] pBytes, StandardSecurity pSecurity = null)
		{
			var pages = PdfFileReader.ReadPages (pBytes, out var objects, pSecurity);
			var labels = PdfFileReader.ReadPageLabels (objects, pages.Count);
			var layers = new Dictionary<string, Mirilix.PDF.OptionalContent.OCGroup> ();
			List<(string Number, string Parent)> order;
			foreach (var (number, name, visible, locked) in PdfFileReader.ReadLayers (objects, out order)) {
				var group = layers [number] = new Mirilix.PDF.OptionalContent.OCGroup (name) { Visible = visible, Locked = locked };
				DocCatalog.OCProperties ??= new Mirilix.PDF.OptionalContent.OCProperties ();
				DocCatalog.OCProperties.GetOCGroups ().Add (group);
			}
			// the layer order, each entry in the one it is nested under
			var entries = new Dictionary<string, Mirilix.PDF.OptionalContent.OCOrder> ();
			foreach (var (number, parent) in order)
				if (layers.TryGetValue (number, out var group) && !entries.ContainsKey (number))
					(parent != null && entries.TryGetValue (parent, out var above) ? above : DocCatalog.OCProperties.DefaultConfiguration.Order).Children.Add (entries [number] = new Mirilix.PDF.OptionalContent.OCOrder { OCGroup = group });
			var read = new Dictionary<string, Annotation> ();
			var replies = new List<(Annotation Reply, string Irt)> ();
			var links = new List<(AnnotationHyperlink Link, string Number)> ();
			// a measurement's scale and depth unit, its measure shared with the page's view port that shares it in the file (read
			// first), else a copy of its own
			var measures = new Dictionary<string, Mirilix.PDF.Measurement.Measure> ();
			Annotation Measured (Annotation pAnnotation, string pNumber)
			{
				if (pAnnotation is AnnotationMarkup markup && PdfFileReader.ReadMeasure (objects [pNumber], objects, measures) is Mirilix.PDF.Measurement.Measure measure) {
					markup.Measure = measure;
					markup.DepthUnit = PdfFileReader.ReadUnit (objects [pNumber], "BBDepthUnit");
				}
				return pAnnotation;
			}
			for (int i = 0; i < pages.Count; i++) {
				var page = new Page (this, pages [i].Box) { Rotate = pages [i].Rotate, OwnContent = PdfFileReader.ReadContent (pages [i].Body, objects) };
				DocCatalog.Pages.Add (page);
				if (labels [i] != null)
					page.SetPageLabel (labels [i]);
				foreach (var (name, rect, measure, whole) in PdfFileReader.ReadViewPorts (pages [i].Body, objects, measures)) {
					var port = new ViewPort { Name = name, Rect = rect, Measure = measure };
					if (whole)
						page.ViewPortWholePage = port;
					else
						page.ViewPorts.Add (port);
				}
				foreach (var (type, data, layer, states, modified, created, number, irt) in PdfFileReader.ReadAnnotations (pages [i].Body, objects)) {
					var annotation = read [number] = Measured (Dated (page.Annotations.Add (type, data, false, false), modified, created), number);
					if (irt != null)
						replies.Add ((annotation, irt));
					if (annotation is AnnotationHyperlink link)
						links.Add ((link, number));
					if (annotation is AnnotationTextMarkup text && text.QuadRects.Count == 0)
						text.QuadRects.AddRange (PdfFileReader.ReadQuadPoints (objects [number]));
					if (annotation != null && layer != null && layers.TryGetValue (layer, out var group))
						annotation.OptionalContentGroup = group;
					if (annotation is AnnotationMarkup markup && states != null)
						foreach (var fields in states.Split ('\n').Select (line => line.Split ('\t', 3))) {
							var state = fields [0].Split ('=', 2);
							markup.AddState (state [0], state [1]);
							markup.StateLatest.ModDate = PdfFileReader.Date (fields [1]).Value;
							markup.StateLatest.Title = fields [2].Length > 0 ? fields [2] : null;
						}
				}
				page.HeaderFooterXML = PdfFileReader.TextOf (pages [i].Body, "BBHeaderFooter");
				page.Flattened = PdfFileReader.ReadAnnotations (pages [i].Body, objects, "BBFlattened")
					.Select (a => Measured (Dated (PageAnnotations.FromData (a.Type, a.Data), a.Modified, a.Created), a.Number)).Where (a => a != null).ToList ();
			}
			// each link's action (/A), once the pages it may go to are read; the pages' object numbers, which the outline's items name too
			var pageNumbers = pages.Select (p => p.Number).ToList ();
			foreach (var (link, number) in links)
				link.ActionClick = PdfFileReader.ReadAction (objects [number], this, pageNumbers);
			// each reply answers the markup its /IRT names
			foreach (var (reply, irt) in replies)
				if (reply is AnnotationMarkup markup && read.TryGetValue (irt, out var to) && to is AnnotationMarkup parent)
					parent.AttachReply (markup);
			string columns = PdfFileReader.TextOf (PdfFileReader.Catalog (objects) ?? "", "BBColumns");
			if (columns != null)
				DocCatalog.CreateBSIColumns ().LoadFromXml (System.Xml.Linq.XElement.Parse (columns));
			// the information dictionary: its standard entries, and the document's custom ones
			foreach (var kv in PdfFileReader.ReadInfo (pBytes, objects))
				if (Array.IndexOf (new [] { "Title", "Author", "Subject", "Keywords", "Creator", "Producer", "CreationDate", "ModDate", "Trapped" }, kv.Key) >= 0)
					DocumentInfo.SetInfo (kv.Key, kv.Value);
				else
					DocumentInfo.SetCustomInfo (kv.Key, kv.Value);
			var outline = PdfFileReader.ReadOutline (objects, pageNumbers);
			if (outline.Count > 0)
				AddOutlineItems (this, DocCatalog.CreateOutline (), outline);
		}

		/// <summary>The annotation read with the dates its file gave it (modified; a markup's creation).</summary>
		static Annotation Dated (Annotation pAnnotation, DateTime? pModified, DateTime? pCreated)
		{
			if (pAnnotation != null && pModified != null)
				pAnnotation.ModDate = pModified.Value;
			if (pAnnotation is AnnotationMarkup markup && pCreated != null)
				markup.CreationDate = pCreated.Value;
			return pAnnotation;
		}

		static void AddOutlineItems (Document pDocument, Mirilix.PDF.Outlines.Outline pParent, List<(string Title, int Page, int Flags, float[] Color, object Children)> pItems)
		{
			foreach (var (title, page, flags, color, children) in pItems) {
				var go = new Mirilix.PDF.Actions.ActionGoTo (pDocument);
				if (page >= 0)
					go.EditFit (pDocument.Pages [page]);
				var item = pParent.AddBookmarkItem (title, page >= 0 ? go : null);
				item.Flags = (Mirilix.Types.Core.Enums.OutlineItemFlagEnu) (flags & 3);
				if (color != null)
					item.Color = BBColor.FromArgb (255, (int) Math.Round (color [0] * 255), (int) Math.Round (color [1] * 255), (int) Math.Round (color [2] * 255));
				AddOutlineItems (pDocument, item, (List<(string, int, int, float[], object)>) children);
			}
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
		/// <summary>The document's path as callers read and set it: the full path of an opened or saved file, the name alone for a new one.</summary>
		public string FileName { get => m_sFullFileName; set => m_sFullFileName = value; }
		public string BaseFileName => Path.GetFileNameWithoutExtension (m_sFullFileName ?? string.Empty);
		public string LocalFileName { get => m_sLocalFileName ?? m_sFullFileName; set => m_sLocalFileName = value; }
		string m_sLocalFileName;

		public bool IsTemp { get; set; }
		/// <summary>For a new document not yet announced: whether it is to be activated when it is.</summary>
		internal bool? PendingOpen { get; set; }
		/// <summary>Whether the documents have told of it (OnDocOpen).</summary>
		internal bool Announced { get; set; }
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

		// Transactions: one started at depth zero keeps the document's state before it, and when it ends, the state
		// after it, which its item carries (as the PDF that saving writes) for the recovery journal.
		public bool InTransaction => m_oTransactions.Count > 0;
		public string TransactionText => m_oTransactions.Count > 0 ? m_oTransactions.Peek ().Text : string.Empty;
		public bool IsInUndoRedo { get; set; }

		public DocumentTransaction TransactionStart (string pText) => TransactionStart (pText, DocTransRebuildEnum.Default, null);
		public DocumentTransaction TransactionStart (string pText, DocTransRebuildEnum pRebuild) => TransactionStart (pText, pRebuild, null);
		public DocumentTransaction TransactionStart (string pText, DocTransRebuildEnum pRebuild, object pData)
		{
			var t = new DocumentTransaction (pText ?? string.Empty, pRebuild) { Document = this };
			if (m_oTransactions.Count == 0)
				t.Before = DocumentState.Take (this);
			m_oTransactions.Push (t);
			return t;
		}

		public void TransactionEnd () => TransactionEnd (null, (object) null);

		/// <summary>Drops the transaction; with pRollback, one at depth zero puts back the state it started from.</summary>
		public void TransactionCancel (bool pRollback)
		{
			if (m_oTransactions.Count == 0)
				return;
			var t = m_oTransactions.Pop ();
			if (pRollback && m_oTransactions.Count == 0)
				t.Before?.Restore (this);
		}

		/// <summary>All annotations of all pages.</summary>
		public DocumentAnnotations Annotations => new DocumentAnnotations (this, Pages.SelectMany (p => p.Annotations));

		/// <summary>Writes the document to its file as a PDF (see PdfFileWriter for what is kept).</summary>
		public bool Save ()
		{
			Documents?.RaiseDocSave (this);
			if (string.IsNullOrEmpty (m_sFullFileName))
				return false;
			PdfFileWriter.Write (this, m_sFullFileName);
			IsDirty = false;
			IsNew = false;
			Documents?.RaiseDocSaved (this);
			return true;
		}

		public bool Save (SaveTypeEnum pSaveType, int pVersion) => Save ();

		/// <summary>Writes the document to the new path, which becomes the document's file.</summary>
		public bool SaveAs (string pPath)
		{
			if (string.IsNullOrEmpty (pPath))
				return false;
			Documents?.RaiseDocSave (this);
			PdfFileWriter.Write (this, pPath);
			m_sFullFileName = pPath;
			m_sLocalFileName = null;
			IsDirty = false;
			IsNew = false;
			IsTemp = false;
			Documents?.RaiseDocSaved (this);
			return true;
		}

		/// <summary>Writes a copy of the document to the path; the document keeps its own file. Its streams are
		/// Flate-compressed when the save type optimizes (Publish As Compressed), else plain.</summary>
		public bool SaveAsTempFile (string pPath, SaveTypeEnum pSaveType = SaveTypeEnum.FULL)
		{
			if (string.IsNullOrEmpty (pPath))
				return false;
			PdfFileWriter.Write (this, pPath, pSaveType == SaveTypeEnum.OptimizeObjectStreams);
			return true;
		}

		public override string ToString () => Path.GetFileName (m_sFullFileName ?? string.Empty);
	}
}
