/*
 * Input mode for drawing a rectangle or polygon around an area to snapshot, built on
 * SelectPolyOrRectangleBase. The mode can be used only when the document's security flags allow
 * copying. Init clears the active annotation and disables scrolling. When the shape is complete,
 * its vertices are copied and handed to a platform policy, which the input manager creates the
 * first time it is needed. Paint fills the selection area when DrawFlash is set; otherwise it
 * draws the base outline and, once SelectionFinished is set, closes it from the last vertex back
 * to the first.
 */
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using PlatformCommon;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Mirilix.PDF.Util;
using Mirilix.Framework.Views;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.Security;

namespace PlatformCommon.Input.Snapshot
{
    public class SelectSnapshot : SelectPolyOrRectangleBase
    {
        /// <summary>
        /// Static, so it is obtained once and shared by every instance.
        /// </summary>
        static readonly int     PROGRESS_ID        = Mirilix.PDF.UniqueID.Get ();

        private enum SelectState
        {
            none = -1,

            // normal marquee interaction
            normal = 0,

            // white/hole render
            flash = 1,

            // marching ants render
            ants = 2
        }

        #region Constructor

        bool m_bResetInteraction;
        bool m_bCancel;
        public SelectSnapshot (string pKey)
            : base (pKey)
        {
            m_bCancel = false;
            m_bResetInteraction = false;

            // Reset also resets the base class state and clears SelectionFinished, so a new
            // instance starts with no selection and no flash.
            Reset ();
        }

        #endregion

        #region Properties

        private bool m_bDrawFlash;
        /// <summary>
        /// Public so that other code can switch Paint into the flash fill.
        /// </summary>
        public bool DrawFlash
        {
            get { return m_bDrawFlash; }
            set { m_bDrawFlash = value; }
        }
        private bool m_bFlashDrawn;
        /// <summary>
        /// Set by Paint once the flash fill has been drawn.
        /// </summary>
        public bool FlashDrawn
        {
            get { return m_bFlashDrawn; }
            set { m_bFlashDrawn = value; }
        }

        public override Mirilix.Framework.View.Input.ICursor Cursor
        {
            get
            {
                return this.GetCursor(CursorEnum.Snapshot);
            }
        }

        private ISelectSnapshotPolicy m_oPolicy;
        public ISelectSnapshotPolicy PlatformPolicy
        {
            get
            {
                // Created on first access with this instance, then cached, so later calls reuse
                // the same policy.
                if (m_oPolicy == null) m_oPolicy = PlatformCommon.AApplicationBase.Core.InputManagerInterface.CreateSelectSnapshotPolicy(this);
                return m_oPolicy;
            }
        }
        #endregion

        #region DrawingMode Methods

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Null flags count as no permission; otherwise CanCopy decides.
            return pDocSecurityFlags != null ? pDocSecurityFlags.CanCopy : false;
        }

        public override void Reset()
        {
            DrawFlash = false;
            FlashDrawn = false;
            m_bResetInteraction = false;
            SelectionFinished = false;

            // The subclass flags are cleared before the base class resets its own state.
            base.Reset();
        }

        public override void Init()
        {
            base.Init();

            DrawFlash = false;
            FlashDrawn = false;

            // clear the active annotation
            DocumentCanvas.DocumentContext.ActiveAnnotation = null;
            // Both the document context's active annotation and the input manager's current input
            // annotation are cleared, so no annotation stays selected during the snapshot.
            PlatformCommon.AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation = null;

            DocumentCanvas.DisableScrolling();
        }

        public override void TouchesBegan (BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            // If there is no canvas, PageClick is skipped, but the base handling still runs.
            this.DocumentCanvas?.PageClick (e.Location);
            base.TouchesBegan (e, pAnnotation);
        }

        protected override void CompleteCreation(List<Mirilix.PDF.Annotations.PolyPointItem> pPDFPoints)
        {
            // The policy gets a new list holding the same items, so later changes to the caller's
            // list do not affect it.
            List<Mirilix.PDF.Annotations.PolyPointItem> verts = new List<Mirilix.PDF.Annotations.PolyPointItem>(pPDFPoints);
            
            PlatformPolicy.CompleteCreation(verts);
        }

        void RefreshDisplay ()
        {
            // The refresh is queued to run on the main thread.
            Mirilix.Framework.Util.MainThreadInvoker.ExecuteOnMainThread (() => AApplicationBase.Core.RefreshDisplay(), false);
        }

        void SetDefaultInteraction ()
        {
            Mirilix.Framework.Util.MainThreadInvoker.ExecuteOnMainThread (() => AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(), false);
        }

        public override bool AllowAnnotationSelection
        {
            // Always false, so taps in this mode never select annotations.
            get { return false; }
        }

        public override bool ReturnToDefaultAfterPaste
        {
            get { return true; }
        }

        public override void Paint(Mirilix.Framework.Views.IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (DrawFlash)
            {
                // The flash fills the whole selection shape with SELECT_COLOR instead of outlining
                // it.
                pGraphics.FillPath(pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR), GetScreenPath());
                FlashDrawn = true;
            }
            else
            {
                base.Paint(pDocumentCanvas, pGraphics);

                if (SelectionFinished)
                {
                    // Closes the outline: base.Paint does not join the last vertex to the first.
                    pGraphics.DrawLine(pDocumentCanvas.PDFToScreen(LastPDFVert), pDocumentCanvas.PDFToScreen(FirstPDFVert));
                }
            }
        }

        private Mirilix.PDF.PDFGraphics.Rendering.IPDFGraphicsPath GetScreenPath()
        {
            Mirilix.Apple.PDF.PDFGraphicsPathCG path = new Mirilix.Apple.PDF.PDFGraphicsPathCG();
            if (PDFVerts != null)
            {
                // Starting at 1 joins each vertex to the one before it. Four vertices give three
                // lines, and CloseFigure adds the fourth. With one vertex no line is added, and a
                // null PDFVerts returns an empty path.
                for (int i = 1; i < PDFVerts.Count; i++)
                {
                    path.AddLine(DocumentCanvas.PDFToScreen(PDFVerts[i - 1].Point), DocumentCanvas.PDFToScreen(PDFVerts[i].Point));
                }
                path.CloseFigure();
            }

            return path;
        }

        #endregion
    }
}
