/*
 * Converts points and rectangles between PDF page coordinates and screen coordinates for the
 * active page of a document context, under a rotation of 0, 90, 180 or 270 degrees. It also turns
 * taps into annotation or page selection, picks the initial zoom fit from preferences, and sets up
 * graphics transforms for drawing rotated annotations and pages. Rectangle conversions convert two
 * opposite corners and rebuild the rectangle with NormalizeRect. Subclasses supply Size and the
 * refresh methods, and DocumentContext must be set before ScreenToPDF, PageClick or
 * AnnotationTapped are used.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using Mirilix.Core.Framework.DocumentView;

namespace PlatformCommon
{
	public abstract class ADocumentCanvas : Mirilix.Framework.Views.IDocumentCanvas
	{
		public ADocumentCanvas ()
		{
			// The ID is taken once, at construction, and cannot be changed from outside the class.
			ProgressID = Mirilix.PDF.UniqueID.Get();
		}

		public int ProgressID {get; private set;}

		/// <summary>
		/// May be null: the point PDFToScreen overloads return BBPointF.Empty for a null context,
		/// while ScreenToPDF, PageClick and AnnotationTapped dereference it directly.
		/// </summary>
		public IDocumentContextCore DocumentContext {
			get;
			set;
		}

		public BBRectangleF PDFToScreen(BBRectangleF pPDFRect)
		{
			return PDFToScreen(pPDFRect, DocumentContext);
		}

		/// <summary>
		/// Only the top-left and bottom-right corners are converted. Under rotation they can swap
		/// sides (at 180 the PDF left edge maps to the larger screen x), so NormalizeRect rebuilds
		/// a rectangle with positive width and height.
		/// </summary>
		public BBRectangleF PDFToScreen(BBRectangleF pPDFRect, IDocumentContextCore pDocumentContext)
		{
			var p1 = PDFToScreen(pPDFRect.Location, pDocumentContext);
			var p2 = PDFToScreen(new BBPointF(pPDFRect.Right, pPDFRect.Bottom), pDocumentContext);
			return NormalizeRect(p1, p2);
		}

		public BBPointF PDFToScreen(BBPointF pPDFPoint)
		{
			return PDFToScreen(pPDFPoint, DocumentContext);
		}

		/// <summary>
		/// The point first goes through page.ConvertFromPDF, is then scaled by Scale times the base
		/// scale for that axis, and is finally shifted by ScreenOffset. Example at rotation 0,
		/// Scale 2, base scales 1, offset (10,20), page height 800: the page-space point (100,700)
		/// gives x=100*2+10=210 and y=(800-700)*2+20=220, so PDF y is flipped to grow downward.
		/// </summary>
		public BBPointF PDFToScreen(BBPointF pPDFPoint, IDocumentContextCore pDocumentContext)
		{
			if (pDocumentContext == null)
			{
				return BBPointF.Empty;
			}

			var page = pDocumentContext.ActivePage;
			if (page == null)
			{
				return BBPointF.Empty;
			}

			pPDFPoint = page.ConvertFromPDF(pPDFPoint.X, pPDFPoint.Y);

			// A remainder of 450 becomes 90, but a negative rotation such as -90 leaves -90. That
			// value, like any other not exactly 0, 90, 180 or 270, falls through to the case 0
			// formula.
			switch (pDocumentContext.Rotation%360)
			{
				default:
				case 0:
					var x1 = ((pPDFPoint.X * pDocumentContext.Scale) * Mirilix.Framework.Redline.BaseScaleX) + pDocumentContext.ScreenOffset.X;
					var y1 = ((page.Height - pPDFPoint.Y) * pDocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleY) + pDocumentContext.ScreenOffset.Y;
					return new BBPointF(x1, y1);
				case 90:
					// At 90 the axes swap: page X drives screen Y and page Y drives screen X, and
					// neither axis is flipped.
					var y2 = ((pPDFPoint.X * pDocumentContext.Scale* Mirilix.Framework.Redline.BaseScaleX) + pDocumentContext.ScreenOffset.Y);
					var x2 = (((pPDFPoint.Y) * pDocumentContext.Scale* Mirilix.Framework.Redline.BaseScaleY) + pDocumentContext.ScreenOffset.X);
					return new BBPointF(x2, y2);
				case 180:
					var x3 = ((page.Width - pPDFPoint.X) * pDocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleX) + pDocumentContext.ScreenOffset.X;
					var y3 = ((pPDFPoint.Y) * pDocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleY) + pDocumentContext.ScreenOffset.Y;
					return new BBPointF(x3, y3);
				case 270:
					var y4 = ((page.Width - pPDFPoint.X) * pDocumentContext.Scale* Mirilix.Framework.Redline.BaseScaleX) + pDocumentContext.ScreenOffset.Y;
					var x4 = ((page.Height - pPDFPoint.Y) * pDocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleY) + pDocumentContext.ScreenOffset.X;
					return new BBPointF(x4, y4);
			}
		}

		public BBRectangleF ScreenToPDF(BBRectangleF pScreenRect)
		{
			var p1 = ScreenToPDF(pScreenRect.Location);
			var p2 = ScreenToPDF(new BBPointF(pScreenRect.Right, pScreenRect.Bottom));
			return NormalizeRect(p1, p2);
		}

		/// <summary>
		/// Inverts PDFToScreen case by case, solving each formula for the page point and then
		/// passing it through page.ConvertToPDF. A Scale of 0 gives infinite or NaN coordinates,
		/// since float division does not throw.
		/// </summary>
		public BBPointF ScreenToPDF(BBPointF pScreenPoint)
		{
			var page = DocumentContext.ActivePage;

			if(page == null)
			{
				return BBPointF.Empty;
			}

			float newX, newY;
			switch (DocumentContext.Rotation%360)
			{
				default:
				case 0:
					// Reversing the example above: screen (210,220) gives x=(210-10)/2=100 and
					// y=800-(220-20)/2=700.
					newX = (pScreenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleX);
					newY = page.Height - ((pScreenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleY));
					break;
				case 90:
					newX = (pScreenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleX);
					newY = (pScreenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleY);
					break;
				case 180:
					newX = page.Width - ((pScreenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleX));
					newY = (pScreenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleY);
					break;
				case 270:
					newX = page.Width - ((pScreenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleX));
					newY = page.Height - ((pScreenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleY));
					break;
			}

			return page.ConvertToPDF(newX, newY);
		}

		/// <summary>
		/// Builds the rectangle from the smaller coordinates and the absolute differences. For
		/// example, p1 (50,80) and p2 (10,30) give x 10, y 30, width 40 and height 50.
		/// </summary>
		BBRectangleF NormalizeRect(BBPointF p1, BBPointF p2)
		{
			var x = Math.Min(p1.X, p2.X);
			var y = Math.Min(p1.Y, p2.Y);
			var w = Math.Abs(p1.X - p2.X);
			var h = Math.Abs(p1.Y - p2.Y);
			return new BBRectangleF(x,y,w,h);
		}

		/// <summary>
		/// Always returns an empty rectangle at the origin, whatever the context.
		/// </summary>
		public BBRectangleF PDFPageViewRectangleNoOffset {
			get {
				return new BBRectangleF (0, 0, 0, 0);
			}
		}

		/// <summary>
		/// The part of the page currently visible, found by converting the canvas bounds (0,0,Size)
		/// through ScreenToPDF.
		/// </summary>
		public BBRectangleF PDFPageViewRectangle {
			get {
				return this.ScreenToPDF (new BBRectangleF (0, 0, this.Size.Width, this.Size.Height));
			}
		}

		public abstract BBSize Size
		{
			get;
		}

		const float MAX_ZOOM = 50.0f;
		const float MIN_ZOOM = 0.1f;

		/// <summary>
		/// Does nothing for a null context. The two-column layouts and TwoPageLeft read the
		/// continuous-display preference, while every other layout reads the single-display
		/// preference. A value of 1 fits the whole width, 2 fits the whole size, and 0 or any other
		/// value fits the page.
		/// </summary>
		public void ProcessZoomOpen(IDocumentContextCore pDocumentContext)
		{
			if (pDocumentContext == null)
				return;
				
			switch (pDocumentContext.PageLayout)
			{
				case Mirilix.PDF.PageLayoutEnum.TwoColumnLeft:
				case Mirilix.PDF.PageLayoutEnum.TwoColumnRight:
				case Mirilix.PDF.PageLayoutEnum.TwoPageLeft:
					switch (Mirilix.PDF.APreferences.Keg.DocumentContinuousDisplay)
					{
						default:
						case 0:
							pDocumentContext.ZoomFit (ZoomFitEnu.Page, false);
							break;
						case 1:
							pDocumentContext.ZoomFit (ZoomFitEnu.WholeWidth, false);
							break;
						case 2:
							pDocumentContext.ZoomFit (ZoomFitEnu.WholeSize, false);
							break;
					}
					
					break;
				default:
					switch (Mirilix.PDF.APreferences.Keg.DocumentSingleDisplay)
					{
						default:
						case 0:
							pDocumentContext.ZoomFit (ZoomFitEnu.Page, false);
							break;
						case 1:
							pDocumentContext.ZoomFit (ZoomFitEnu.WholeWidth, false);
							break;
						case 2:
							pDocumentContext.ZoomFit (ZoomFitEnu.WholeSize, false);
							break;
					}

					break;
			}
		}

		/// <summary>
		/// Only markup annotations are tested, in collection order, so on overlap the first match
		/// wins. Non-measure circles are tested with reduced bounds. A hit becomes the sole
		/// selection and is activated. If DocumentContext is not an IDocumentContext, the as cast
		/// yields null and the call throws.
		/// </summary>
		public bool AnnotationTapped(BBPointF pPoint, Mirilix.PDF.Page pPage)
		{
			foreach (var annot in pPage.Annotations.AnnotationsWithRemote)
			{
				var markup = annot as Mirilix.PDF.Annotations.AnnotationMarkup;
				if (markup == null)
					continue;

				var reducedClickBounds = annot is Mirilix.PDF.Annotations.AnnotationCircle && !markup.IsMeasure;
				if ((DocumentContext as Mirilix.Framework.Views.IDocumentContext).GetAnnotationSelectableRegion(annot).ContainsPoint(new CoreGraphics.CGPoint(pPoint.X, pPoint.Y), reducedClickBounds))
				{
					var selection = new List<Mirilix.PDF.Annotations.Annotation>();
					selection.Add(annot);
					DocumentContext.SelectAnnotations(selection);
					annot.Activate();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only the first page view containing the point is considered. If SetPage refuses it, the
		/// loop stops and the method returns false instead of trying later pages.
		/// </summary>
		public bool PageClick(BBPointF pPoint)
		{
			Mirilix.Framework.Views.IDocumentContext documentContext = DocumentContext as Mirilix.Framework.Views.IDocumentContext;

			var pages = documentContext.GetFitPages(Size.Height);
			foreach (Mirilix.PDF.PageView pageRect in pages)
			{
				if (pageRect.DisplayRectangleF.Contains(pPoint))
				{
					if (documentContext.SetPage(pageRect))
					{
						return true;
					}
					else
					{
						break;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Applies translate, rotate, translate back about the centre of the annotation's screen
		/// rectangle, so the rotation pivots there rather than at the canvas origin.
		/// </summary>
		public void SetupGraphicsForAnnotationRotation(Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, Mirilix.PDF.Annotations.AnnotationMarkup pAnnotation)
		{
			var rotation = pAnnotation.Rotation;
			var rect = this.PDFToScreen(pAnnotation.Rect);
			var anchorX = rect.X + rect.Width/2;
			var anchorY = rect.Y + rect.Height/2;

			pGraphics.TranslateTransform(anchorX, anchorY);
			pGraphics.RotateTransform(rotation);
			pGraphics.TranslateTransform(-anchorX, -anchorY);
		}

		public void SetupGraphicsForAnnotationRotation(Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, Mirilix.PDF.Annotations.AnnotationMarkup pAnnotation, Mirilix.PDF.Annotations.ControlPoint pAnchorPoint)
		{
			SetupGraphicsForAnnotationRotation(pGraphics, pAnnotation, pAnchorPoint, 1.0f, 1.0f, false);
		}

		/// <summary>
		/// Works out where the anchor lands after rotating and scaling about the annotation's
		/// centre, then prepends a translation by the difference (dx, dy) so the anchor stays put
		/// on screen. When pIncludePageRotation is set, the page's Rotate is subtracted, so for
		/// example 30 with a page rotation of 90 becomes -60. The local scaleX and scaleY stay at
		/// 1.
		/// </summary>
		public void SetupGraphicsForAnnotationRotation(Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, Mirilix.PDF.Annotations.AnnotationMarkup pAnnotation, Mirilix.PDF.Annotations.ControlPoint pAnchorPoint, float pScaleX, float pScaleY, bool pIncludePageRotation)
		{
			var anchoredAt = this.PDFToScreen(pAnchorPoint.PointF);

			var rotation = pAnnotation.Rotation;
			if (pIncludePageRotation)
			{
				rotation -= pAnnotation.Page.Rotate;
			}

			var scaleX = 1.0f;
			var scaleY = 1.0f;

			var anglePtRect = this.PDFToScreen(pAnnotation.Rect);
			var pointAnchorX = anglePtRect.X + anglePtRect.Width/2;
			var pointAnchorY = anglePtRect.Y + anglePtRect.Height/2;

			var transform = Mirilix.Core.Graphics.BBMatrix.Identity;
			transform.Rotate(rotation);
			transform.Scale(scaleX, scaleY);
			transform.Translate(-pointAnchorX, -pointAnchorY);
			transform.Scale(pScaleX, pScaleY);

			// The anchor is passed through BackThroughTheAAMatrix before conversion, unlike
			// anchoredAt, which converts the raw control point.
			var pts = new BBPointF[] { this.PDFToScreen(pAnnotation.BackThroughTheAAMatrix(pAnchorPoint.PointF)) };

			transform.TransformPoints(pts);
			var trans = pts[0]; 

			var dx = anchoredAt.X - trans.X;
			var dy = anchoredAt.Y - trans.Y;

			// Repeats the matrix steps in the same order on the graphics, preceded by the anchor
			// correction.
			pGraphics.TranslateTransform(dx, dy);
			pGraphics.RotateTransform(rotation);
			pGraphics.ScaleTransform(scaleX, scaleY);
			pGraphics.TranslateTransform(-pointAnchorX, -pointAnchorY);
			pGraphics.ScaleTransform(pScaleX, pScaleY);
		}

		/// <summary>
		/// Returns pRect unchanged and leaves the graphics untouched when there is no context.
		/// Otherwise the graphics and the rectangle's corners get the same centre-based rotation
		/// matrix, and the returned value is the axis-aligned box around the transformed corners.
		/// </summary>
		public BBRectangleF SetupRectangleForPageRotation(Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, Mirilix.PDF.Page pPage, BBRectangleF pRect)
		{
			if (DocumentContext == null)
				return pRect;

			float rotation = DocumentContext.Rotation;
			var pageCenter = Mirilix.PDF.Util.GraphicUtil.FindCenter(pRect);
			var transform = Mirilix.Core.Graphics.BBMatrix.Identity;
			transform.Translate(pageCenter.X, pageCenter.Y);
			transform.Rotate(rotation);
			transform.Translate(-pageCenter.X, -pageCenter.Y);
			pGraphics.MultiplyTransform(transform);

			//get the page rectangle and transform back to the origin
			var pts = Mirilix.PDF.Util.GraphicUtil.RectangleFToPointFArray(pRect);
			transform.TransformPoints(pts);
			var bounds = Mirilix.PDF.Util.GraphicUtil.FindBoundingBoxPoints(pts);

			return bounds;
		}

		/// <summary>
		/// Virtual no-op hooks that platform subclasses may override.
		/// </summary>
		public virtual void EnableScrolling(){}
		public virtual void DisableScrolling(){}
		public virtual void SetDocumentCursor(Mirilix.Framework.View.Input.ICursor pCursor){}

		#region IDocumentCanvas implementation

		/// <summary>
		/// Forwards to the subclass's Refresh.
		/// </summary>
		public void Repaint ()
		{
			Refresh ();
		}

		public abstract void Refresh ();

		#endregion

		#region IDocumentCanvasCore implementation

		public abstract void RefreshFromInteraction(BBRectangleF pRect);

		public abstract void RefreshFromInteraction();

		public abstract void RefreshActiveAnnotation();

		public abstract void RefreshDisplay();

		public abstract void RefreshAnnotView(List<Mirilix.PDF.Annotations.Annotation> pAnnotations);

		#endregion

		#region IDisposeable

		/// <summary>
		/// Nothing is released here; this class holds no disposable state of its own.
		/// </summary>
		public void Dispose ()
		{
		}

		#endregion

		#region !Interface Implementation

		/// <summary>
		/// Virtual no-op that subclasses may override.
		/// </summary>
		public virtual void Activate (){
		}

		#endregion
	}
}
