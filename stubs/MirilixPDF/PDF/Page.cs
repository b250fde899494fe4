// Stand-in for the PDF engine: Page, a page of a document with its size, rotation, label, view ports and annotations.
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;

namespace Mirilix.PDF
{
	/// <summary>A named region of a page with its own measurement scale.</summary>
	public partial class ViewPort
	{
		public string Name { get; set; }
		public BBRectangleF Rect { get; set; }
		public Mirilix.PDF.Measurement.Measure Measure { get; set; }
	}

	public partial class Page
	{
		string m_sLabel;

		public Page (Document pDocument, BBRectangleF pMediaBox)
		{
			Document = pDocument;
			MediaBox = pMediaBox;
			CropBox = pMediaBox;
			Annotations = new PageAnnotations (this);
		}

		public Page (Document pDocument, float pWidth, float pHeight) : this (pDocument, new BBRectangleF (0, 0, pWidth, pHeight)) { }

		public Document Document { get; internal set; }
		public PageAnnotations Annotations { get; }

		public int Index => Document?.Pages.IndexOf (this) ?? -1;

		public BBRectangleF MediaBox { get; set; }
		public BBRectangleF CropBox { get; set; }
		public BBRectangleF ArtBox { get; set; }
		public float UserUnit { get; set; } = 1f;

		/// <summary>The width and height as shown: the crop box turned by the page's rotation.</summary>
		public float Width => (Rotate % 180 == 0 ? CropBox.Width : CropBox.Height) * UserUnit;
		public float Height => (Rotate % 180 == 0 ? CropBox.Height : CropBox.Width) * UserUnit;

		int m_iRotate;
		public int Rotate {
			get => m_iRotate;
			set => m_iRotate = ((value % 360) + 360) % 360;
		}

		public void RotateBy (int pDegrees)
		{
			Rotate = Rotate + pDegrees;
			Document?.Documents?.RaisePageRotate (this);
		}

		public BBPointF PageOffset { get; set; }

		/// <summary>The page's label; with none set it is its number counted from one.</summary>
		public string PageLabel (bool pIncludeIndex) => m_sLabel ?? (Index + 1).ToString ();
		/// <summary>Sets the label; a new label on an open document changes it.</summary>
		public void SetPageLabel (string pLabel)
		{
			if (pLabel == m_sLabel)
				return;
			m_sLabel = pLabel;
			if (Document?.Announced == true)
				Document.IsDirty = true;
		}
		/// <summary>The label set on the page, null when it has none of its own.</summary>
		internal string OwnLabel => m_sLabel;

		public List<ViewPort> ViewPorts { get; } = new List<ViewPort> ();
		public ViewPort ViewPortWholePage { get; set; }

		/// <summary>A PDF whose page holds this page's content, and that page's number there (from one): a one-page PDF of the page's
		/// own content and the content built or overlaid onto it, as the writer writes it; none for a page with no content.</summary>
		internal (byte[] Pdf, int Number) ContentPdf {
			get {
				if (OwnContent == null && Content.Length == 0 && Overlaid.Count == 0)
					return (null, 0);
				return (OnePagePdf (CopyTo (null)), 1);
			}
		}

		/// <summary>A copy of the page for the document (or none): its boxes, rotation, own content and the content built or overlaid onto it.</summary>
		internal Page CopyTo (Document pDocument)
		{
			var copy = new Page (pDocument, MediaBox) { CropBox = CropBox, Rotate = Rotate, OwnContent = OwnContent };
			copy.Content.Append (Content);
			foreach (var f in ContentFonts)
				copy.ContentFonts [f.Key] = f.Value;
			foreach (var g in ContentGStates)
				copy.ContentGStates [g.Key] = g.Value;
			copy.Overlaid.AddRange (Overlaid);
			return copy;
		}

		/// <summary>A one-page PDF of the page given (made from this one, in no document), as the writer writes it.</summary>
		internal byte[] OnePagePdf (Page pPage) => PdfFileWriter.ToBytes (new Document (Document?.Documents, null, new [] { pPage }));

		/// <summary>The page's text, read from its content when first asked for (until it is unloaded), and again once its own
		/// content has changed (Erase Content, an undo).</summary>
		public bool IsTextLoaded => m_oTextData != null && m_oTextOf == OwnContent;
		public Mirilix.PDF.Fonts.TextData.PDFTextData TextData {
			get {
				if (!IsTextLoaded) {
					m_oTextOf = OwnContent;
					var (pdf, number) = ContentPdf;
					m_oTextData = Mirilix.PDF.Fonts.TextData.PDFTextData.Read (this, pdf, number);
				}
				return m_oTextData;
			}
		}
		Mirilix.PDF.Fonts.TextData.PDFTextData m_oTextData;
		OwnContent m_oTextOf;
		public bool IsTextSelected => m_oTextData?.IsTextSelected ?? false;
		public void UnloadText () => m_oTextData = null;
		public bool UnloadPage (bool pForce, bool pRaiseEvents) => true;

		/// <summary>From page space (the page as shown, turned by its rotation, from its bottom left, y going up) to PDF space (as the
		/// content's points, from the crop box's bottom left before it is turned).</summary>
		public BBPointF ConvertToPDF (float x, float y)
		{
			float w = CropBox.Width, h = CropBox.Height;
			float px, py;
			switch (Rotate) {
			case 90: px = w - y; py = x; break;
			case 180: px = w - x; py = h - y; break;
			case 270: px = y; py = h - x; break;
			default: px = x; py = y; break;
			}
			return new BBPointF (px + CropBox.X, py + CropBox.Y);
		}

		public BBPointF ConvertFromPDF (float x, float y)
		{
			float w = CropBox.Width, h = CropBox.Height;
			float px = x - CropBox.X, py = y - CropBox.Y;
			switch (Rotate) {
			case 90: return new BBPointF (py, w - px);
			case 180: return new BBPointF (w - px, h - py);
			case 270: return new BBPointF (h - py, px);
			default: return new BBPointF (px, py);
			}
		}

		public void AbortDrawing () { }
	}
}
