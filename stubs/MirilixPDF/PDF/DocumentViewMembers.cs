// Stand-in for the PDF engine: what a document view asks of a document and its annotations (scale, reload, stepping through annotations).
using System.Collections.Generic;
using System.Linq;
using Mirilix.PDF.Annotations;

namespace Mirilix.PDF
{
	public partial class Document
	{
		public bool IsSummaryTemplate { get; set; }

		/// <summary>The scale the document is viewed at, as the view last set it.</summary>
		public float ViewScale { get; private set; } = 1f;
		public void SetScale (float pScale) => ViewScale = pScale;

		/// <summary>Loads an unloaded document again; the stand-in keeps its pages while unloaded.</summary>
		public void Reload () => Unloaded = false;

		/// <summary>Raised when this document becomes dirty (after its documents' OnDocDirty).</summary>
		public event HandlerDocument OnDocDirty;
		/// <summary>Raised when this document's dirty flag changes: the document, the new flag, and whether views must refresh.</summary>
		public event System.Action<Document, bool, bool> OnDocDirtyUpdate;
		/// <summary>Raised when this document has been saved (after its documents' OnDocSaved).</summary>
		public event HandlerDocument OnDocSaved;

		internal void RaiseOwnDocDirty () => OnDocDirty?.Invoke (this);
		internal void RaiseOwnDocSaved () => OnDocSaved?.Invoke (this);
	}

	public partial class DocumentAnnotations
	{
		/// <summary>The next annotation that can take focus after pCurrent, in page order from pPage on (from the start of
		/// pPage when pCurrent is null); null when there is none.</summary>
		public Annotation NextFocused (Page pPage, Annotation pCurrent) => Step (pPage, pCurrent, false);

		/// <summary>The previous annotation that can take focus before pCurrent, in page order from pPage back (from the end
		/// of pPage when pCurrent is null); null when there is none.</summary>
		public Annotation PrevFocused (Page pPage, Annotation pCurrent) => Step (pPage, pCurrent, true);

		Annotation Step (Page pPage, Annotation pCurrent, bool pBack)
		{
			if (pPage == null || pPage.Index < 0)
				return null;
			List<Page> pages = pBack
				? m_oDocument.Pages.Take (pPage.Index + 1).Reverse ().ToList ()
				: m_oDocument.Pages.Skip (pPage.Index).ToList ();
			bool passed = pCurrent == null;
			foreach (Page page in pages) {
				IEnumerable<Annotation> annots = pBack ? page.Annotations.Reverse () : page.Annotations;
				foreach (Annotation a in annots) {
					if (!passed) {
						passed = a == pCurrent;
						continue;
					}
					if (a.CanFocus)
						return a;
				}
			}
			return null;
		}
	}
}

namespace Mirilix.PDF.Annotations
{
	public partial class PageAnnotations
	{
		/// <summary>The annotation after pAnnotation (the first when pAnnotation is null); null after the last or when it is not on the page.</summary>
		public Annotation Next (Annotation pAnnotation)
		{
			int i = pAnnotation == null ? -1 : m_oItems.IndexOf (pAnnotation);
			if (pAnnotation != null && i < 0)
				return null;
			return i + 1 < m_oItems.Count ? m_oItems [i + 1] : null;
		}

		/// <summary>The annotation before pAnnotation (the last when pAnnotation is null); null before the first.</summary>
		public Annotation Previous (Annotation pAnnotation)
		{
			int i = pAnnotation == null ? m_oItems.Count : m_oItems.IndexOf (pAnnotation);
			return i > 0 ? m_oItems [i - 1] : null;
		}
	}
}

namespace Mirilix.PDF
{
	public partial class Page
	{
		/// <summary>Builds the page's cached image at a scale; the stand-in renders nothing, so it is done at once and the
		/// page has a cached image (of nothing) at that scale.</summary>
		public bool BuildCachedImage (float pScale, PageCachedImageType pType)
		{
			m_fCachedImageScale = pScale;
			return true;
		}
	}
}

namespace Mirilix.PDF
{
	using Mirilix.Core.Graphics;
	using Mirilix.PDF.PDFGraphics.Rendering;

	public partial class Page
	{
		// The views' shorter forms: the low resolution image, drawn exactly.
		public bool HasCachedImage () => HasCachedImage (PageCachedImageType.Low);
		public bool DrawCachedImage (APDFGraphics pGraphics, BBPointF pLocation, float pScale, float pBaseScale)
			=> DrawCachedImage (pGraphics, pLocation, pScale, pBaseScale, true, PageCachedImageType.Low);

		// Drawing draws nothing; it reports success.
		public bool Draw (APDFGraphics pGraphics, BBRectangleF pRect, int pProgressID, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDim) { Drawn = true; return true; }
	}
}

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	using Mirilix.Core.Graphics;

	public partial class APDFGraphics
	{
		/// <summary>Fills the rectangle with the fill colour (nothing is drawn).</summary>
		public void FillRectangle (float x, float y, float pWidth, float pHeight) => FillRectangle (new BBRectangleF (x, y, pWidth, pHeight));
	}
}
