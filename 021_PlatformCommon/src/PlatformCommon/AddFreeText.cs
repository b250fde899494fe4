/*
 * Lets the user place one of several free-text annotation kinds (plain box, callout, typewriter,
 * cloud-plus or box-on-anchor), fixed when the tool is constructed. BuildTempAnnotation sets up a
 * styled template in the shared Redline.Core.TempAnnotation. Later steps read that template for
 * preview colours, default sizes and the data copied into each new annotation. While the user
 * drags, PaintMarkup previews either the bounding rectangle or a leader line with its text box,
 * both worked out from the base's touch and pan points. CreateNewAnnotation adds the real
 * annotation to the active page. CompleteCreation then rebuilds it, makes it active and switches
 * input to rich-text editing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.PDF.Security;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Framework.View.Input;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts;

namespace PlatformCommon
{
	/// <summary>
	/// Add Free Text, Callout, Typewriter, Cloud+ (depending on constructor param).
	/// </summary>
	public class AddFreeText : SelectRectangleBase, IAddAnnotation
	{
		#region Constants

		/// <summary>
		/// Default text-box size in PDF units. GetDimensionTextBox uses it directly,
		/// GetDimensionCallout doubles it and multiplies it by the view scale, and rotated pages
		/// swap the two values.
		/// </summary>
		public const float TEXT_BOX_WIDTH = 126f;
		public const float TEXT_BOX_HEIGHT = 72f;
		public const float FLAG_HEIGHT = 18f;
		public const float FLAG_WIDTH = 144f;

		#endregion

		#region Members
		/// <summary>
		/// Raised from CompleteCreation only for the CloudPlus kind, after the new annotation is
		/// rebuilt and before it is made active and opened for editing.
		/// </summary>
		public Action OnBeforeSwitchToEditText;
		/// <summary>
		/// Set once in the constructor. It chooses the cursor, the preview shape, the page
		/// annotation type, the default size and which gestures apply.
		/// </summary>
		Mirilix.PDF.Annotations.AnnotationFreeText.FreeTextTypeEnu m_eFreeTextType;

		#endregion

		#region Constructors

		public AddFreeText(string pKey, AnnotationFreeText.FreeTextTypeEnu pFreeTextType)
			: base(pKey)
		{
			m_eFreeTextType = pFreeTextType;
			// The CloudPlus cursor is fetched once and kept, while the other kinds call GetCursor
			// each time Cursor is read.
			_cloudPlusCursor = GetCursor(CursorEnum.CloudPlus);
		}

		#endregion

		#region IAddAnnotation Members
		private readonly ICursor _cloudPlusCursor;

		/// <summary>
		/// BasicText, BoxOnAnchor and any value not listed fall through to the free-text cursor.
		/// </summary>
		public override ICursor Cursor
		{
			get
			{
				switch (m_eFreeTextType)
				{
					case Mirilix.PDF.Annotations.AnnotationFreeText.FreeTextTypeEnu.Callout:
						return GetCursor(CursorEnum.Callout);
					case Mirilix.PDF.Annotations.AnnotationFreeText.FreeTextTypeEnu.Typewriter:
						return GetCursor(CursorEnum.Typewriter);
					case Mirilix.PDF.Annotations.AnnotationFreeText.FreeTextTypeEnu.CloudPlus:
						return _cloudPlusCursor;
					default:
						return GetCursor(CursorEnum.FreeText);
				}
			}
		}

		public Mirilix.PDF.Annotations.AnnotationFreeText.FreeTextTypeEnu FreeTextType
		{
			get
			{
				return m_eFreeTextType;
			}
		}

		/// <summary>
		/// Placing any of these annotations needs comment permission, and null flags deny it.
		/// </summary>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			return pDocSecurityFlags != null && pDocSecurityFlags.CanComment;
		}

		/// <summary>
		/// The touch counterpart of MouseDownLeft: for Typewriter the end handler runs at once with
		/// the same event and annotation, so the base sees a press and a release at one point.
		/// </summary>
		public override void TouchesBegan(Mirilix.PDF.Dependencies.BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnn)
		{
			base.TouchesBegan(e, pAnn);

			// To be in Parity with Revu 11.4 and earlier, Typewriter should only require HitDown
			if (m_eFreeTextType == Mirilix.PDF.Annotations.AnnotationFreeText.FreeTextTypeEnu.Typewriter)
				base.TouchesEnded(e, pAnn);
		}

		/// <summary>
		/// For Typewriter the base receives a release with the same event straight after the press.
		/// </summary>
		public override void MouseDownLeft(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
		{
			base.MouseDownLeft(e, pAnnotation);
			// To be in Parity with Revu 11.4 and earlier, Typewriter should only require HitDown
			if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.Typewriter)
				base.MouseUpLeft(e, pAnnotation);
		}

		/// <summary>
		/// Typewriter always reports true, so the base takes its mouse-up action for the release
		/// that the down handlers forward. Every other kind uses the base's rule.
		/// </summary>
		protected override bool ShouldTriggerMouseUpAction
		{
			get
			{
				// To be in Parity with Revu 11.4 and earlier, Typewriter should only require HitDown
				if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.Typewriter)
					return true;

				return base.ShouldTriggerMouseUpAction;
			}
		}

		/// <summary>
		/// Takes the template's LineColor, which BuildTempAnnotation sets to red for most kinds and
		/// black for Typewriter. Falls back to red when the template is not free text.
		/// </summary>
		protected virtual BBColor LineColor
		{
			get
			{
				AnnotationFreeText ann = Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationFreeText;
				if (ann != null)
					return ann.LineColor;
				return Mirilix.Core.Graphics.BBColor.Red;
			}
		}

		/// <summary>
		/// Callout and CloudPlus preview a leader line plus text box, and every other kind previews
		/// only the bounding rectangle.
		/// </summary>
		protected override void PaintMarkup(APDFGraphics pGraphics)
		{
			if ((m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout) || (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.CloudPlus))
				PaintCallout(pGraphics);
			else
				PaintTexBox(pGraphics);
		}

		private void PaintCallout(APDFGraphics pGraphics)
		{
			AnnotationFreeText ftAnn = Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationFreeText;
			BBRectangleF rect = GetBoundingRectangle();
			// rect goes in as the whole dragged rectangle and comes back through ref as the
			// quarter that holds the text box. The points are in PDF coordinates and are converted
			// to screen coordinates just below.
			var calloutPoints = GetCalloutPoints(ftAnn, ref rect); ;
			for (int i = 0; i < calloutPoints.Count; i++)
				calloutPoints[i] = DocumentCanvas.PDFToScreen(calloutPoints[i]);

			pGraphics.StrokeColor = LineColor;
			// The leader is drawn in two segments: end to knee, then knee to start, where the
			// start is the touch point.
			pGraphics.DrawLine(calloutPoints[2], calloutPoints[1]);
			pGraphics.DrawLine(calloutPoints[1], calloutPoints[0]);
			
		
			
			// Builds the line-end shape at the touch point (index 0), oriented along the segment
			// from the knee, in the template's LineEnd style.
			var graphicsPath = pGraphics.CreateGraphicsPathEndPoint(calloutPoints[0], calloutPoints[1], ftAnn.LineEnd, 3);
			pGraphics.DrawPath(graphicsPath);

				// For the listed styles the end shape is also filled with the template's interior
				// colour. Other styles, such as Square set for CloudPlus, are only stroked by the
				// DrawPath above.
				switch(ftAnn.LineEnd)
				{
					case AnnotationFreeText.LineEndEnum.Butt:
					case AnnotationFreeText.LineEndEnum.Open_Arrow:
					case AnnotationFreeText.LineEndEnum.Closed_Arrow:
					case AnnotationFreeText.LineEndEnum.Circle:
					case AnnotationFreeText.LineEndEnum.None:
						{
							pGraphics.FillColor = ftAnn.InteriorColor;
							pGraphics.FillPath(graphicsPath);
						}
						break;
				}
				
			// BuildTempAnnotation gives the callout and CloudPlus templates a zero border width.
			// In that case the box outline is drawn light grey instead of in the line colour.
			if (ftAnn.BorderWidth == 0)
				pGraphics.StrokeColor = Mirilix.Core.Graphics.BBColor.LightGray;
			pGraphics.DrawRectangle((DocumentCanvas).PDFToScreen(rect));
		}

		/// <summary>
		/// Plain box, typewriter and box-on-anchor preview: only the bounding rectangle in the line
		/// colour.
		/// </summary>
		private void PaintTexBox(APDFGraphics pGraphics)
		{
			pGraphics.StrokeColor = LineColor;
			pGraphics.DrawRectangle(DocumentCanvas.PDFToScreen(GetBoundingRectangle()));
		}

		public override BBRectangleF GetRectangleToInvalidate()
		{
			if ((m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout) || (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.CloudPlus))
			{
				AnnotationFreeText ftAnn = Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationFreeText;
				BBRectangleF rect = GetBoundingRectangle();
				// rect is overwritten through ref, so GetBoundingRectangle is called again to
				// union the full dragged area with the text-box quarter.
				var calloutPoints = GetCalloutPoints(ftAnn, ref rect);
				return BBRectangleF.Union(GetBoundingRectangle(), rect);
			}
			return GetBoundingRectangle();
		}

		/// <summary>
		/// BasicText, BoxOnAnchor and any kind not listed become a FreeText box.
		/// </summary>
		protected override Mirilix.PDF.Annotations.Annotation CreateNewAnnotation(IDocumentCanvas pCanvas)
		{
			if (m_eFreeTextType == Mirilix.PDF.Annotations.AnnotationFreeText.FreeTextTypeEnu.Typewriter)
				return CreateTypewriter(pCanvas);
			else if (m_eFreeTextType == Mirilix.PDF.Annotations.AnnotationFreeText.FreeTextTypeEnu.Callout)
				return CreateCallout(pCanvas);
			else if (m_eFreeTextType == Mirilix.PDF.Annotations.AnnotationFreeText.FreeTextTypeEnu.CloudPlus)
				return CreateCloud9(pCanvas);
			return CreateTextBox(pCanvas);
		}

		/// <summary>
		/// Each Create method follows the same order: add the annotation to the active page, copy
		/// the template data, then set the rectangle. Because the rectangle is set after SetData,
		/// the drawn geometry is what remains.
		/// </summary>
		private AnnotationFreeText CreateTextBox(IDocumentCanvas pCanvas)
		{
			AnnotationFreeText result = pCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.FreeText) as AnnotationFreeText;
			SetAnnotationData(result);
			result.RectangleF = GetBoundingRectangle();
			return result;
		}

		private AnnotationFreeText CreateCallout(IDocumentCanvas pCanvas)
		{
			AnnotationFreeText result = pCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Callout) as AnnotationFreeText;
			SetAnnotationData(result);
			BBRectangleF rect = GetBoundingRectangle();
			// The callout points must be computed before RectangleF is set, because
			// GetCalloutPoints shrinks rect to the text-box quarter that then becomes the
			// annotation rectangle.
			result.SetCallout(GetCalloutPoints(result, ref rect));
			result.RectangleF = rect;
			return result;
		}

		private AnnotationFreeText CreateCloud9(IDocumentCanvas pCanvas)
		{
			// Same steps as CreateCallout, but with the Cloud9 annotation type.
			AnnotationFreeText result = pCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Cloud9) as AnnotationFreeText;
			SetAnnotationData(result);
			BBRectangleF rect = GetBoundingRectangle();
			result.SetCallout(GetCalloutPoints(result, ref rect));
			result.RectangleF = rect;
			return result;
		}

		private AnnotationFreeText CreateTypewriter(IDocumentCanvas pCanvas)
		{
			// Typewriter uses the PlainText type. Its rectangle comes from the base's bounding
			// rectangle, whose default size is set by GetDimensionTypewriter.
			AnnotationFreeText result = pCanvas.DocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.PlainText) as AnnotationFreeText;
			SetAnnotationData(result);
			result.RectangleF = GetBoundingRectangle();
			return result;
		}


		protected override void CompleteCreation(Mirilix.PDF.Annotations.Annotation pAnn)
		{
			// Rebuild comes first so the appearance matches the copied data. Without a canvas the
			// annotation stays on the page but is neither activated nor opened for editing.
			pAnn.Rebuild();
			if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.CloudPlus)
				OnBeforeSwitchToEditText.Invoke();

			if (DocumentCanvas == null)
				return;

			DocumentCanvas.DocumentContext.ActiveAnnotation = pAnn;
			EditRichText(pAnn as AnnotationFreeText);
		}

        private void EditRichText(AnnotationFreeText pAnn)
        {
            // Points the input manager at the new annotation and switches to the
            // "EditFreeTextContent" interaction. That interaction is used as an AEditRichText to
            // show the editor. In sticky mode this tool's Key is passed as the return interaction
            // mode.
            var inputManager = AApplicationBase.Core.InputManagerInterface;
            inputManager.CurrentInputAnnotation = pAnn;
            inputManager.SetCurrentInteraction("EditFreeTextContent");

            AEditRichText edit = inputManager.CurrentInteraction as AEditRichText;
            edit.ShowEditor(pAnn);

            if (AApplicationBase.Core.InputManagerInterface.StickyInteractionMode)
                edit.SetReturnInteractionMode(Key);
        }



		/// <summary>
		/// Picks the box corner from where the pan point lies relative to the touch point. Equal X
		/// counts as right and equal Y counts as upper. The result is three points: start (the
		/// touch point), knee and end.
		/// </summary>
		public List<BBPointF> GetCalloutPoints(AnnotationFreeText pAnnFreeText, ref BBRectangleF pRect)
		{
			if (PanPoint.X >= TouchPoint.X) // to the right of the anchor point
			{
				if (PanPoint.Y >= TouchPoint.Y) // above the anchor point
					return GetCalloutPointsUpperRight(pAnnFreeText, ref pRect);
				else // below the anchor point
					return GetCalloutPointsLowerRight(pAnnFreeText, ref pRect);
			}
			else // to the left of the anchor point
			{
				if (PanPoint.Y >= TouchPoint.Y) // above the anchor point
					return GetCalloutPointsUpperLeft(pAnnFreeText, ref pRect);
				else // below the anchor point
					return GetCalloutPointsLowerLeft(pAnnFreeText, ref pRect);
			}
		}

		// The box takes the quarter of the dragged rectangle at the pan point's corner; the leader
		// runs from the touch point to the middle of the box's side facing it, with the knee halfway
		// on the box's level. E.g. a drag from (0,0) to (100,60) gives the box (50,30,50,30) and the
		// points (0,0), (25,45), (50,45).
		private List<BBPointF> GetCalloutPointsUpperRight(AnnotationFreeText pAnnFreeText, ref BBRectangleF pRect)
		{
			return GetCalloutPointsForCorner(true, true, ref pRect);
		}

		private List<BBPointF> GetCalloutPointsLowerRight(AnnotationFreeText pAnnFreeText, ref BBRectangleF pRect)
		{
			return GetCalloutPointsForCorner(true, false, ref pRect);
		}

		private List<BBPointF> GetCalloutPointsUpperLeft(AnnotationFreeText pAnnFreeText, ref BBRectangleF pRect)
		{
			return GetCalloutPointsForCorner(false, true, ref pRect);
		}

		private List<BBPointF> GetCalloutPointsLowerLeft(AnnotationFreeText pAnnFreeText, ref BBRectangleF pRect)
		{
			return GetCalloutPointsForCorner(false, false, ref pRect);
		}

		/// <summary>
		/// Halves both sides and keeps the quarter at the chosen corner, written back through
		/// pRect. Example for lower-left: a rectangle of (0,0,100,60) with the touch point at
		/// (100,60) gives the box (0,0,50,30), the end (50,15) and the knee (75,15).
		/// </summary>
		private List<BBPointF> GetCalloutPointsForCorner(bool pRight, bool pUpper, ref BBRectangleF pRect)
		{
			float rHalfWidth = pRect.Width / 2;
			float rHalfHeight = pRect.Height / 2;
			pRect = new BBRectangleF(pRight ? pRect.X + rHalfWidth : pRect.X, pUpper ? pRect.Y + rHalfHeight : pRect.Y, rHalfWidth, rHalfHeight);

			BBPointF oStart = TouchPoint;
			// The end sits at the middle of the box side that faces the touch point: the left side
			// for boxes on the right and the right side for boxes on the left.
			BBPointF oEnd = new BBPointF(pRight ? pRect.Left : pRect.Right, pRect.CenterPoint.Y);
			// The knee is level with the end, so the last segment is horizontal and meets the box
			// side at its midpoint.
			BBPointF oKnee = new BBPointF((oStart.X + oEnd.X) / 2, oEnd.Y);
			return new List<BBPointF> { oStart, oKnee, oEnd };
		}

        private void SetAnnotationData(Annotation pAnn)
        {
			// Copies the template's data only when it is free text. Otherwise the annotation keeps
			// the defaults given by Annotations.Add.
			if (Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationFreeText)
			{
				pAnn.SetData(Mirilix.Framework.Redline.Core.TempAnnotation.GetData(false), false, false);
			}
				
        }

        public void BuildTempAnnotation()
        {
            // An existing free-text template is left as it is, so styles a user has changed on it
            // carry over to later placements.
            if (Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationFreeText)
                return;

            AnnotationFreeText ftAnn = null;

            // Parity with Revu 11.4
            switch (m_eFreeTextType)
            {
                // default shares the BasicText branch, so unlisted kinds get the basic red-line,
                // transparent, borderless styling.
                default:
                case AnnotationFreeText.FreeTextTypeEnu.BasicText:
                    ftAnn = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.FreeText) as AnnotationFreeText;
                    ftAnn.LineColor = Mirilix.Core.Graphics.BBColor.Red;
                    ftAnn.Color = Mirilix.Core.Graphics.BBColor.Transparent;
                    ftAnn.BorderWidth = 0;
                    ftAnn.RichText.Body.Margin = 0f;
                    break;
                case AnnotationFreeText.FreeTextTypeEnu.Callout:
                    ftAnn = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Callout) as AnnotationFreeText;
                    ftAnn.LineEnd = AnnotationFreeText.LineEndEnum.Closed_Arrow;
                    ftAnn.LineColor = Mirilix.Core.Graphics.BBColor.Red;
                    ftAnn.Color = Mirilix.Core.Graphics.BBColor.Transparent;
                    ftAnn.BorderWidth = 0;
                    ftAnn.RichText.Body.Margin = 0f;
                    break;
                // Typewriter: black text and line, zero margin and the standard Courier font from
                // the font cache.
                case AnnotationFreeText.FreeTextTypeEnu.Typewriter:
                    ftAnn = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.PlainText) as AnnotationFreeText;
                    ftAnn.RichText.Body.Color = Mirilix.Core.Graphics.BBColor.Black;
                    ftAnn.LineColor = Mirilix.Core.Graphics.BBColor.Black;
                    ftAnn.Color = Mirilix.Core.Graphics.BBColor.Transparent;
                    ftAnn.BorderWidth = 0;
                    IFontCache fontCache = PDFFactory.Worker.GetFontCache();
                    Mirilix.PDF.Fonts.Cache.FontItem.StandardFontItem sfi;
                    sfi = fontCache.FindStandard(Mirilix.PDF.Fonts.Type1.Standard14.Standard14.Standard14Enu.Courier);
                    ftAnn.RichText.SetStyle(Mirilix.PDF.Fonts.RichText.PDFRichText.RichTextStyleSetEnu.Courier, sfi);
                    ftAnn.RichText.Body.Margin = 0f;
                    break;
                // BoxOnAnchor keeps the TextBox type's own defaults, with no styling applied.
                case AnnotationFreeText.FreeTextTypeEnu.BoxOnAnchor:
                    ftAnn = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.TextBox) as AnnotationFreeText;
                    break;
                case AnnotationFreeText.FreeTextTypeEnu.CloudPlus:
                    ftAnn = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Cloud9) as AnnotationFreeText;
                    ftAnn.LineEnd = AnnotationFreeText.LineEndEnum.Square;
                    ftAnn.LineColor = Mirilix.Core.Graphics.BBColor.Red;
                    ftAnn.Color = Mirilix.Core.Graphics.BBColor.Transparent;
                    ftAnn.BorderWidth = 0;
                    ftAnn.RichText.Body.Margin = 0f;
                    break;
            }

            // The template is stored and rebuilt only after its type-specific styling is set.
            // LineColor, PaintCallout, GetDimensionTypewriter and SetAnnotationData all read it
            // from here on.
            ftAnn.SetSubject();
            Mirilix.Framework.Redline.Core.TempAnnotation = ftAnn;
            Mirilix.Framework.Redline.Core.TempAnnotation.Rebuild();
        }

        /// <summary>
        /// The default width and height both come from GetDimension by kind. CloudPlus, BasicText
        /// and BoxOnAnchor use the plain text-box size.
        /// </summary>
        protected override float DefaultWidth
        {
            get { return GetDimension(true); }
        }

        protected override float DefaultHeight
        {
            get { return GetDimension(false); }
        }

        private float GetDimension(bool pIsWidth)
        {
            if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout)
                return GetDimensionCallout(pIsWidth);
            else if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.Typewriter)
                return GetDimensionTypewriter(pIsWidth);
            return GetDimensionTextBox(pIsWidth);
        }

        /// <summary>
        /// The rectangle is twice the text-box size, because the callout box takes only a quarter
        /// of it. At scale 1 this gives 252 by 144 with a 126 by 72 box, or 144 by 252 on a rotated
        /// page.
        /// </summary>
        private float GetDimensionCallout(bool pIsWidth)
        {
            var context = DocumentCanvas.DocumentContext;
            if (IsRotated)
                return (pIsWidth ? TEXT_BOX_HEIGHT : TEXT_BOX_WIDTH) * 2f * context.Scale;
            return (pIsWidth ? TEXT_BOX_WIDTH : TEXT_BOX_HEIGHT) * 2f * context.Scale;
        }

        /// <summary>
        /// The width is two margins and the height is two margins plus one line at 1.15 times the
        /// font size. Example: border 0, no default margin set, font size 12 gives a margin of 5, a
        /// width of 10 and a height of 23.8. A rotated page swaps the two values.
        /// </summary>
        private float GetDimensionTypewriter(bool pIsWidth)
        {
            var ann = Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationFreeText;
            float borderWidth = ann.BorderWidth;
            float defaultFontSz = ann.RichText.DefaultFontSize;
            float defaultFtMargin = ann.RichText.DefaultMargin;
			float defaultMargin = ann.RichText.DefaultMarginSet ? defaultFtMargin + borderWidth : (5 + borderWidth);
            if (IsRotated)
                return pIsWidth ? (2 * defaultMargin + defaultFontSz * 1.15f) : 2 * defaultMargin;
            return pIsWidth ? 2 * defaultMargin : (2 * defaultMargin + defaultFontSz * 1.15f) ; 
        }

        /// <summary>
        /// Fixed 126 by 72, swapped on rotated pages. Unlike the callout size it is not multiplied
        /// by the view scale.
        /// </summary>
        private float GetDimensionTextBox(bool pIsWidth)
        {
            if (IsRotated)
                return pIsWidth ? TEXT_BOX_HEIGHT : TEXT_BOX_WIDTH;
            return pIsWidth ? TEXT_BOX_WIDTH : TEXT_BOX_HEIGHT;
        }

        protected override bool HasPanInteraction
        {
            get
            {
                // Typewriter has no pan, because its placement completes on the press.
                if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.Typewriter)
                    return false;

                return true;
            }
        }

        protected override bool HasTapInteraction
        {
            get
            {
                // Callout placement has no tap, since its shape is built from both the touch and
                // pan points.
                if (m_eFreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout)
                    return false;

                return true;
            }
        }

        bool IsRotated
        {
            get
            {
                var context = DocumentCanvas.DocumentContext;
                // True for rotations of 90 and 270, false for 0 and 180.
                return context.ActivePage.Rotate % 180 == 90;
            }
        }

        public override bool AllowAnnotationSelection
        {
            // While this tool is active, clicks do not select existing annotations.
            get { return false; }
        }

		public override bool SupportSnapToGrid
		{
			get { return true; }
		}

		public override bool SupportSnapToContent
		{
			get { return true; }
		}

        /// <summary>
        /// Works with EditRichText, which hands this tool's Key back as the return mode when sticky
        /// interaction is on.
        /// </summary>
        public override bool CanBeSticky
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
