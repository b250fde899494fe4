using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.Framework.Views;
using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using System;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Framework.DocumentView;

namespace PlatformCommon
{
    /// <summary>
    /// <para>A base class for creating Markup using a selected rectangle for bounds</para>
    /// </summary>
    public class SelectRectangleBase : AInteractionBase
    {
        // Minimum distance between the touch point and the pan point for a drag to count as a rectangle.
        private const int POINT_BUFFER = 2;

        //        Set while dragging, reset when the input ends.

        protected bool m_oDidPan;

        //        True when the rectangle is actively being selected, as in from Began to Ended.
        //            Handles the logic for when the mouse moves outside the window, and back in.

        protected bool m_bGettingRectangle;

        /// <summary>
        /// <para>Constructor for a base class used for making Markup that is a rectangular shape.</para>
        /// </summary>
        public SelectRectangleBase(string pKey)
            : base(pKey)
        {
            m_oDidPan = false;
        }

        //        The user has panned the rectangle. Needed for knowing whether to fire diag on MouseUpLeft.

        public bool DidPan
        {
            get
            {
                return m_oDidPan;
            }
        }

        //        We are explicitly not connecting the menu for this interaction, so we don't need to 
		//            validate dependent on security.

        /*********************************************/
        // IInteraction parent method implementations
        /*********************************************/

        public override bool ValidateSecurity(Mirilix.PDF.Security.DocSecurityFlags pDocSecurityFlags)
        {
            // Always true, so this base interaction is available whatever the document's security
            // flags; subclasses such as AddCircle narrow this.
            return true;
        }

        public override bool ShouldDrawMagnifier
        {
            get { return Mirilix.Apple.PDF.ApplePreferences.Keg.MagnifierViewOnMarkup; }
        }

        public override void Reset()
        {
            TouchPoint = BBPointF.Empty;
            PanPoint = BBPointF.Empty;
            m_oDidPan = false;
            m_bGettingRectangle = false;
            base.Reset();
        }

        /*********************************************/
        // InputBegan Handling
        /*********************************************/

        //        The general mouse-down or touch-begin handler.

        private void InputDown(BBMouseEventArgs e, Annotation pAnn)
        {
            // TouchPoint is stored in PDF space after snapping, so later zooms or scrolls do not
            // move the anchor.
            TouchPoint = DocumentCanvas.ScreenToPDF(AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas, e.Location, SupportSnapToContent, SupportSnapToMarkup));
            // Starting PanPoint at TouchPoint makes an immediate release a zero-size rectangle
            // until a drag moves it.
            PanPoint = TouchPoint;
            m_bGettingRectangle = true;
        }

        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnn)
        {
            InputDown(e, pAnn);
        }

		//        A workaround for now where our multiple inputs on RevuBase are treated separately than on
		//            PC or Mac, where they should basically be the same thing.

        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (pAnnotation == null)
            {
                // A touch that already panned sets m_oDidPan, so the following synthesized
                // mouse-down must not reset the anchor point.
                if (!m_oDidPan) //don't call on touch
                    InputDown(e, pAnnotation);
            }
            else
            {
                base.MouseDownLeft(e, pAnnotation);
            }
        }

        /*********************************************/
        // InputEnded Handling
        /*********************************************/

        //        The general mouse-up or touch-end handler.

        private void InputUp(BBMouseEventArgs e, Annotation pAnn)
        {
            PDFVectorDataSnapAngle pDummy;
            // PanPoint is refreshed from the release location so the final rectangle includes
            // movement after the last drag event.
            SetPanPoint(e.Location, out pDummy);

            //Mouse up on Win and Mac are to be treated the same.
            //On Mac we don't do the distance check, but let it fall through that point and 
            //just do the PressGesture which has preceeded for touch platforms.

            // A drag too short to count is handled as a tap, so default bounds are used.
            if (m_oDidPan && !PointsFarEnoughApart())
            {
                m_oDidPan = false;
            }

            if (m_oDidPan || HasTapInteraction)
            {
                CreateMarkup();
            }
            // Both flags are cleared after CreateMarkup, because markup creation reads m_oDidPan
            // to choose between dragged and default bounds.
            m_oDidPan = false;
            m_bGettingRectangle = false;
        }

        protected bool PointsFarEnoughApart()
        {
            return Math.Abs(TouchPoint.X - PanPoint.X) > POINT_BUFFER || Math.Abs(TouchPoint.Y - PanPoint.Y) > POINT_BUFFER;
        }

        public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnn)
        {
            InputUp(e, pAnn);
        }

        public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // By default only a release after a drag reaches InputUp; a plain click is left to
            // TouchesEnded or subclasses.
            if (ShouldTriggerMouseUpAction)
            {
                InputUp(e, pAnnotation);
            }
        }

        /*********************************************/
        // Dragged/Move/Pan Handling
        /*********************************************/

        /// <summary>
        /// Handling of the drag for all platforms
        /// </summary>
        /// <param name="e">Mouse event args for the current mouse-state</param>
        /// <param name="pAnn">Active annotation</param>
        private void Drag(BBMouseEventArgs e, Annotation pAnn)
        {
            // When panning is disallowed, m_oDidPan never becomes true and the rectangle is never
            // painted.
            if (HasPanInteraction)
            {
                m_oDidPan = true;
                PDFVectorDataSnapAngle pDummy;
                SetPanPoint(e.Location, out pDummy);

                // Invalidate entire document area.
                RefreshRectangle();
            }
        }

        public override BBRectangleF GetScreenRefreshRectangle()
        {
            return DocumentCanvas.PDFToScreen(GetRectangleToInvalidate());
        }

        #region Area Selection

        //        Sets the PanPoint, using shift if needs be. Also retreives the resultant
		//            shift angle.

        protected virtual void SetPanPoint(BBPointF pNewLocation, out PDFVectorDataSnapAngle pSnapAngle)
        {
            pSnapAngle = PDFVectorDataSnapAngle.Free;
            BBPointF pdfPoint = DocumentCanvas.ScreenToPDF(AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas, pNewLocation, SupportSnapToContent, SupportSnapToMarkup));
            // With shift held, the point is forced onto a diagonal from TouchPoint so the
            // rectangle becomes a square.
            if (SHIFTDown)
            {
                PanPoint = GetShiftPoint(pdfPoint, TouchPoint, out pSnapAngle);
            }
            else
            {
                PanPoint = pdfPoint;
            }
        }
        #endregion

        /*********************************************/
        // TouchesBegan/Ended and MouseLeft Handling
        /*********************************************/

        public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
        {
            Drag(e, pAnn);
        }

        public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bGettingRectangle)
            {
                Drag(e, pAnnotation);
            }
            else
            {
                // Calls MouseMove rather than MouseDragged on the base, so a drag outside a
                // rectangle gesture is handled as a plain move.
                base.MouseMove(e, pAnnotation);
            }
        }

        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bGettingRectangle)
            {
                Drag(e, pAnnotation);
            }
            else
            {
                base.MouseMove(e, pAnnotation);
            }
        }

        /*********************************************/
        // Paint Handling
        /*********************************************/

        /// <summary>
        /// Perform drawing interaction graphics when the markup is of type Rectangle
        /// </summary>
        /// <param name="pDocumentCanvas">Document view interface</param>
        /// <param name="pGraphics">Graphics interface</param>
        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            AApplicationBase.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

            if (m_oDidPan)
            {
                // Stroke settings are applied here, so PaintMarkup overrides only need to draw the
                // shape.
                pGraphics.StrokeWidth = Pen.Width;
                pGraphics.StrokeColor = Pen.Color;
                pGraphics.StrokeDashPattern = Pen.DashPattern;

                // The magnifier follows the current drag corner in screen space.
                MagnifierPoint = DocumentCanvas.PDFToScreen(PanPoint);

                PaintMarkup(pGraphics);
            }
        }

        //        Used by platforms to draw their markup. This should be re-usable under
        //            different platform graphics, for Windows and Mac. The only thing to keep
        //            in mind is graphics methods' availability, and thier relative output.
        //            Don't worry about pens and brushes, since they should be generic types.
        //            And don't do any transforms here, transforms should be done in the Paint method.

        protected virtual void PaintMarkup(APDFGraphics pGraphics)
        {
        }

        /*********************************************/
        // Method for creating the markup
        // Possibly derived by child classes for a given type
        /*********************************************/

        //        Makes the markup based on a markup PDFRect. Conversion should have already
		//            occured from screen points to PDF points.

        protected void CreateMarkup()
        {
            // No document means nothing to add to, so CompleteCreation is skipped entirely.
            IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
            if (context == null)
            {
                return;
            }
            CompleteCreation(CreateNewAnnotation(this.DocumentCanvas));
        }

        protected virtual void CompleteCreation(Annotation pAnn)
        {
            if (pAnn != null)
            {
                // Rebuild runs before the canvas check so the annotation is still rebuilt if the
                // context closed during creation.
                pAnn.Rebuild();
            }
            //If the document context is closed we might be in an invalid state
            //Probably happened because the context was closed during pressgesture.
            if (DocumentCanvas == null)
                return;

            // Outside sticky mode, the new markup becomes active and the tool drops back to the
            // default interaction after one use.
            if (!AApplicationBase.Core.InputManagerInterface.StickyInteractionMode)
            {
                AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotation = pAnn;
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
            }
            else
            {
                // Don't set the active annotation in sticky mode because it creates a new markup with same extents every time you click.
                // Reinit the interaction for the next drawing
                Init();
            }
			
            DocumentCanvas.Refresh();
        }

        //        Used by platform CreateAnn to make the required annotation. Platforms have
		//            specifics very tied to their native type, which is why the platform is 
		//            in charge of making and initializing the markup.

        protected virtual Annotation CreateNewAnnotation(IDocumentCanvas pCanvas)
        {
            return null;
        }

        //        Returns whether default annotations of the created type should be centered on click.

        protected virtual bool ShouldCenterDefaultAnnotation
        {
            get { return false; }
        }

        public virtual BBRectangleF GetBoundingRectangle()
        {
            // Without a drag, the far corner is TouchPoint plus the default size. Example: touch
            // (10,10) gives (110,110) with the 100 by 100 defaults.
            BBPointF point2 = m_oDidPan ? PanPoint : new BBPointF(TouchPoint.X + DefaultWidth, TouchPoint.Y + DefaultHeight);
            // Centering shifts both corners by half the default size. Example: touch (10,10) gives
            // corners (-40,-40) and (60,60).
            BBPointF t = (!m_oDidPan && ShouldCenterDefaultAnnotation) ? new BBPointF(TouchPoint.X - (DefaultWidth / 2), TouchPoint.Y - (DefaultHeight / 2)) : TouchPoint;
            BBPointF p = (!m_oDidPan && ShouldCenterDefaultAnnotation) ? new BBPointF(point2.X - (DefaultWidth / 2), point2.Y - (DefaultHeight / 2)) : point2;

            // Min and max normalize the corners, so a drag up or left still gives a positive width
            // and height.
            float num = Math.Min(t.X, p.X);
            float num2 = Math.Min(t.Y, p.Y);
            float num3 = Math.Max(t.X, p.X);
            float num4 = Math.Max(t.Y, p.Y);
            return new BBRectangleF(num, num2, num3 - num, num4 - num2);
        }

        public virtual BBRectangleF GetRectangleToInvalidate()
        {
            return GetBoundingRectangle();
        }
        
        // The touch/mouse Began point
		public BBPointF TouchPoint { get; set; }

		// The pan-to point
		protected BBPointF PanPoint { get; set; }

		// Returns the default width of the rectangle
		protected virtual float DefaultWidth
        {
			get { return 100; }
        }

		// Returns the default height of the rectangle
		protected virtual float DefaultHeight
        {
			get { return 100; }
        }

        /// <summary>
        /// Indicates whether the interaction currently allows panning.  If the interaction does not allow panning, the
        /// state of DidPan will never be true.
        /// </summary>
        protected virtual bool HasPanInteraction
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates whether the interaction should also respond to taps, creating an annotation equal to the default
        /// width and height of the annotation type.
        /// </summary>
        protected virtual bool HasTapInteraction
        {
            get { return true; }
        }

        /// <summary>
        /// Should we trigger an action in MouseUp? Some annotation allow it after drag (ZoomIn/Out for example) or not (Cloud).
        /// </summary>
        protected virtual bool ShouldTriggerMouseUpAction
        {
            get { return m_oDidPan; }
        }

        public override void HandlePressGesture(BBPointF pPoint)
        {
        }

        /*********************************************/
        // Platform-use only
        //    - Used directly in Windows
        //    - Also used in OSX.Desktop to purposefully bypass the Revu.Base method equivalents
        //      with overrides of the same name.
        /*********************************************/

        protected void BypassTouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.TouchesBegan(e, pAnnotation);
        }

        protected void BypassHandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnnotation)
        {
            base.HandlePan(e, pTranslation, pAnnotation);
        }

        protected void BypassTouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.TouchesEnded(e, pAnnotation);
        }

        protected void BypassMouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseDownLeft(e, pAnnotation);
        }

        protected void BypassMouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseDragged(e, pAnnotation);
        }

        protected void BypassMouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseUpLeft(e, pAnnotation);
        }

        /*********************************************/
        // AInteraction Virtual Overrides
        /*********************************************/

        protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            float cx = pPoint.X - pStartPoint.X;
            float cy = pPoint.Y - pStartPoint.Y;
            // The shorter side sets both offsets, keeping the square inside the dragged area.
            // Example: offset (30,-10) becomes (10,-10).
            float cxy = Math.Min(Math.Abs(cx), Math.Abs(cy));
            if (cx < 0)
            {
				cx = -cxy;
                if (cy < 0)
                {
					cy = -cxy;
                    pSnapAngle = PDFVectorDataSnapAngle.RB_DownRight;
                }
                else
                {
					cy = cxy;
                    pSnapAngle = PDFVectorDataSnapAngle.RB_DownLeft;
                }
            }
            else
            {
				cx = cxy;
                if (cy < 0)
                {
					cy = -cxy;
                    pSnapAngle = PDFVectorDataSnapAngle.RB_DownLeft;
                }
                else
                {
					cy = cxy;
                    pSnapAngle = PDFVectorDataSnapAngle.RB_DownRight;
                }
            }
            return new BBPointF(pStartPoint.X + cx, pStartPoint.Y + cy);
        }

        //        Scroll or not.

        public override AutoPanTypeEnu AutoPan
        {
            get
            {
                // While a rectangle is being drawn, the view auto-scrolls on mouse move so the
                // drag can go past the visible edge.
                if( m_bGettingRectangle )
                    return AutoPanTypeEnu.MouseMove;

                return base.AutoPan;
            }
        }
    }
}
