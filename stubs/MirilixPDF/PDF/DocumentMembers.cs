// Stand-in for the PDF engine: more of what documents, catalogs, pages and their lists keep and do, as callers use it.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Sequences;

namespace Mirilix.PDF
{
	public delegate void HandlerDocumentTransaction (Document pDocument, DocumentTransaction pTransaction);
	public delegate void HandlerPromptPassword (Document pDocument, Documents.PromptPasswordEventArgs pArgs);

	/// <summary>A finished transaction: its text and the rebuild it asked for.</summary>
	public partial class DocumentTransaction
	{
		public DocumentTransaction (string pText, DocTransRebuildEnum pRebuild) { Text = pText; Rebuild = pRebuild; }
		public string Text { get; internal set; }
		public DocTransRebuildEnum Rebuild { get; }
	}

	/// <summary>The document's information dictionary.</summary>
	public partial class DocumentInfo
	{
		public string Title { get; set; }
		public string Author { get; set; }
		public string Subject { get; set; }
		public Dictionary<string, string> CustomInfo { get; } = new Dictionary<string, string> ();
		public void SetCustomInfo (string pName, string pValue) => CustomInfo [pName] = pValue;
		public void RemoveCustomInfo (string pName) => CustomInfo.Remove (pName);
	}

}

namespace Mirilix.PDF.Annotations.Status
{
	/// <summary>A review state model: its name and the states it allows (the status namespace its callers import).</summary>
	public partial class AStateModel
	{
		public AStateModel (string pName, params string[] pStates) { Name = pName; States = pStates.ToList (); }
		public string Name { get; }
		public List<string> States { get; }
		public string LookupUIText (string pState) => pState;
	}
}

namespace Mirilix.PDF
{
	using Mirilix.PDF.Annotations.Status;

	/// <summary>The document's state models by name; looking up a name not there gives null.</summary>
	public partial class StateModelCollection : IEnumerable<AStateModel>
	{
		readonly Dictionary<string, AStateModel> m_oModels = new Dictionary<string, AStateModel> ();

		public AStateModel this [string pName] {
			get => pName != null && m_oModels.TryGetValue (pName, out var m) ? m : null;
			set => m_oModels [pName] = value;
		}

		public int Count => m_oModels.Count;
		public void Add (AStateModel pModel) => m_oModels [pModel.Name] = pModel;
		public void Clear () => m_oModels.Clear ();

		/// <summary>The state models the PDF format defines, each state list starting with its default state.</summary>
		public void AddStandard ()
		{
			Add (new AStateModel ("Review", "None", "Accepted", "Rejected", "Cancelled", "Completed"));
			Add (new AStateModel ("Marked", "Unmarked", "Marked"));
		}
		public IEnumerator<AStateModel> GetEnumerator () => m_oModels.Values.GetEnumerator ();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	public partial class Documents
	{
		public partial class PromptPasswordEventArgs : EventArgs
		{
			public string Password { get; set; }
			public bool Cancel { get; set; }
		}

		public event HandlerPromptPassword OnPromptPassword;
		public event HandlerDocumentTransaction OnDocTransEnd;
		public event HandlerPage OnAnnotationBeforeAdd;
		public event HandlerAnnotation OnAnnotationBeforeDelete;
		public event HandlerAnnotation OnAnnotationAddCancel;
		public event HandlerDocumentStringBool OnFormFieldBeforeUpdate;
		public event HandlerDocumentString OnFormFieldUpdate;
		public event HandlerRemoteDocument OnRemoteDocumentMarkupLoadComplete;
		/// <summary>A file attachment is to be opened or saved (the stand-in runs no document action that launches one).</summary>
		public event Action<FileAttachment, FileAttachment.FileAttachmentLaunchMode> OnFileAttachmentLaunch;
		/// <summary>A form asks to submit by e-mail: address, CCs, BCCs, subject, contents and the file to attach.</summary>
		public event Action<string, string, string, string, string, string> OnSubmitEmailPost;
		/// <summary>Asked for an extender when a script object is made (none are made: no script runs in the stand-in).</summary>
		public static event Func<Mirilix.PDF.JavaScript.JSObject, Mirilix.PDF.JavaScript.IJSExtender> OnConstructJSExtender;

		public bool IsPreviewDocs { get; set; }
		public Mirilix.PDF.Util.GlobalPDFRes GlobalPDFRes { get; set; }

		/// <summary>The open document of that file, active or not.</summary>
		public Document GetActiveAndInactiveDocument (string pPath) => this.FirstOrDefault (d => string.Equals (d.FullFileName, pPath, StringComparison.Ordinal));

		public void DoDebug (string pKey, string pMessage) => Console.Error.WriteLine (pKey + ": " + pMessage);
		public void DoDebug (string pMessage) => Console.Error.WriteLine (pMessage);

		internal void RaiseDocTransEnd (Document d, DocumentTransaction t) => OnDocTransEnd?.Invoke (d, t);
		internal void RaiseAnnotationBeforeAdd (Page p) => OnAnnotationBeforeAdd?.Invoke (p);
		internal void RaiseAnnotationBeforeDelete (Annotation a) => OnAnnotationBeforeDelete?.Invoke (a);
		internal void RaiseAnnotationAddCancel (Annotation a) => OnAnnotationAddCancel?.Invoke (a);
	}

	public partial class Document
	{
		/// <summary>The name a new document is offered under when it is first saved (an imported image's path, say).</summary>
		public string SuggestedFileName { get; private set; }
		public void SetSuggestedFileName (string pFileName) => SuggestedFileName = pFileName;

		public DocumentInfo DocumentInfo { get; } = new DocumentInfo ();
		public StateModelCollection StateModels { get; } = NewStateModels ();
		static StateModelCollection NewStateModels () { var c = new StateModelCollection (); c.AddStandard (); return c; }
		public Mirilix.PDF.OptionalContent.OCGroup ActiveOCGroup { get; set; }
		public bool IsStamp { get; set; }
		public bool IsPackage { get; set; }
		public bool IsBusy { get; set; }
		public bool Unloaded { get; private set; }
		public bool IsSaveable => !ReadOnly;
		/// <summary>A temporary document, or a file in the program's own temp folders (the engine's and "Mirilix Software").</summary>
		public bool IsTempLocation => IsTemp || !string.IsNullOrEmpty (FullFileName)
			&& new [] { "MirilixPDF", "Mirilix Software" }.Any (f => FullFileName.StartsWith (System.IO.Path.Combine (System.IO.Path.GetTempPath (), f) + "/", StringComparison.Ordinal));
		public bool SecurityEnabled => SecurityUserPasswordSet || SecurityOwnerPasswordSet;
		public bool SecurityUserPasswordSet => !string.IsNullOrEmpty (m_sUserPassword);
		/// <summary>Set too for a file opened with its open password whose permissions password is another.</summary>
		public bool SecurityOwnerPasswordSet => !string.IsNullOrEmpty (m_sOwnerPassword) || m_bOwnerPasswordUnknown;
		string m_sUserPassword, m_sOwnerPassword;

		/// <summary>The security handler saving encrypts the file with: the one the passwords set make, or the one of the
		/// encrypted file opened; null for none.</summary>
		internal Mirilix.PDF.Security.StandardSecurity Security { get; private set; }

		/// <summary>Sets the open (user) and permissions (owner) passwords, none where null or empty, and what the
		/// permissions allow. Saving encrypts the file with them at the level given (see StandardSecurity).</summary>
		public void SetSecurity (string pUserPassword, string pOwnerPassword, Mirilix.PDF.Security.DocSecurityFlags pFlags, Mirilix.PDF.Security.EncryptionLevelEnum pLevel)
		{
			m_sUserPassword = pUserPassword;
			m_sOwnerPassword = pOwnerPassword;
			m_bOwnerPasswordUnknown = false;
			m_oFileSecurity = null;
			DocSecurityFlags = pFlags ?? new Mirilix.PDF.Security.DocSecurityFlags ();
			Security = SecurityEnabled ? Mirilix.PDF.Security.StandardSecurity.Create (pUserPassword, pOwnerPassword, DocSecurityFlags, pLevel) : null;
		}

		public void ResetStateModels () { StateModels.Clear (); StateModels.AddStandard (); }

		/// <summary>Rebuilds every annotation of every page.</summary>
		public void Rebuild ()
		{
			foreach (var a in Annotations.ToList ())
				a.Rebuild ();
		}

		public void DoDirtyUpdate (bool pDirty) { if (pDirty) IsDirty = true; }
		public void SecurityTransactionEventRebuild (bool pIsUndo) { }
		public void SecurityTransactionEventClear (bool pAll) { }
		/// <summary>A document reopened to replay its recovered edits holds changes its file lacks: it is changed.</summary>
		public void RecoverSetup () { IsDirty = true; }
		public void ReleaseDocument () { Unloaded = true; }

		/// <summary>Full access: with no password set, or given the permissions password (the open password where
		/// there is no permissions password). A locked file takes its open password too, as opening it does.</summary>
		public bool Authenticate (string pPassword)
		{
			if (Locked || m_bOwnerPasswordUnknown) {
				bool owner;
				return m_oFileSecurity.Check (pPassword, out owner) != null && (owner || Locked);
			}
			return !SecurityEnabled || pPassword == (SecurityOwnerPasswordSet ? m_sOwnerPassword : m_sUserPassword);
		}

		public void CopyDocDataForExtract (Document pSource, bool pIncludeAnnotations)
		{
			if (pSource == null)
				return;
			foreach (var m in pSource.StateModels)
				StateModels.Add (m);
			foreach (var kv in pSource.DocumentInfo.CustomInfo)
				DocumentInfo.CustomInfo [kv.Key] = kv.Value;
		}
	}

	public partial class DocCatalog
	{
		public BSIColumns BSIColumns { get; private set; }
		public BSISequences BSISequences { get; } = new BSISequences ();
		public List<AnnotationFileAttachment> FileAttachments { get; } = new List<AnnotationFileAttachment> ();
		public Mirilix.PDF.OptionalContent.OCProperties OCProperties { get; set; }
		public bool NeedsRendering { get; set; }

		public BSIColumns CreateBSIColumns () => BSIColumns ??= new BSIColumns ();
		public void ReloadOutline () { }
		public void ReloadSequences () { }
		public void ReloadStatus () { }
		public void LoadData () { }
	}

	public partial class Pages
	{
		/// <summary>Unloads every page's text.</summary>
		public void Unload ()
		{
			foreach (var p in this)
				p.UnloadText ();
		}
	}

	public partial class ViewPort
	{
		public bool Readonly { get; set; }
		public bool IsUntitled => string.IsNullOrEmpty (Name);
		public BBPointF LowerLeftCorner => Rect.BottomLeft;
		public BBPointF UpperRightCorner => Rect.TopRight;
		public void Rebuild () { }
	}

	public partial class Page
	{
		public enum PageStyleEnum { Normal }

		public BBRectangleF TrimBox { get; set; }
		public BBRectangleF BleedBox { get; set; }
		public bool Loaded => true;
		public bool TextLoaded => IsTextLoaded;
		public bool Drawn { get; private set; }
		public bool Disposed { get; private set; }
		public bool IsGenericSelected { get; set; }
		public bool HasUntitledViewports => ViewPorts.Any (v => v.IsUntitled);
		public List<Mirilix.PDF.Spaces.Space> Spaces { get; } = new List<Mirilix.PDF.Spaces.Space> ();

		public BBPointF AddPageOffset (BBPointF pPoint) => new BBPointF (pPoint.X + PageOffset.X, pPoint.Y + PageOffset.Y);

		public ViewPort AddViewport ()
		{
			var v = new ViewPort { Rect = CropBox, Measure = NewMeasure () };
			ViewPorts.Add (v);
			return v;
		}

		/// <summary>A new view port measures 1 in on the page as 1 in until its measure is set.</summary>
		static Measure NewMeasure () => new Measure (1f, new Mirilix.Types.Core.Measurements.MeasureUnit ("in", 72f), 1f, new Mirilix.Types.Core.Measurements.MeasureUnit ("in", 72f), 2);

		public ViewPort AddViewPortWholePage () => ViewPortWholePage = new ViewPort { Name = "Page", Rect = CropBox, Measure = NewMeasure () };
		public void DeleteViewPortWholePage () => ViewPortWholePage = null;
		public bool DeleteViewport (ViewPort pViewPort) => ViewPorts.Remove (pViewPort);

		/// <summary>The measure of the view port that holds the point, or the whole page's.</summary>
		public Measure FindEmbeddedMeasure (BBPointF pPoint)
			=> ViewPorts.FirstOrDefault (v => v.Rect.Contains (pPoint) && v.Measure != null)?.Measure ?? ViewPortWholePage?.Measure;

		public void UpdatePageSetup (BBRectangleF pMediaBox, BBRectangleF pCropBox, BBRectangleF pTrimBox, BBRectangleF pBleedBox, BBRectangleF pArtBox, float pUserUnit, int pRotate, BBPointF pOffset, bool pRebuild)
		{
			MediaBox = pMediaBox; CropBox = pCropBox; TrimBox = pTrimBox; BleedBox = pBleedBox; ArtBox = pArtBox;
			UserUnit = pUserUnit; Rotate = pRotate;
		}

		public void ClearGenericSelections () => IsGenericSelected = false;
		public void DeleteAllHeaderFooters () => HeaderFooterXML = null;

		// Drawing draws nothing; it reports success.
		public bool Draw (APDFGraphics pGraphics, BBRectangleF pRect, int pProgressID, float pScale, float pBaseScale, DrawParams pParams) { Drawn = true; return true; }
		public bool Draw (APDFGraphics pGraphics, int pProgressID, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDim) { Drawn = true; return true; }
		public bool Draw (APDFGraphics pGraphics, BBRectangleF pRect, int pProgressID, int pRotation, float pScale, float pBaseScale, bool pDrawPage, bool pDrawAnnotations) { Drawn = true; return true; }
		public bool Draw (APDFGraphics pGraphics, BBRectangleF pRect, int pProgressID, int pRotation, float pScale, float pBaseScale, bool pDrawPage, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDrawTextSelection, DrawParams pParams) { Drawn = true; return true; }
	}
}

namespace Mirilix.PDF.Annotations
{
	public partial class PageAnnotations
	{
		public List<AnnotationMarkup> Markups => this.OfType<AnnotationMarkup> ().ToList ();

		/// <summary>The topmost annotation drawn at the point, or a callout with a leader there: within a handle's reach of
		/// it (screen points at the scale).</summary>
		public Annotation OverAnnotation (BBPointF pPoint, int pRotation, float pScale, float pBaseScale)
		{
			float reach = ControlPoint.CONTROL_POINT_SELECTION_RADIUS / (pScale > 0 ? pScale : 1f);
			return this.Reverse ().FirstOrDefault (a => !a.Hidden && (a.IsDrawnAt (pPoint, reach)
				|| a is AnnotationFreeText callout && callout.IsOnLeader (pPoint, reach)));
		}

		// Z order: the list's order is the drawing order, first at the back.
		public void BringToFront (IList<Annotation> pAnnotations, bool pInterGroup) => Reorder (pAnnotations, int.MaxValue);
		public void SendToBack (IList<Annotation> pAnnotations, bool pInterGroup) => Reorder (pAnnotations, int.MinValue);
		public void BringForward (IList<Annotation> pAnnotations, bool pInterGroup) => Reorder (pAnnotations, 1);
		public void SendBackward (IList<Annotation> pAnnotations, bool pInterGroup) => Reorder (pAnnotations, -1);

		void Reorder (IList<Annotation> pAnnotations, int pStep)
		{
			if (pAnnotations == null)
				return;
			var items = pStep > 0 ? pAnnotations.Reverse () : pAnnotations;
			foreach (var a in items.ToList ()) {
				int i = m_oItems.IndexOf (a);
				if (i < 0)
					continue;
				m_oItems.RemoveAt (i);
				int to = pStep == int.MaxValue ? m_oItems.Count : pStep == int.MinValue ? 0 : Math.Clamp (i + pStep, 0, m_oItems.Count);
				m_oItems.Insert (to, a);
			}
		}

		public void Draw (APDFGraphics pGraphics, BBRectangleF pClip, int pRotation, float pScale, float pBaseScale, Annotation pOnly, bool pDrawPopups) { }
	}
}
