/*
 * Places stamp annotations, either with a click at a default size or by dragging a rectangle.
 * SHIFTDown is inverted, so the drag is locked to the stamp's aspect ratio unless Shift is held.
 * Before each drag, InputDown records the size of the temporary stamp in m_oStampSize. That size
 * drives the ratio lock in GetShiftPoint, the click size in DefaultWidth and DefaultHeight, and
 * the scale factors in CreateStamp. BuildTempAnnotation must run first so the temporary stamp
 * holds the chosen stamp file.
 */
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using static Mirilix.PDF.Documents;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Security;
using Mirilix.PDF.Stamp;
using PlatformCommon.Stamp;
using System;
using System.Drawing;


namespace PlatformCommon
{
    public class AddStamp : SelectRectangleBase, IAddAnnotation
    {
        /// <summary>
        /// The temporary stamp's bounding-box size, with width and height swapped when the stamp's
        /// rotation is 90 or 270. SizeF.Empty means the size is unknown; in that case the ratio
        /// lock passes points through and CreateStamp sets no scale.
        /// </summary>
        private SizeF m_oStampSize;
        public AddStamp(string pKey) : base(pKey)
        {
            m_oStampSize = SizeF.Empty;
            ActiveStamp = null;
        }
        public override ICursor DefaultCursor
        {
            get
            {
                return this.GetCursor(CursorEnum.Stamp);
            }
        }
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags != null && pDocSecurityFlags.CanComment;
        }
        /// <summary>
        /// Stamp file to load; BuildTempAnnotation reloads only when this differs from the
        /// temporary stamp's BRXFileName.
        /// </summary>
        public string ActiveStamp
        {
            get;
            set;
        }
        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }
        public override bool IsMarkup
        {
            get
            {
                return true;
            }
        }
        protected override bool ShouldCenterDefaultAnnotation
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Inverts the base state, so the aspect-ratio constraint in GetShiftPoint applies when
        /// Shift is not pressed.
        /// </summary>
        protected override bool SHIFTDown
        {
            get
            {
                return !base.SHIFTDown;
            }
        }
        /// <summary>
        /// Constrains the drag to a line through the start point whose slope is the stamp's
        /// height-to-width ratio, signed to follow the drag direction.
        /// </summary>
        protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            pSnapAngle = PDFVectorDataSnapAngle.None;
            IDocumentCanvasCore dCanvas = DocumentCanvas;
            var dContext = dCanvas.DocumentContext;
            if (dContext == null)
            {
                return BBPointF.Empty;
            }
            else if (m_oStampSize.IsEmpty)
            {
                return pPoint;
            }
            else
            {
                float fSlope = m_oStampSize.Height / m_oStampSize.Width;

                // On pages rotated 90 or 270, the stamp appears turned, so the ratio is inverted.
                if (dContext.ActivePage.Rotate % 180 == 90)
                {
                    fSlope = 1 / fSlope;
                }

                float deltaX = pPoint.X - pStartPoint.X;
                float deltaY = pPoint.Y - pStartPoint.Y;

                // The slope stays positive when deltaX and deltaY have the same sign, treating
                // zero deltaY or deltaX as negative. For example, dragging right and up (deltaX >
                // 0, deltaY <= 0) gives a negative slope.
                if (deltaX > 0)
                {
                    if (deltaY <= 0)
                    {
                        fSlope *= -1;
                    }
                }
                else
                {
                    if (deltaY > 0)
                    {
                        fSlope *= -1;
                    }
                }

                // Project the point onto the line through the start point with the stamp's slope
                float fModifiedX = (fSlope * fSlope * pStartPoint.X + pPoint.X - fSlope * pStartPoint.Y + fSlope * pPoint.Y) / (1 + fSlope * fSlope);
                float fModifiedY = (-fSlope * pStartPoint.X + fSlope * pPoint.X + pStartPoint.Y + fSlope * fSlope * pPoint.Y) / (1 + fSlope * fSlope);

                // For example, slope 1, start (0,0) and point (4,2) give X = (0+4-0+2)/2 = 3 and Y
                // = (0+4+0+2)/2 = 3, so the result is (3,3).
                return new BBPointF(fModifiedX, fModifiedY);
            }


        }
        /// <summary>
        /// InputDown runs before the base handler so m_oStampSize is ready for any shift-point or
        /// default-size logic the base drag uses.
        /// </summary>
        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e, pAnnotation);
            base.MouseDownLeft(e, pAnnotation);
        }
        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnn)
        {
            InputDown(e, pAnn);
            base.TouchesBegan(e, pAnn);
        }
        private void InputDown(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // Make sure the stamp size is good when starting our mouse input
            AnnotationBRXStamp oTempBRXStamp = Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationBRXStamp;
            if (oTempBRXStamp != null)
            {
                float width = oTempBRXStamp.BBox.Width,
                    height = oTempBRXStamp.BBox.Height;

                // Check if we have no size, make sure there is a default stamp
                if (BBMath.IsZero(width) && BBMath.IsZero(height))
                {
                    // GetDefaultStamp returns null when the stamp folder holds no stamp files.
                    string defaultStamp = StampUtil.GetDefaultStamp();
                    if (defaultStamp != null && defaultStamp.Length > 0)
                    {
                        oTempBRXStamp.Edit();
                        oTempBRXStamp.BRXFileName = defaultStamp;
                        oTempBRXStamp.Rebuild();

                        width = oTempBRXStamp.BBox.Width;
                        height = oTempBRXStamp.BBox.Height;
                    }
                    else
                    {
                        // Give up
                        m_oStampSize = Size.Empty;
                        return;
                    }
                }

                // Now, stamps are strange in that they ignore page rotation in their stored dimensions
                switch ((int)oTempBRXStamp.Rotation % 360)
                {
                    case 90:
                    case 270:
                        // Stamp is flipped relative to the page. Invert width/height in calc of size.
                        double tempWidth = width;
                        width = height;
                        height = (float)tempWidth;
                        break;
                    default:
                        // Nothing to do
                        break;
                }
                // For example, a 100x50 bounding box on a stamp rotated 90 is stored as 50x100.
                m_oStampSize = new SizeF(width, height);
            }
            else
            {
                // Without a temporary stamp there is no size, so the ratio lock and scaling are
                // both off.
                m_oStampSize = Size.Empty;
            }
        }
        /// <summary>
        /// Snaps the dragged rectangle to the grid or content, then builds the stamp from it.
        /// </summary>
        protected override Annotation CreateNewAnnotation(IDocumentCanvas pCanvas)
        {
            IDocumentCanvas oCanvas = this.DocumentCanvas;
            BBRectangleF oBBox = GetBoundingRectangle();
            BBRectangleF oSnapBBox = AApplicationBase.Core.UnitsManager.GetSnapRectanglePDF(oCanvas, oBBox);

            // If you didnt move the mouse while drawing, just create the stamp at the start of
            // drawing, as if you had single clicked
            // This also accomodates tablets where the mouse moved will never fire
            if (!m_oDidPan)
            {
                // Only the origin comes from the snapped rectangle; width and height stay those of
                // GetBoundingRectangle.
                oSnapBBox = new BBRectangleF(oSnapBBox.X, oSnapBBox.Y, oBBox.Width, oBBox.Height);
            }

            return CreateStamp(oSnapBBox);
        }
        public override bool SupportSnapToGrid
        {
            get
            {
                return true;

            }
        }

        protected override bool ShouldTriggerMouseUpAction
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// On pages rotated 90 or 270, width and height are swapped. For example, a 200x100 stamp
        /// size gives a click rectangle 100 wide and 200 high.
        /// </summary>
        protected override float DefaultWidth
        {
            get
            {
                if (IsPageHorizontal())
                {
                    return m_oStampSize.Height;
                }
                else
                {
                    return m_oStampSize.Width;
                }
            }
        }

        protected override float DefaultHeight
        {
            get
            {
                if (IsPageHorizontal())
                {
                    return m_oStampSize.Width;
                }
                else
                {
                    return m_oStampSize.Height;
                }
            }
        }

        /// <summary>
        /// Compares the raw Rotate value, so only exactly 90 and 270 count as horizontal.
        /// </summary>
        public bool IsPageHorizontal()
        {
            IDocumentCanvas laCanvas = this.DocumentCanvas;
            var docsContext = laCanvas.DocumentContext;
            switch (docsContext.ActivePage.Rotate)
            {
                case 90:
                case 270:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Adds a stamp to the active page and copies the temporary stamp's data into it when there
        /// is one. It then sets the rectangle and derives ScaleX and ScaleY so the stamp's stored
        /// size fills the rectangle. Returns null without a document context.
        /// </summary>
        private Annotation CreateStamp(BBRectangleF pRectangle)
        {
            IDocumentCanvas oCanvas = DocumentCanvas;
            var oDC = oCanvas.DocumentContext;
            if (oDC == null)
                return null;

            AnnotationBRXStamp oStamp = oDC.ActivePage.Annotations.Add(AnnotationTypeEnu.Stamp) as AnnotationBRXStamp;

            // Now, basically left only the magic of making sure stamp resize
            // does not change its notion of orientation (rotation).

            if (Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationBRXStamp)
            {
                oStamp.SetData(Mirilix.Framework.Redline.Core.TempAnnotation.GetData(false), false, false);
            }
            oStamp.RectangleF = pRectangle;

            if (!m_oStampSize.IsEmpty)
            {
                // Set scale so new size is equal to the BBox.
                float width = pRectangle.Width,
                    height = pRectangle.Height;
                // The rectangle is in page terms, while m_oStampSize is in stamp terms, so the
                // axes are swapped on pages rotated 90 or 270.
                switch (oStamp.Page.Rotate % 360)
                {
                    case 90:
                    case 270:
                        double temp = width;
                        width = height;
                        height = (float)temp;
                        break;
                }

                // For example, a 200x100 stamp size and a 400x100 rectangle on an unrotated page
                // give ScaleX 2 and ScaleY 1.
                float fscalex = width / m_oStampSize.Width;
                float fscaley = height / m_oStampSize.Height;

                oStamp.ScaleX = fscalex;
                oStamp.ScaleY = fscaley;
            }

            return oStamp;
        }
        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Creates a temporary stamp on TempPage if the current temporary annotation is not a
        /// stamp. It then loads ActiveStamp only when it is set and differs from the loaded file,
        /// so calling it repeatedly with the same stamp does nothing more.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (!(Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationBRXStamp))
            {
                Mirilix.Framework.Redline.Core.TempAnnotation = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Stamp);
                Mirilix.Framework.Redline.Core.TempAnnotation.Rebuild();
            }

            AnnotationBRXStamp oStamp = Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationBRXStamp;
            DocumentOpenResultEnu result = default(DocumentOpenResultEnu);

            if (!String.IsNullOrEmpty(ActiveStamp) && oStamp.BRXFileName != ActiveStamp)
            {
                // Attempt to load the desired stamp
                using(StampWrapper file = new StampWrapper(ActiveStamp, null))
                {
                    // The file is only opened to check that it can be loaded; on failure the error
                    // is shown, the tool is left for the default interaction, and the temporary
                    // stamp is unchanged.
                    if (!file.Open(ref result))
                    {
                        AApplicationBase.Core.ShowErrorAlert(Resources.StrStampError, Resources.ErrMsgUnableToPlaceStampFile);
                        AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
                        return;
                    }
                }

                oStamp.Edit();
                // Clear existing rotation, since the size of the stamp can change, causing the reference points to change
                // All this means is if you have a stamp at 90deg rotation, switch to another stamp, it will get reset to anchor 0deg
                oStamp.Rotation = 0;
                oStamp.BRXFileName = ActiveStamp;
                oStamp.Rebuild();
                // Makes the reloaded temporary stamp the default stamp annotation.
                AApplicationBase.Core.DefaultsManager.SetDefaultAnnotation(oStamp, true);
            }
        }

        public bool ShowTempAnnotationInProperties
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Previews the drag as a blue dashed rectangle, 5 units on and 8 off, converted from PDF
        /// to screen coordinates.
        /// </summary>
        protected override void PaintMarkup(APDFGraphics pGraphics)
        {
            BBColor oColor = BBColor.BB_BLUE10;
            IPDFPen oPen = pGraphics.CreatePen(oColor, 1f);
            oPen.DashPattern = new float[]
            {
                5f,
                8f
            };
            IDocumentCanvasCore iDocumentCanvasCore = this.DocumentCanvas;
            pGraphics.DrawRectangle(oPen, iDocumentCanvasCore.PDFToScreen(GetBoundingRectangle()));
        }
    }
}
