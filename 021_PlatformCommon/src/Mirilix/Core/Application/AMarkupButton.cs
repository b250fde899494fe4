using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// A small button shown beside a markup (its photos, its pending upload); clicking it runs Execute.
	/// </summary>
	public abstract class AMarkupButton
	{
		/// <summary>
		/// Whether the button belongs on the markup at all.
		/// </summary>
		public abstract bool IsSupported (AnnotationMarkup pAnnMarkup);

		/// <summary>
		/// Whether a supported button shows now; shown unless the button says otherwise.
		/// </summary>
		public virtual bool IsVisible (AnnotationMarkup pAnnMarkup)
		{
			return true;
		}

		/// <summary>
		/// The button's tooltip for the markup; none unless the button gives one.
		/// </summary>
		public virtual string GetToolTip (AnnotationMarkup pAnnMarkup)
		{
			return null;
		}

		/// <summary>
		/// Whether the manager paints a background behind the button.
		/// </summary>
		public virtual bool ShowButtonBackground { get { return true; } }

		public abstract void Paint (APDFGraphics pGraphics, BBRectangleF pBoundingBox);

		public abstract void Execute (IDocumentCanvasCore pDocumentCanvas, AnnotationMarkup pAnnMarkup);
	}
}
