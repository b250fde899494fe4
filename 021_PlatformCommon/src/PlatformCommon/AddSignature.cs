/*
 * Handles signatures drawn as ink strokes. Stroke point lists come in from outside and become an
 * ink annotation with the subject "Signature", either saved to the tool chest's Signatures section
 * or placed on the active page. The class also tracks a drag from the touch point, locking it to a
 * horizontal or vertical line based on page rotation unless Shift is held. While panning it paints
 * a blue guide line with a small cross.
 */
using System.Collections.Generic;
using Mirilix.Apple.PDF;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.Util;
using Mirilix.PDF.Security;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Framework.Views;
using static Mirilix.Framework.Redline;

namespace PlatformCommon
{
    public class AddSignature : SelectRectangleBase
    {
        public AddSignature(string pKey) : base(pKey)
        {
        }

        /// <summary>
        /// Replaces the base setup with one step, which disables scrolling on the canvas.
        /// </summary>
        public override void Init()
        {
            DocumentCanvas.DisableScrolling();
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags?.CanComment == true;
        }

        /// <summary>
        /// Builds the signature on the temp page as Core.TempAnnotation, with one ink path per
        /// inner list, and adds it to the Signatures section. On a rotated active page, the temp
        /// page is rotated by that angle before the add and by 360 minus it afterwards; for
        /// example, rotate 90 gives RotateBy(90) and then RotateBy(270).
        /// </summary>
        public virtual void AddToToolChest(List<List<BBPointF>> pPoints, BBColor pColor, float pWidth)
        {
            Core.TempAnnotation = Core.TempPage.Annotations.Add(AnnotationTypeEnu.AnnotationInk);
            Core.TempAnnotation.Color = pColor;
            Core.TempAnnotation.BorderWidth = pWidth;
            AnnotationInk ink = Core.TempAnnotation as AnnotationInk;
            ink.Subject = "Signature";
            // The finally block makes sure EndAddPath closes the batch of paths even if AddPath
            // throws.
            try
            {
            	ink.BeginAddPath();
            	foreach (var points in pPoints)
            	{
            		ink.AddPath(points.ToArray());
            	}
            }
            finally
            {
                ink.EndAddPath();
            }
            Core.TempAnnotation.Rebuild();
            if (AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate > 0)
            {
                ink.Page.RotateBy(AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate);
            }

            List<Annotation> ownAnns = new List<Annotation>();
            ownAnns.Add(ink);
            AApplicationBase.Core.ToolChest.AddItem("Signatures", ownAnns);

            if (AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate > 0)
            {
                ink.Page.RotateBy(360 - AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate);
            }
        }

        /// <summary>
        /// With no strokes nothing is created, but the default interaction is still restored. A
        /// missing context or active page returns before that restore.
        /// </summary>
        public virtual void PlaceSignature(List<List<BBPointF>> pPoints, BBColor pColor, float pWidth)
        {
            if (pPoints.Count > 0)
            {
                IDocumentCanvas documentCanvas = DocumentCanvas;
                var context = documentCanvas.DocumentContext;
                if (context == null)
                {
                    return;
                }
                if (context.ActivePage == null)
                {
                    return;
                }

                AnnotationInk ink = context.ActivePage.Annotations.Add(AnnotationTypeEnu.AnnotationInk) as AnnotationInk;
                ink.Color = pColor;
                ink.BorderWidth = pWidth;
                ink.Subject = "Signature";
                try
                {
                	ink.BeginAddPath();
                	foreach (var points in pPoints)
                	{
                		ink.AddPath(points.ToArray());
                	}
				}
                finally
                {
                    ink.EndAddPath();
                }
                ink.Rebuild();
                documentCanvas.Refresh();
            }
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
        }

        /// <summary>
        /// Snaps the new location in screen space, using content and markup snapping as supported,
        /// and converts it to PDF. Unless Shift is held, the result is then locked to a line
        /// through TouchPoint.
        /// </summary>
        protected override void SetPanPoint(BBPointF pNewLocation, out PDFVectorDataSnapAngle pSnapAngle)
        {
            pSnapAngle = PDFVectorDataSnapAngle.None;
            var point = DocumentCanvas.ScreenToPDF(AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas,
                                                                                  pNewLocation,
                                                                                  SupportSnapToContent,
                                                                                  SupportSnapToMarkup));
            if (!SHIFTDown)
            {
                PanPoint = GetShiftPoint(point, TouchPoint, out pSnapAngle);
            }
            else
            {
                PanPoint = point;
            }
        }

        protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            // Rotation 0 or 180 keeps the start's Y, and 90 or 270 keeps the start's X; for
            // example, rotate 270 with start (10,20) and point (50,80) gives (10,80). Any other
            // remainder returns Empty.
            if (AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate % 180 == 0)
            {
                pSnapAngle = PDFVectorDataSnapAngle.HorizontalGlobalGrid;
                return new BBPointF(pPoint.X, pStartPoint.Y);
            }
            else if (AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate % 180 == 90)
            {
                pSnapAngle = PDFVectorDataSnapAngle.VerticalGlobalGrid;
                return new BBPointF(pStartPoint.X, pPoint.Y);
            }
            else
            {
                pSnapAngle = PDFVectorDataSnapAngle.HorizontalGlobalGrid;
                return BBPointF.Empty;
            }
        }

        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // Nothing is painted until a pan has happened.
            if (m_oDidPan)
            {
                MagnifierPoint = BBPointF.Empty;
                pGraphics.StrokeColor = BBColor.BB_BLUE10;
                pGraphics.DrawLine(ScreenStartPoint, ScreenEndPoint);

                // The magnifier follows the current end of the guide line.
                MagnifierPoint = ScreenEndPoint;

                // The cross is drawn at the endpoint with the smaller screen X, or at the end
                // point when both X values are equal. It spans 12 units to the right and sits 4 to
                // 16 units toward smaller Y.
                if (ScreenStartPoint.X < ScreenEndPoint.X)
				{
	                pGraphics.DrawLine(new BBPointF(ScreenStartPoint.X, ScreenStartPoint.Y - 4), new BBPointF(ScreenStartPoint.X + 12, ScreenStartPoint.Y - 16));
	                pGraphics.DrawLine(new BBPointF(ScreenStartPoint.X, ScreenStartPoint.Y - 16), new BBPointF(ScreenStartPoint.X + 12, ScreenStartPoint.Y - 4));
				}
				else
				{
	                pGraphics.DrawLine(new BBPointF(ScreenEndPoint.X, ScreenEndPoint.Y - 4), new BBPointF(ScreenEndPoint.X + 12, ScreenEndPoint.Y - 16));
	                pGraphics.DrawLine(new BBPointF(ScreenEndPoint.X, ScreenEndPoint.Y - 16), new BBPointF(ScreenEndPoint.X + 12, ScreenEndPoint.Y - 4));
				}
			}
        }

        private BBPointF ScreenStartPoint => DocumentCanvas.PDFToScreen(StartPoint);

        private BBPointF ScreenEndPoint => DocumentCanvas.PDFToScreen(EndPoint);

        private BBPointF StartPoint => TouchPoint;

        /// <summary>
        /// Before any pan, the end point is set 100 units beyond the touch point on both PDF axes.
        /// </summary>
        private BBPointF EndPoint => m_oDidPan ? PanPoint : new BBPointF(TouchPoint.X + 100, TouchPoint.Y + 100);

        protected override bool HasTapInteraction => true;


        /// <summary>
        /// Dividing by the zoom scale keeps the default width fixed relative to the screen; for
        /// example, scale 2 gives 150 PDF units.
        /// </summary>
        protected override float DefaultWidth => 300 / DocumentCanvas.DocumentContext.Scale;

        protected override float DefaultHeight => 0;
    }
}
