using Mirilix.Framework.Views;
using Mirilix.Framework.View.Input;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.Annotations;
using Mirilix.PDF;
using Mirilix.Core.Framework.DocumentView;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
	/// <summary>
	/// The AddCircle interaction. Performs creation of the Markup as an
	/// Ellipse manipulateable in the document.
	/// </summary>
	public class AddCircle : SelectRectangleBase, IAddAnnotation
	{
		public AddCircle(string pKey)
			: base(pKey)
		{
		}

		//Gets the cursor to be used by this interaction
		public override ICursor Cursor
		{
			get
			{
				return GetCursor(CursorEnum.Ellipse);
			}
		}

		//Validates the Security features of the new Markup
		public override bool ValidateSecurity(Mirilix.PDF.Security.DocSecurityFlags pDocSecurityFlags)
		{
			// Missing flags count as not allowed; otherwise drawing ellipses needs comment rights.
			return pDocSecurityFlags == null ? false : pDocSecurityFlags.CanComment;
		}

		public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }

		//Is this interaction of a MarkupType. Yes .. yes it is.
		public override bool IsMarkup
		{
			get
			{
				return true;
			}
		}

		//Whether this interaction should snap to grid or not
		public override bool SupportSnapToGrid
		{
			get
			{
				return true;
			}
		}

		//Whether this interaction should snap to content or not
		public override bool SupportSnapToContent
		{
			get
			{
				return true;
			}
		}

		//Allow annotations.GetSelection() result.
		public override bool AllowAnnotationSelection
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the color for the new annotation
		/// </summary>
		protected virtual BBColor LineColor
		{
			get
			{
				AnnotationCircle pCircleAsTemp = Redline.Core.TempAnnotation as AnnotationCircle;
				// The temp annotation's colour is the preview colour, so the preview matches the
				// markup that will be created.
				if (pCircleAsTemp != null)
					return pCircleAsTemp.Color;
				return BBColor.Red;
			}
		}

		//Paints the Markup in platfrom specific ways (though PDFGraphics should be implemented the same
		//for now in Mac and Windows), using platform specific graphical contexts.
		protected override void PaintMarkup(APDFGraphics pGraphics)
		{
			pGraphics.StrokeColor = LineColor;
			pGraphics.DrawEllipse(DocumentCanvas.PDFToScreen(GetBoundingRectangle()));
		}

		//Completes the creation of the annotation
		protected override Annotation CreateNewAnnotation(IDocumentCanvas pCanvas)
		{
			// The circle is added to the page first, then filled in; the cast assumes Add returns
			// an AnnotationCircle for this type.
			AnnotationCircle pAnn = pCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Circle) as AnnotationCircle;
			if (Redline.Core.TempAnnotation is AnnotationCircle)
			{
				// Copies the styling from the temp circle, then the snapped bounds below overwrite
				// its rectangle.
				pAnn.SetData(Redline.Core.TempAnnotation.GetData(), false, false);
			}
			pAnn.RectangleF = AApplicationBase.Core.UnitsManager.GetSnapRectanglePDF(pCanvas, this.GetBoundingRectangle());
			return pAnn;
		}

		/// <summary>
		/// Converts the temp annotation to an AnnotationCircle (will not happen if it already happened).
		/// </summary>
		public void BuildTempAnnotation()
		{
			// Any temp annotation of another type is replaced by a new circle; an existing circle
			// is kept with its settings.
			if (!(Redline.Core.TempAnnotation is AnnotationCircle))
			{
				Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Circle);
				Redline.Core.TempAnnotation.Rebuild();
			}
		}

		/// <summary>
		/// Flag to indicate that this markup can be used while sticky is ON.
		/// </summary>
		public override bool CanBeSticky
		{
			get
			{
				return true;
			}
		}
	}
}
