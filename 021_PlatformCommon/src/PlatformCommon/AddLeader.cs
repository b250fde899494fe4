/*
 * Runs an interactive tool that adds one more leader line to the active free-text annotation's
 * callout. Init captures that annotation and its callout knee, and MouseMove keeps a snapped mouse
 * point in PDF space. Paint previews a line from the knee to that point, using the annotation's
 * pen width, colour and line end. A left click commits the point through AddLeaderLine, which
 * appends a callout start point inside an annotation batch and returns to the default interaction.
 * The static CanDeleteLeader and DeleteLeader do the reverse: they hit-test each leader and remove
 * the one hit, but never the only remaining leader.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
    public class AddLeader : AInteractionBase
    {
        public AddLeader(string pKey) : base(pKey) { }

        /// <summary>
        /// Comes from the document's active annotation in Init; it stays null when that annotation
        /// is not an AnnotationFreeText, and then Paint draws nothing and a click only ends the
        /// command.
        /// </summary>
        private AnnotationFreeText m_oAnnotationFreeText;

        /// <summary>
        /// The knee is stored after ThroughTheAAMatrix, or as Empty when there is no callout. The
        /// mouse point is the latest snapped position in PDF space, and Paint converts both with
        /// PDFToScreen.
        /// </summary>
        private BBPointF m_oKneePoint,
            m_oMousePointPDF;

        public override ICursor Cursor 
        {
            get 
            {
                return GetCursor(CursorEnum.Crosshair);
            }
        }

        public override bool AllowAnnotationSelection 
        {
            get
            {
                return false;
            }
        }

        public override bool SupportSnapToContent 
        {
            get
            {
                return true;
            }
        }

        public override bool SupportSnapToGrid 
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A null flags object counts as not permitted, so the tool is only available on documents
        /// that allow commenting.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags != null && pDocSecurityFlags.CanComment;
        }

        public override void Init()
        {
            base.Init();

            IDocumentContext oDocumentContext = AApplicationBase.Core.ActiveDocumentContext;
            if (oDocumentContext != null)
            {
                this.m_oAnnotationFreeText = oDocumentContext.ActiveAnnotation as AnnotationFreeText;
            }

            if (this.m_oAnnotationFreeText != null && this.m_oAnnotationFreeText.HasCallout)
            {
                this.m_oKneePoint = this.m_oAnnotationFreeText.ThroughTheAAMatrix(this.m_oAnnotationFreeText.CalloutKnee);
            }
            else
            {
                this.m_oKneePoint = BBPointF.Empty;
            }

            // Seeds the preview point from where the mouse already is, so the first Paint can show
            // a line before any MouseMove arrives.
            BBPointF oMousePoint = (BBPointF)AApplicationBase.Core.InputManagerInterface.CurrentMousePosition;
            this.m_oMousePointPDF = oDocumentContext.DocumentCanvas.ScreenToPDF(new BBPointF(oMousePoint.X, oMousePoint.Y));

            this.DocumentCanvas.SetDocumentCursor(this.Cursor);
        }

        public override void Reset()
        {
            base.Reset();

            // Clears all captured state so a later activation cannot reuse an annotation or knee
            // from an earlier run.
            this.m_oAnnotationFreeText = null;
            this.m_oKneePoint = BBPointF.Empty;
            this.m_oMousePointPDF = BBPointF.Empty;
        }

        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            ADocumentCanvas oCanvas = AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as ADocumentCanvas;
            // The screen location is converted to PDF first and then snapped by the UnitsManager;
            // Refresh makes the canvas call Paint with the new point.
            this.m_oMousePointPDF = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(oCanvas, oCanvas.ScreenToPDF(new BBPointF(e.Location.X, e.Location.Y)), true, true, false);

            oCanvas.Refresh();
        }

        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // Commits whatever point MouseMove last stored; the click location in e is not read
            // here.
            AddLeader.AddLeaderLine(this.m_oAnnotationFreeText, this.m_oMousePointPDF);
        }

        /// <summary>
        /// Static so it can be called without an active interaction. With a null annotation it
        /// skips the edit but still refreshes and ends the command.
        /// </summary>
        public static void AddLeaderLine(AnnotationFreeText pAnnFreeText, BBPointF pMousePoint)
        {
            ADocumentCanvas oCanvas = AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as ADocumentCanvas;
            if (oCanvas == null)
                return;

            if (pAnnFreeText != null)
            {
                try
                {
                    // Begin and End bracket the edit under the "Add Leader" label, and the finally
                    // ensures End runs even if Edit or Rebuild throws.
                    Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(pAnnFreeText.Document, "Add Leader");
                    pAnnFreeText.Edit();

                    pAnnFreeText.CalloutStartPoints.Add(pMousePoint);
                    // After the start point is added, the anchor control point is moved to the
                    // callout knee, and Rebuild regenerates the annotation from the updated point
                    // list.
                    pAnnFreeText.ControlPointAnchor = pAnnFreeText.ControlPointCalloutKnee;
                    pAnnFreeText.Rebuild();
                }
                finally
                {
                    Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(pAnnFreeText.Document);
                }
            }

            oCanvas.Refresh();
            // Finish Command
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
        }

        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            AApplicationBase.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

            // Multiplies PDF-space sizes into screen pixels; for example, if Scale times
            // BaseScaleX is 2 and the border width is 3, the pen is 6 pixels wide.
            float scalex = pDocumentCanvas.DocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleX;

            if (!m_oMousePointPDF.IsEmpty && this.m_oAnnotationFreeText != null)
            {
                float leaderPenWidth = this.m_oAnnotationFreeText.BorderWidth;

                // A zero border width would leave the preview invisible, so it falls back to a
                // width of 1.
                if (BBMath.IsZero(leaderPenWidth))
                {
                    leaderPenWidth = 1f;
                }

                IPDFPen pen = pGraphics.CreatePen(this.m_oAnnotationFreeText.LineColor, scalex*leaderPenWidth);

                Annotation.LineEndEnum eLineEnd = this.m_oAnnotationFreeText.LineEnd;

                BBPointF knee = pDocumentCanvas.PDFToScreen(this.m_oKneePoint);
                BBPointF mouse = pDocumentCanvas.PDFToScreen(m_oMousePointPDF);
                
                pGraphics.DrawLine(pen, knee, mouse);

                // No end shape is built for LineEndEnum.Open; only the bare line is drawn.
                if (eLineEnd != Annotation.LineEndEnum.Open)
                {
                    // LineEndScale is used when it is positive, otherwise the pen width. For
                    // example, a scale of 0 and a pen width of 2 give a size of 3 * scalex * 2 = 6
                    // * scalex.
                    float fLineEndScale = this.m_oAnnotationFreeText.LineEndScale > 0.0F ? this.m_oAnnotationFreeText.LineEndScale : leaderPenWidth;
                    // The end shape sits at the mouse end and is oriented by the direction from
                    // the knee.
                    IPDFGraphicsPath lineEnd = pGraphics.CreateGraphicsPathEndPoint(mouse, knee, eLineEnd, 3.0f * scalex * fLineEndScale);

                    // These shapes are filled with LineEndColor before being outlined with the
                    // pen; any other end shape is only outlined.
                    switch (eLineEnd)
                    {
                        case Annotation.LineEndEnum.Circle:
                        case Annotation.LineEndEnum.Square:
                        case Annotation.LineEndEnum.Butt:
                        case Annotation.LineEndEnum.Diamond:
                        case Annotation.LineEndEnum.ReverseOpen:
                            IPDFBrush oLineendBrush = pGraphics.CreateBrush(this.m_oAnnotationFreeText.LineEndColor);
                            pGraphics.FillPath(oLineendBrush, lineEnd);
                            oLineendBrush.Dispose();
                            break;
                    }

                    pGraphics.DrawPath(pen, lineEnd);
                }

                pen.Dispose();
            }
        }

        /// <summary>
        /// Public form of the hit test that discards the index of the hit leader.
        /// </summary>
        public static bool CanDeleteLeader(IDocumentCanvas pDocumentCanvas, AnnotationFreeText pAnnFreeText, BBPointF pScreenPoint)
        {
            int index;
            return AddLeader.CanDeleteLeader(pDocumentCanvas, pAnnFreeText, pScreenPoint, out index);
        }

        /// <summary>
        /// Refuses deletion for locked or read-only annotations, documents without comment rights,
        /// annotations without a callout, a missing document context, or a single remaining leader.
        /// Otherwise it returns the index of the first leader under the point, or -1.
        /// </summary>
        private static bool CanDeleteLeader(IDocumentCanvas pDocumentCanvas, AnnotationFreeText pAnnFreeText, BBPointF pScreenPoint, out int pIndex)
        {
            pIndex = -1;

            if (pAnnFreeText.Locked || pAnnFreeText.ReadOnly)
                return false;

            if (!pAnnFreeText.Document.DocSecurityFlags.CanComment)
                return false;

            if (!pAnnFreeText.HasCallout)
                return false;

            var oDC = pDocumentCanvas.DocumentContext;

            if (oDC == null)
                return false;

            // The hit tolerance grows with zoom through Scale times BaseScaleX.
            float margin = oDC.Scale * Mirilix.Framework.Redline.BaseScaleX;

            BBPointF mousePDF = pDocumentCanvas.ScreenToPDF(pScreenPoint);

            BBPointF knee = pAnnFreeText.CalloutKnee;
            var starts = pAnnFreeText.CalloutStartPoints;

            // At least one leader must remain, so deletion is refused when the list holds one
            // start point or none.
            if (starts.Count <= 1)
            {
                return false;
            }

            for (int i = 0; i < starts.Count; i++)
            {
                BBPointF start = starts[i];

                float ratioToStartPoint;
                // Each leader is treated as a straight start-to-knee segment, written as a cubic
                // Bezier whose control points coincide with its ends. Because the loop returns on
                // the first hit, overlapping leaders resolve to the lowest index.
                if (GraphicUtil.TryFindNearestPointOnBezier(start, start, knee, knee, mousePDF, 10, margin, out ratioToStartPoint))
                {
                    pIndex = i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Repeats the hit test to get the index, so it returns false and changes nothing when no
        /// removable leader is under the point.
        /// </summary>
        public static bool DeleteLeader(AnnotationFreeText pAnnFreeText, BBPointF pScreenPoint)
        {
            IDocumentCanvas oCanvas = AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas;

            int index;
            if (!AddLeader.CanDeleteLeader(oCanvas, pAnnFreeText, pScreenPoint, out index))
            {
                return false;
            }

            var oDC = oCanvas.DocumentContext;

            try
            {
                Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(pAnnFreeText.Document, "Delete Leader");
                pAnnFreeText.Edit();

                // Removal happens inside a "Delete Leader" batch; like the add path, it resets the
                // anchor to the knee and then rebuilds.
                pAnnFreeText.CalloutStartPoints.RemoveAt(index);
                pAnnFreeText.ControlPointAnchor = pAnnFreeText.ControlPointCalloutKnee;
                pAnnFreeText.Rebuild();
            }
            finally
            {
                Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(pAnnFreeText.Document);
            }

            oCanvas.Refresh();

            return true;
        }
    }
}
