/*
 * Collects points that the user clicks on the active PDF page and marks them on screen. Each left
 * click is snapped, converted from screen to PDF coordinates and appended to a shared list; when
 * the list reaches PointCount, the completion callback runs, and callers read the points through
 * AcquirePoints. Paint redraws the current points in red and any previously supplied points in
 * gray, rotated to match the page's current rotation. A switch to another document can reset the
 * application to its default interaction, and leaving this mode raises Cancelled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Framework.View;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using Mirilix.Framework.Util;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Enums;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.Inspector;
using Mirilix.PDF.Inspector.InspectorGroup;
using Mirilix.PDF.PDFGraphics.Conversion;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Util;
using Mirilix.PDF.Core.Util;
using PlatformCommon;

namespace Mirilix.Framework.View.Input.Get
{
    /// <summary>
    /// An interaction mode that gathers a set number of clicked positions for another feature,
    /// which installs a completion callback and then reads the gathered points.
    /// </summary>
    public class GetPDFPoints : AInteractionBase
    {
        #region Variables

        /// <summary>
        /// The points clicked in this session, in PDF coordinates and in click order; the 1-based
        /// labels drawn by Paint follow this order.
        /// </summary>
        private List<BBPointF> m_oPoints;
        /// <summary>
        /// Points supplied from outside and drawn in gray; null or empty means nothing is drawn for
        /// them.
        /// </summary>
        private List<BBPointF> m_oOldPoints;
        /// <summary>
        /// The page rotation that OldPoints were captured under, used to turn them to the page's
        /// current rotation.
        /// </summary>
        private int m_iOldRotation;
        /// <summary>
        /// Defaults to 1, so a single click fires the completion callback.
        /// </summary>
        private int m_iPointCount;
        private bool m_bAllowDocumentSwitching;
        /// <summary>
        /// Set before a document switch and consumed after it, so the reset to the default
        /// interaction happens once the new context is active.
        /// </summary>
        private bool m_bResetInteraction;
        private PointCompletion m_oCompletionHandler;

        #endregion

        #region Events

        public event EventHandler<EventArgs> Cancelled;

        public delegate void PointCompletion();

        #endregion

        #region Methods

        public GetPDFPoints(string pKey) : base(pKey)
        {
            m_oPoints = new List<BBPointF>();
            m_oOldPoints = null;
            m_iOldRotation = 0;
            m_iPointCount = 1;
            m_bAllowDocumentSwitching = false;
            m_bResetInteraction = false;
        }

        protected virtual void DoCancelled(EventArgs e)
        {
            if (Cancelled == null)
                return;
            Cancelled(this, e);
        }

        /// <summary>
        /// Called after the SetInteraction method have been invoked.
        /// </summary>
        public override void AfterInteractionChange()
        {
            // Leaving this mode for any reason is reported to subscribers as a cancellation.
            DoCancelled(EventArgs.Empty);
        }

        public void SetCompletion(PointCompletion pCompletion)
        {
            m_oCompletionHandler = pCompletion;
        }

        private void OnPointCompletion()
        {
            if (m_oCompletionHandler != null)
            {
                // Runs only once the list length equals PointCount exactly, so a click that takes
                // the count past it does not run the callback again.
                m_oCompletionHandler();
            }
        }

        public override bool ValidateSecurity(PDF.Security.DocSecurityFlags pDocSecurityFlags)
        {
            // The mode is allowed whatever the document's security flags are, since it only reads
            // click positions.
            return true;
        }

        #endregion

        #region Properties

        public override ICursor Cursor
        {
            get
            {
                return GetCursor(CursorEnum.Crosshair);
            }
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public int PointCount
        {
            get { return m_iPointCount; }
            set { m_iPointCount = value; }
        }

        public bool AllowDocumentSwitching
        {
            get { return m_bAllowDocumentSwitching; }
            set { m_bAllowDocumentSwitching = value; }
        }

        public List<BBPointF> OldPoints
        {
            get { return m_oOldPoints; }
            set { m_oOldPoints = value; }
        }
        public int OldRotation
        {
            get { return m_iOldRotation; }
            set { m_iOldRotation = value; }
        }

        public override bool SupportSnapToContent
        {
            get { return true; }
        }

        #endregion
        #region IInteractionMode

        /// <summary>
        /// Called before the document context is switched.
        /// </summary>
        /// <param name="pDocumentContextOld"></param>
        /// <param name="pDocumentContextNew"></param>
        public override void OnBeforeDocumentContextSwitch(Core.Framework.DocumentView.IDocumentContextCore pDocumentContextOld, Core.Framework.DocumentView.IDocumentContextCore pDocumentContextNew)
        {
            // A reset is needed if switching is not allowed or points are already collected,
            // because those points belong to the old document. Switching between contexts of the
            // same document keeps the mode and its points.
            if (!m_bAllowDocumentSwitching || m_oPoints.Count > 0)
            {
                if (pDocumentContextOld != null && pDocumentContextNew != null &&
                    pDocumentContextOld.Document == pDocumentContextNew.Document)
                    return;
                else
                    m_bResetInteraction = true;
            }
        }

        /// <summary>
        /// Called after the document context is switched.
        /// </summary>
        /// <param name="pDocumentContext"></param>
        public override void OnDocumentContextSwitch(Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            if (m_bResetInteraction)
            {
                m_bResetInteraction = false;
                // The reset flag is cleared before the call, so the reset is not repeated on a
                // later switch.
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Called before the interaction mode is switched.
        /// </summary>
        /// <param name="pNewMode">The interaction mode being switched to.</param>
        protected override void OnBeforeInteractionModeSwitch(AInteractionBase pNewMode)
        {

        }
        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // Snapping is applied to the raw mouse location first, so the stored point is the
            // snapped one and not the exact click.
            var oSnapPoint = AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas, e.Location, SupportSnapToContent, false, true);
            var oPoint = DocumentCanvas.ScreenToPDF(oSnapPoint);
            m_oPoints.Add(oPoint);
            if (m_oPoints.Count == m_iPointCount)
            {
                OnPointCompletion();
            }

            // The refreshed area runs from 5 pixels above and left of the click to 25 past it,
            // covering the cross marker and its number label to the lower right.
            var oRect = new BBRectangleF(e.Location.X - 5, e.Location.Y - 5, 30, 30);
            DocumentCanvas.RefreshFromInteraction(oRect);
        }

        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(e, pAnnotation);
            AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas, e.Location, true, false, true);
        }

        public override void Init()
        {
            // Called when the mode starts, so points from an earlier use are dropped.
            m_oPoints.Clear();
        }
        #endregion
        #region Acquisition and Drawing

        public BBPointF[] AcquirePoints()
        {
            return m_oPoints.ToArray();
        }

        public bool PointsUnique()
        {
            // Points are compared by exact X and Y values. For example (10,20),(30,40),(10,20)
            // gives one duplicate group, so the method returns false.
            var duplicates = m_oPoints
               .GroupBy(pt => new { pt.X, pt.Y })
               .Where(group => group.Count() > 1)
               .Select(group => group.Key)
               .ToList();

            return (duplicates.Count == 0) ? true : false;
        }

        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            AApplicationBase.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

            if (m_oOldPoints != null && m_oOldPoints.Count > 0)
            {
                // Old points are turned by the difference between the current rotation and the one
                // they were captured under. A page now at 90 degrees with points captured at 0
                // turns them 90 degrees.
                PaintPoints(pDocumentCanvas, pGraphics, m_oOldPoints, AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate - m_iOldRotation, BBColor.Gray);
            }
            // Current points were captured under the current rotation, so they are drawn
            // unrotated.
            PaintPoints(pDocumentCanvas, pGraphics, m_oPoints, 0, BBColor.Red);
        }

        private void PaintPoints(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics, List<BBPointF> pPoints, int pRotation, BBColor pColor)
        {
            IPDFPen oPen = pGraphics.CreatePen(pColor);
            IPDFBrush oFont = pGraphics.CreateBrush(pColor);
            var oPage = AApplicationBase.Core.ActiveDocumentContext.ActivePage;
            var oMatrix = BBMatrix.Identity;
            // The rotation is about the centre of the crop box, so points keep their place
            // relative to the visible page area.
            oMatrix.RotateAt(pRotation, GraphicUtil.FindCenter(oPage.CropBox));
            BBPointF[] oPoint = new BBPointF[1];
            for (int i = 0; i < pPoints.Count; i++)
            {
                oPoint[0] = pPoints[i];
                // TransformPoints changes the one-element array in place, so each point is copied
                // into it before being transformed.
                oMatrix.TransformPoints(oPoint);
                BBPointF oScreenPoint = pDocumentCanvas.PDFToScreen(oPoint[0]);
                // These two lines draw a cross 10 pixels wide centred on the point.
                pGraphics.DrawLine(oPen, oScreenPoint.X - 5, oScreenPoint.Y - 5, oScreenPoint.X + 5, oScreenPoint.Y + 5);
                pGraphics.DrawLine(oPen, oScreenPoint.X + 5, oScreenPoint.Y - 5, oScreenPoint.X - 5, oScreenPoint.Y + 5);
                float fX = oScreenPoint.X + 10;
                float fY = oScreenPoint.Y + 20;
                AFontItem oFontItem = PDFFactory.Worker.GetFontCache().Helvetica;
                AFont oFOnt = oFontItem.Font;
                int iFontSize = 16;
                // The transform is saved so that the translate and scale for each label are undone
                // before the next point is drawn.
                BBMatrix oOldMatrix = pGraphics.Transform;
                pGraphics.TranslateTransform(fX, fY);
                // The unit square is scaled to the font size, so glyphs drawn in font units come
                // out 16 pixels high.
                pGraphics.ScaleTransform(iFontSize, iFontSize);
                // Labels count from 1, so the first click is drawn as "1".
                FontRenderer.DrawString(pGraphics, oFOnt, oFont, "" + (i + 1), iFontSize);
                pGraphics.Transform = oOldMatrix;
            }
            oPen.Dispose();
            oFont.Dispose();
        }


        public override bool ShouldResetToDefaultInteractionOnContextChange(Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            // Resetting on a context change is decided here by the reset flag set before the
            // switch, so the general reset is turned off.
            return false;
        }
        #endregion

    }

}
