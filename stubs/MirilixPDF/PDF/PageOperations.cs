// Stand-in for the PDF engine: flattening and unflattening markups, overlay layers, drawing loads and a document's temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.OptionalContent;

namespace Mirilix.PDF
{
	/// <summary>Which markups flattening melts into the page, and whether they can be recovered.</summary>
	public partial class FlattenMarkupOptions
	{
		/// <summary>Three sets, each under the names the callers give it (the Flatten dialog's, the defaults' and the
		/// context menu's).</summary>
		public enum MarkupSetEnum { All, MS_AllMarkups = All, FlattenAll = All, ExcludeFiltered, filtered = ExcludeFiltered, OnlyFlattenSelected, SelectedMarkups = OnlyFlattenSelected, SELECTED = OnlyFlattenSelected }

		public FlattenMarkupOptions (Documents pDocuments, bool pMakeRecoverable) : this (pDocuments, pMakeRecoverable, true) { }

		/// <summary>pAllTypes sets every markup type flag.</summary>
		public FlattenMarkupOptions (Documents pDocuments, bool pMakeRecoverable, bool pAllTypes)
		{
			Documents = pDocuments;
			MakeRecoverable = pMakeRecoverable;
			FlattenBBImage = FlattenCircle = FlattenTextStamp = FlattenSnapshot = FlattenTextMarkup = FlattenFreeText = FlattenInk = pAllTypes;
			FlattenFileAttachment = FlattenFlag = FlattenLine = FlattenMeasureArea = FlattenPolyLine = FlattenPolygon = FlattenCloud9 = pAllTypes;
			FlattenGroups = FlattenSquare = FlattenTextNote = pAllTypes;
		}

		public Documents Documents { get; }
		public bool MakeRecoverable { get; set; }
		public MarkupSetEnum MarkupSet { get; set; }
		public bool FlattenBBImage { get; set; }
		public bool FlattenCircle { get; set; }
		public bool FlattenTextStamp { get; set; }
		public bool FlattenSnapshot { get; set; }
		public bool FlattenTextMarkup { get; set; }
		public bool FlattenFreeText { get; set; }
		public bool FlattenInk { get; set; }
		public bool FlattenFileAttachment { get; set; }
		public bool FlattenFlag { get; set; }
		public bool FlattenLine { get; set; }
		public bool FlattenMeasureArea { get; set; }
		public bool FlattenPolyLine { get; set; }
		public bool FlattenPolygon { get; set; }
		public bool FlattenCloud9 { get; set; }
		public bool FlattenGroups { get; set; }
		public bool FlattenSquare { get; set; }
		public bool FlattenTextNote { get; set; }
		public bool FlattenFormFields { get; set; }
		public bool Flatten3D { get; set; }

		/// <summary>The markups a selected set flattens.</summary>
		public List<Annotation> SelectedAnnots { get; set; }
		/// <summary>Instance IDs of sequences whose markups are flattened with the chosen ones.</summary>
		public HashSet<string> Sequences { get; set; }

		/// <summary>True when the annotation is a markup of the chosen set whose type is ticked: a selected set takes the selected
		/// markups, a filtered set skips filtered-out ones; markups of the listed sequences always count.</summary>
		public bool CheckAnnotation (Annotation pAnnotation, object pContext = null)
		{
			var markup = pAnnotation as AnnotationMarkup;
			if (markup == null)
				return false;
			if (markup.Sequence != null && Sequences != null && Sequences.Contains (markup.Sequence.InstanceID))
				return true;
			if (!IsTypeTicked (markup))
				return false;
			switch (MarkupSet) {
			case MarkupSetEnum.ExcludeFiltered:
				return !markup.Filtered;
			case MarkupSetEnum.OnlyFlattenSelected:
				return SelectedAnnots != null && SelectedAnnots.Contains (markup);
			default:
				return true;
			}
		}

		/// <summary>The flag of the markup's type (a grouped markup's is Groups); a kind no flag names is always ticked.</summary>
		bool IsTypeTicked (AnnotationMarkup pMarkup)
		{
			if (pMarkup.IsGrouped)
				return FlattenGroups;
			switch (pMarkup) {
			case AnnotationBRXStamp stamp: return stamp.Snapshot ? FlattenSnapshot : FlattenTextStamp;
			case AnnotationBBImage: return FlattenBBImage;
			case AnnotationCircle or AnnotationArc or AnnotationMeasureRadius: return FlattenCircle; // a circle's arc, a circle measured
			case AnnotationSquare: return FlattenSquare;
			case AnnotationTextMarkup or AnnotationCaret: return FlattenTextMarkup;
			case AnnotationFreeText text: return text.FreeTextType is AnnotationFreeText.FreeTextTypeEnu.Flag or AnnotationFreeText.FreeTextTypeEnu.BBFlag ? FlattenFlag
				: text.Cloud9Friend != null ? FlattenCloud9 : FlattenFreeText;
			case AnnotationInk: return FlattenInk;
			case AnnotationFileAttachment: return FlattenFileAttachment;
			case AnnotationText: return FlattenTextNote;
			case AnnotationMeasureArea: return FlattenMeasureArea;
			case AnnotationPolygon polygon: return polygon.Cloud9Friend != null ? FlattenCloud9 : FlattenPolygon;
			case AnnotationLine: return FlattenLine;
			case AnnotationPolyline: return FlattenPolyLine;
			default: return true;
			}
		}
	}

	/// <summary>A source document's pages that an overlay inserts as layers.</summary>
	public interface IInsertLayerData
	{
		Document Document { get; }
		List<int> Pages { get; }
		string GetLayerName (bool pUseFileNameAsLayerName, int pPageIndex);
		/// <summary>Where the source page goes on the base page (the base's page given): the matrix from its space to the base page's.</summary>
		BBMatrix BuildTransform (IInsertLayerData pBase, int pBasePageIndex, int pPageIndex, bool pAddToActivePage);
	}

	/// <summary>What a page needs to be drawn once its content is loaded.</summary>
	public partial class PageDrawInfo
	{
		public PageDrawInfo (Page pPage, IPDFGraphicsFactory pGraphicsFactory, int pProgressID)
		{
			Page = pPage; GraphicsFactory = pGraphicsFactory; ProgressID = pProgressID;
		}

		public Page Page { get; }
		public IPDFGraphicsFactory GraphicsFactory { get; }
		public int ProgressID { get; }
	}

	public partial class Page
	{
		// Markups flattened recoverably, by the ID they were flattened under, so unflattening can give them back.
		readonly List<KeyValuePair<int, Annotation>> m_oFlattened = new List<KeyValuePair<int, Annotation>> ();

		public bool FlattenMarkups (FlattenMarkupOptions pOptions, bool pRaiseEvents, int pProgressID, bool pCreateLayer)
			=> FlattenMarkups (pOptions, pRaiseEvents, pProgressID, pCreateLayer, null, null);

		/// <summary>Melts the chosen markups into the page: they leave its annotations (no content is drawn by the stand-in); recoverable ones are kept under the progress ID.</summary>
		public bool FlattenMarkups (FlattenMarkupOptions pOptions, bool pRaiseEvents, int pProgressID, bool pCreateLayer, object pLayer, object pPopup)
		{
			if (pOptions == null)
				return false;
			foreach (var markup in Annotations.Where (a => pOptions.CheckAnnotation (a)).ToList ()) {
				Annotations.Delete (markup);
				if (pOptions.MakeRecoverable)
					m_oFlattened.Add (new KeyValuePair<int, Annotation> (pProgressID, markup));
			}
			return true;
		}

		/// <summary>The markups flattened recoverably, which saving keeps with the page; setting them replaces them.</summary>
		internal List<Annotation> Flattened {
			get => m_oFlattened.Select (kv => kv.Value).ToList ();
			set {
				m_oFlattened.Clear ();
				m_oFlattened.AddRange (value.Select (a => new KeyValuePair<int, Annotation> (-1, a)));
			}
		}

		/// <summary>Gives back the markups this page flattened recoverably (all of them; the ID only tags the run).</summary>
		public bool UnFlattenMarkups (int pID, bool pRaiseEvents, object pLayer)
		{
			foreach (var item in m_oFlattened)
				Annotations.Add (item.Value);
			bool any = m_oFlattened.Count > 0;
			m_oFlattened.Clear ();
			return any;
		}

		/// <summary>The content of pages overlaid on this one (AddPageLayers): each over its box, placed by its matrix, on its layer (or none), behind this page's content or in front.</summary>
		internal List<(OwnContent Content, BBRectangleF Box, BBMatrix Place, OCGroup Layer, bool Behind)> Overlaid { get; } = new List<(OwnContent, BBRectangleF, BBMatrix, OCGroup, bool)> ();

		/// <summary>Adds the source page of the insert data as a layer of this page: its content and markups, on one optional content group per layer name, shared across calls through pOCGroups (a list, empty if none);
		/// without a layer name (merging) the source's markups keep their own layers and its content is on none. Each group used becomes one of this document's layers.</summary>
		public void AddPageLayers (ref List<OCGroup> pOCGroups, IInsertLayerData pBase, IInsertLayerData pData, int pIndex, bool pAddToActivePage, bool pUseFileNameAsLayerName, bool pToBackground, int pProgressID)
		{
			pOCGroups ??= new List<OCGroup> ();
			// a source without a page at pIndex (a shorter layer) adds nothing there
			if (pData?.Document == null || pData.Pages == null || pData.Pages.Count == 0 || pIndex >= pData.Pages.Count)
				return;
			int source = pData.Pages [pIndex < 0 ? 0 : pIndex];
			string name = pData.GetLayerName (pUseFileNameAsLayerName, source);
			OCGroup group = null;
			if (name != null) {
				group = pOCGroups.FirstOrDefault (g => g.Name == name);
				if (group == null) {
					group = new OCGroup (name);
					pOCGroups.Add (group);
				}
				AddLayer (group);
			}
			// The source page's markups come onto this page.
			var sourcePage = source < pData.Document.Pages.Count ? pData.Document.Pages [source] : null;
			if (sourcePage == null || ReferenceEquals (sourcePage, this))
				return;
			// its content (its own and what is built or overlaid on it, as a one-page PDF gives it) is drawn on this page, on its layer,
			// where the insert data places it on the base's page (the one at pIndex)
			var pdf = sourcePage.ContentPdf.Pdf;
			Dictionary<string, string> objects = null;
			var read = pdf == null ? null : PdfFileReader.ReadPages (pdf, out objects);
			if (read?.Count > 0)
				Overlaid.Add ((PdfFileReader.ReadContent (read [0].Body, objects), sourcePage.MediaBox,
					pData.BuildTransform (pBase, pBase?.Pages?.Count > 0 ? pBase.Pages [pIndex < 0 || pIndex >= pBase.Pages.Count ? 0 : pIndex] : 0, source, pAddToActivePage), group, pToBackground));
			foreach (var annotation in sourcePage.Annotations.ToList ()) {
				var copy = Annotations.Add (annotation.TYPE.ToString (), annotation.GetData (false), true, false);
				if (copy == null)
					continue;
				copy.OptionalContentGroup = group ?? annotation.OptionalContentGroup;
				AddLayer (copy.OptionalContentGroup);
			}
		}

		/// <summary>Lists the group among this document's layers (in its default order) unless it is there.</summary>
		void AddLayer (OCGroup pGroup)
		{
			var catalog = Document?.DocCatalog;
			if (pGroup == null || catalog == null)
				return;
			catalog.OCProperties ??= new OCProperties ();
			if (!catalog.OCProperties.GetOCGroups ().Contains (pGroup)) {
				catalog.OCProperties.GetOCGroups ().Add (pGroup);
				catalog.OCProperties.DefaultConfiguration.Order.Children.Add (new OCOrder { OCGroup = pGroup });
			}
		}

		/// <summary>The stand-in reads no page content: the page is ready to draw at once.</summary>
		public Task<PageDrawInfo> LoadPDFContentAndAnnotationsForDraw (IPDFGraphicsFactory pGraphicsFactory, int pProgressID)
		{
			Annotations.Load (false, false);
			return Task.FromResult (new PageDrawInfo (this, pGraphicsFactory, pProgressID));
		}
	}

	public partial class Document
	{
		/// <summary>A folder of the document's own under the system temp folder.</summary>
		public partial class TempFolder
		{
			public TempFolder (string pPath) { DirectoryPath = pPath; }
			public string DirectoryPath { get; }
		}

		/// <summary>The document's temp folder, named after its file; created when asked.</summary>
		public TempFolder GetTempFolder (bool pCreate)
		{
			string name = string.IsNullOrEmpty (BaseFileName) ? "Untitled" : BaseFileName;
			string path = Path.Combine (Path.GetTempPath (), "MirilixPDF", name + "_" + (uint) FullFileName?.GetHashCode ());
			if (pCreate)
				Directory.CreateDirectory (path);
			return new TempFolder (path);
		}
	}

	public partial class FileAttachment
	{
		/// <summary>Writes the attachment to the temp folder and asks the system to open it.</summary>
		public bool OpenDocument ()
		{
			string path = GetTempFileName ();
			return ExtractFileTo (path) && AppKit.NSWorkspace.SharedWorkspace.OpenFile (path);
		}
	}
}

namespace Mirilix.PDF.Annotations
{
	/// <summary>Tells whether a point (in PDF space) falls on a region.</summary>
	public interface IHitTester
	{
		bool HitTest (Mirilix.Core.Graphics.BBPointF pPoint);
	}

	public partial class TextRegion : IHitTester
	{
	}

	public partial class Annotation
	{
		/// <summary>Where the annotation is drawn as a region to hit, in PDF points as its callers test it (a lasso's PDF path, a
		/// point taken to PDF), at any rotation and scale of the view: the cells where a click finds it (IsDrawnAt at a handle's
		/// reach at the scale), a row's run of them one box, stretched down while the next row has the same run. A cell is the
		/// reach square (at most 500 a side, a cell's half diagonal then the reach), so no stroke passes between cells' middles.</summary>
		public IHitTester GetHitTester (int pRotation, float pScale, float pBaseScale)
		{
			float reach = ControlPoint.CONTROL_POINT_SELECTION_RADIUS / (pScale > 0 ? pScale : 1f);
			float cell = Math.Max (reach, Math.Max (Rect.Width, Rect.Height) / 500);
			reach = Math.Max (reach, cell * 0.71f);
			var box = BBRectangleF.Inflate (Rect, reach, reach);
			var runs = new List<BBRectangleF> ();
			var above = new Dictionary<(int, int), int> ();
			var near = new Dictionary<(int, int, int), bool> ();
			int line = 0;
			for (float y = box.Top; y < box.Bottom; y += cell, line++) {
				var row = new Dictionary<(int, int), int> ();
				// a cell is tested inside blocks (64, 16 and 4 cells a side) whose middles are within the reach and their half
				// diagonal of the drawing only
				bool Near (int pCell, int pSize)
				{
					var key = (pCell / pSize, line / pSize, pSize);
					if (!near.TryGetValue (key, out bool n))
						near [key] = n = (pSize == 64 || Near (pCell, pSize * 4)) && IsDrawnAt (new BBPointF (box.Left + (key.Item1 + 0.5f) * pSize * cell,
							box.Top + (key.Item2 + 0.5f) * pSize * cell), reach + 0.71f * pSize * cell);
					return n;
				}
				bool Drawn (int pCell) => box.Left + pCell * cell < box.Right && Near (pCell, 4) && IsDrawnAt (new BBPointF (box.Left + (pCell + 0.5f) * cell, y + cell / 2), reach);
				for (int first = 0; box.Left + first * cell < box.Right; first++) {
					if (!Drawn (first))
						continue;
					int last = first;
					while (Drawn (last + 1))
						last++;
					if (above.TryGetValue ((first, last), out int i))
						runs [i] = new BBRectangleF (runs [i].X, runs [i].Y, runs [i].Width, runs [i].Height + cell);
					else {
						i = runs.Count;
						runs.Add (new BBRectangleF (box.Left + first * cell, y, (last - first + 1) * cell, cell));
					}
					row [(first, last)] = i;
					first = last + 1; // the cell after the run was tested: not drawn
				}
				above = row;
			}
			return new Mirilix.Apple.PDF.AppleHitTester (runs.Select (r => new [] { r.TopLeft, r.TopRight, r.BottomRight, r.BottomLeft }).ToArray ());
		}
	}
}

namespace Mirilix.Apple.PDF
{
	/// <summary>A hit region held as a CoreGraphics path.</summary>
	public partial class AppleHitTester : Mirilix.PDF.Annotations.IHitTester
	{
		/// <summary>The region inside the outlines, each a closed subpath (the outlines do not overlap).</summary>
		public AppleHitTester (params Mirilix.Core.Graphics.BBPointF[][] pOutlines)
		{
			CGPath = new CoreGraphics.CGPath ();
			foreach (var outline in pOutlines) {
				for (int i = 0; i < outline.Length; i++) {
					if (i == 0)
						CGPath.MoveToPoint (outline [i].X, outline [i].Y);
					else
						CGPath.AddLineToPoint (outline [i].X, outline [i].Y);
				}
				if (outline.Length > 0)
					CGPath.CloseSubpath ();
			}
		}

		public CoreGraphics.CGPath CGPath { get; }

		public bool HitTest (Mirilix.Core.Graphics.BBPointF pPoint) => CGPath.ContainsPoint (new CoreGraphics.CGPoint (pPoint.X, pPoint.Y), false);
	}
}

namespace Mirilix.PDF
{
	using Mirilix.Core.Graphics;
	using Mirilix.PDF.PDFGraphics.Rendering;

	/// <summary>The resolutions a page's rendered image is cached at.</summary>
	public enum PageCachedImageType { Low }

	public partial class Page
	{
		// The stand-in renders nothing: a page has a cached image (of nothing) once one is built, at the scale built.
		float? m_fCachedImageScale;
		public bool HasCachedImage (PageCachedImageType pType) => m_fCachedImageScale != null;
		public float GetCachedImageScale (PageCachedImageType pType) => m_fCachedImageScale ?? 0f;
		public bool DrawCachedImage (APDFGraphics pGraphics, BBPointF pLocation, float pScale, float pBaseScale, bool pExact, PageCachedImageType pType) => HasCachedImage (pType);
	}
}
