/*
 * Freehand pen and highlighter tool for a PDF canvas. Touch and mouse input feeds points into a
 * smooth-curve drawer, which paints a live layer while the stroke is drawn. CommitInk then turns
 * the gathered paths into a new ink annotation on the active page, copying the settings of the
 * temp ink annotation. It runs when the commit timer fires after input up, on Reset, or on a
 * tablet page commit. In highlighter mode with text highlighting switched on, input over text goes
 * to the SelectText base, which builds a text highlight instead of ink. Init must run before any
 * input, because it creates the drawer that nearly every other method uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF.PageContent;
using Mirilix.PDF.Annotations;
using SelleTro.Logging;
using System.Collections.Generic;
using SelleTro;
using Mirilix.Framework.Util;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Dependencies;
using PlatformCommon;

namespace PlatformCommon
{
    public class AddInkTablet : SelectText, IAddAnnotation
    {
        /// <summary>
        /// Pen width for the highlighter when no temp ink annotation exists, and the border width
        /// given to a newly built highlight temp ink.
        /// </summary>
        public const float HIGHLIGHT_WIDTH = 12;
        private const float HIGHLIGHT_OPACITY = .25f;

        /// <summary>
        /// Axis that a stroke is locked to while SHIFT is held. Unknown means GetShiftPoint has not
        /// yet picked an axis from the movement.
        /// </summary>
        private enum ShiftDirectionEnum
        {
            Unknown = 0,
            Horizontal,
            Vertical
        }

        private ShiftDirectionEnum m_eShiftDirection;
        private bool m_bHighLight;
        /// <summary>
        /// True when the commit interval preference is zero. In that case the timer's Interval is
        /// left at its default value.
        /// </summary>
        private bool m_bNoCommitInterval;
        /// <summary>
        /// Temp ink annotation that supplies the pen attributes. InitPenAttributes refreshes it,
        /// and it is preferred as the template when committing and when building text highlights.
        /// </summary>
        private Mirilix.PDF.Annotations.AnnotationInk m_oCachedTempInk;
        /// <summary>
        /// When this is non-null, BuildTempAnnotation restores it as the temp annotation and then
        /// clears it.
        /// </summary>
        private Mirilix.PDF.Annotations.AnnotationInk m_oSavedTempInkWhileErasing;
        /// <summary>
        /// Commits pending strokes. It is enabled on input up and disabled on input down and at the
        /// start of every commit, so strokes started before it fires stay pending and are committed
        /// together.
        /// </summary>
        private System.Timers.Timer m_oCommitTimer; 
        /// <summary>
        /// Created in Init. It holds the gathered points and draws the live stroke layer.
        /// </summary>
        private DrawSmoothCurve m_oDrawSmoothCurve;
        private float m_fWidth;
        private BBColor m_oColor;
        private IAddInkPolicy m_oPolicy;

        /// <summary>
        /// Reads the commit interval preference and subscribes to annotation updates and mode
        /// switches. Event subscriptions made here are not removed in Reset; only the orientation
        /// handler is.
        /// </summary>
        public AddInkTablet(string pKey, bool pHighLight)
            : base(pKey)
        {
            m_bHighLight = pHighLight;
            int pCommitInterval = ApplePreferences.Keg.PenCommitInterval;
            m_bNoCommitInterval = pCommitInterval == 0;
            m_oCachedTempInk = null;
            m_oCommitTimer = new System.Timers.Timer();
            if (!m_bNoCommitInterval)
            {
                m_oCommitTimer.Interval = pCommitInterval;
            }
            // Elapsed is raised on a thread-pool thread, which is why the tick handler hands
            // CommitInk to the main thread.
            m_oCommitTimer.Elapsed += m_oCommitTimer_Tick;
            Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;

            AApplicationBase.Core.InputManagerInterface.OnBeforeInteractionModeSwitch += m_oRedline_OnBeforeInteractionModeSwitch;
        }

        /// <summary>
        /// Shows the base text cursor only when the selection type is text flow or text box and
        /// text highlighting is toggled on. Otherwise it shows the highlight or pen cursor,
        /// depending on the mode.
        /// </summary>
        public override ICursor Cursor
        {
            get
            {
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextFlow:
                    case SelectionTypeEnu.TextBox:
                        if (TextHighlightEnabled)
                            return base.Cursor;
                        break;
                }
                return m_bHighLight ? GetCursor(CursorEnum.Highlight) : GetCursor(CursorEnum.Pen);
            }
        }

        public override AInteractionBase.AutoPanTypeEnu AutoPan
        {
            get { return AInteractionBase.AutoPanTypeEnu.None; }
        }

        /// <summary>
        /// Created lazily by the input manager on first use, with this tool passed in.
        /// </summary>
        private IAddInkPolicy PlatformPolicy
        {
            get
            {
                if (m_oPolicy == null)
                {
                    m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateAddInkPolicy(this);
                }
                return m_oPolicy;
            }
        }

        public override bool ValidateSecurity(Mirilix.PDF.Security.DocSecurityFlags pDocSecurityFlags)
        {
            // Null security flags count as no permission, so ink is allowed only when commenting
            // is permitted.
            return pDocSecurityFlags?.CanComment ?? false;
        }

        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }

        public override bool IsMarkup
        {
            get { return true; }
        }

        /// <summary>
        /// True only when the current interaction key matches this instance's mode. This stops a
        /// pen instance from reacting to a highlighter's temp annotation updates, and the other way
        /// round.
        /// </summary>
        private bool IsMyInteractiveMode
        {
            get
            {
                if (m_bHighLight && AApplicationBase.Core.InputManagerInterface.CurrentInteraction.Key != "AddInkHighlight")
                    return false;
                else if (!m_bHighLight && AApplicationBase.Core.InputManagerInterface.CurrentInteraction.Key != "AddInk")
                    return false;
                else
                    return true;
            }
        }

        public override bool IsCursorSupported
        {
            get 
            {
                return false;
            }
        }

        public override bool UseTextBoxAsDefault
        {
            get { return false; }
        }

        private void m_oRedline_OnBeforeInteractionModeSwitch(string pOldInteractionMode, string pNewInteractionMode)
        {
        }

        /// <summary>
        /// When the temp ink annotation changes while this tool is the active interaction, pen
        /// attributes are re-read and the canvas is repainted, so the next stroke uses the new
        /// settings.
        /// </summary>
        void Documents_OnAnnotationUpdate(Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            if (IsMyInteractiveMode && pAnnotation == Mirilix.Framework.Redline.Core.TempAnnotation && pAnnotation is Mirilix.PDF.Annotations.AnnotationInk)
            {
                InitPenAttributes();
                DocumentCanvas.Refresh();
            }
        }

        /// <summary>
        /// CommitInk touches the canvas and annotations, so it is marshalled onto the main thread.
        /// </summary>
        void m_oCommitTimer_Tick(object sender, EventArgs e)
        {
            MainThreadInvoker.ExecuteOnMainThread(CommitInk, false);
        }

        public override void Init()
        {
            LoggerUtilities.Logger.Log("Init AddInk");

            // The drawer must exist before PlatformPolicy.Init and InitPenAttributes run, because
            // both use it.
            m_oDrawSmoothCurve = (Mirilix.Framework.Redline.Factory as IPlatformCommonFactory).CreateDrawSmoothCurve();

            PlatformPolicy.Init(m_oDrawSmoothCurve);
            InitPenAttributes();

            AApplicationBase.Core.OnAfterOrientationChange += AApplication_AfterOrientationChange;

            m_eShiftDirection = ShiftDirectionEnum.Unknown;
            base.Init();
        }

        /// <summary>
        /// Starts from a 1-point, opaque red pen. The temp ink's width, color and opacity override
        /// these defaults. Without a temp ink, the highlighter falls back to yellow at
        /// HIGHLIGHT_WIDTH. Any highlighting then forces the opacity to 0.5.
        /// </summary>
        private void InitPenAttributes()
        {
            m_oCachedTempInk = Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationInk;
            m_fWidth = 1;
            m_oColor = BBColor.Red;
            float fOpacity = 1;
            if (m_oCachedTempInk != null)
            {
                m_fWidth = m_oCachedTempInk.BorderWidth;
                m_oColor = m_oCachedTempInk.Color;
                fOpacity = m_oCachedTempInk.Opacity;
            }
            else if (m_bHighLight)
            {
                m_fWidth = HIGHLIGHT_WIDTH;
                m_oColor = BBColor.Yellow;
            }
            if (m_bHighLight || (m_oCachedTempInk != null && m_oCachedTempInk.Highlight))
            {
                fOpacity = .5f;
            }
            // Folds the opacity into the alpha channel. For example, 0.5 × 255 = 127.5 truncates
            // to 127, and opacity 1 gives 255.
            m_oColor = BBColor.FromArgb((int)(fOpacity * 255), m_oColor);
            m_oDrawSmoothCurve.InitPenAttributes(m_oColor, m_fWidth);
        }

        /// <summary>
        /// Pending strokes are committed first so that leaving the tool keeps them. After that the
        /// live layer is removed and the orientation handler added in Init is unsubscribed.
        /// </summary>
        public override void Reset()
        {
            CommitInk();

            //Clear the ink back to the starting point, we just went out
            m_oDrawSmoothCurve.RemoveDrawingLayer();
            AApplicationBase.Core.OnAfterOrientationChange -= AApplication_AfterOrientationChange;

            m_eShiftDirection = ShiftDirectionEnum.Unknown;
            base.Reset();
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsTabletStylus
        {
            get
            {
                return true;
            }
        }

        protected override bool SupportTextBoxSelection
        {
            get
            {
                return false;
            }
        }

        public override bool InterceptShift
        {
            get 
            { 
                return false; 
            }
        }

        /// <summary>
        /// True for null, for no paths, or when every path is empty. For example, [[],[]] gives
        /// true, while [[],[p]] gives false at the first non-empty path.
        /// </summary>
        private static bool EmptyInk(List<List<BBPointF>> pInk)
        {
            if (pInk == null)
                return true;

            bool bEmptyInk = true;
            foreach (List<BBPointF> path in pInk)
            {
                if (path.Count > 0)
                {
                    bEmptyInk = false;
                    break;
                }
            }
            return bEmptyInk;
        }

        /// <summary>
        /// Drops the live drawing layer whenever the device orientation changes while the tool is
        /// initialised.
        /// </summary>
        public void AApplication_AfterOrientationChange()
        {
            m_oDrawSmoothCurve.RemoveDrawingLayer();
        }

        /// <summary>
        /// Returns early, leaving the gathered points in place, when there is no document context,
        /// no points or no active page. Otherwise it creates an ink annotation on the active page,
        /// copies the template's data, adds every drawn path, then clears the drawer and repaints.
        /// </summary>
        private void CommitInk()
        {
            // Disable the commit interval.  We got some indications
            // that the commit timer may fire twice, adding ink when there are
            // no paths.  I am unsure how that can happen, so for now we will
            // disable the timer.
            m_oCommitTimer.Enabled = false;
            IDocumentCanvas pDocumentCanvas = DocumentCanvas;
            Mirilix.Core.Framework.DocumentView.IDocumentContextCore oDocumentContext = pDocumentCanvas.DocumentContext;
            if (oDocumentContext == null)
                return;

            if (EmptyInk(m_oDrawSmoothCurve.SmoothCurveMath.Points))
                return;


            if (oDocumentContext.ActivePage == null)
                return;

            AnnotationInk oNewInk = oDocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Ink) as AnnotationInk;
            // The as cast binds tighter than ??, so the cached temp ink is used first, and the
            // current temp annotation is used only when the cache is null.
            AnnotationInk oOriginalAnnotation = m_oCachedTempInk ?? Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationInk;
            if (oOriginalAnnotation != null)
            {
                oNewInk.SetData(oOriginalAnnotation.GetData(false), false, false);
            }

            // The finally block guarantees that EndAddPath pairs with BeginAddPath even if adding
            // a path throws.
            try
            {
                oNewInk.BeginAddPath();
                foreach (List<BBPointF> path in m_oDrawSmoothCurve.Points)
                {
                    oNewInk.AddPath(path.ToArray());
                }
            }
            finally
            {
                oNewInk.EndAddPath();
            }
            oNewInk.Rebuild();
            // Clearing the drawer's path and points keeps the committed strokes from being painted
            // again over the new annotation, and starts the next stroke fresh.
            m_oDrawSmoothCurve.SmoothCurveMath.PathToDraw = null;
            m_oDrawSmoothCurve.Points.Clear();
            m_oDrawSmoothCurve.RefreshLayer();
            pDocumentCanvas.Refresh();            
        }

        /// <summary>
        /// Acts as an exclusive-or of the preference and CTRL, so holding CTRL inverts the
        /// preference. With the preference on and CTRL down this is false; with the preference off
        /// and CTRL down it is true.
        /// </summary>
        private static bool TextHighlightEnabled
        {
            get
            {
                return (ApplePreferences.Keg.EnableTextHighlighting && !AApplicationBase.Core.InputManagerInterface.CTRLDown 
                    || (!ApplePreferences.Keg.EnableTextHighlighting && AApplicationBase.Core.InputManagerInterface.CTRLDown));
            }
        }
        /// <summary>
        /// Only the highlighter with text highlighting forwards hover to text selection; the plain
        /// pen ignores mouse movement.
        /// </summary>
        public override void MouseMove(IDocumentCanvas pDocumentCanvas, BBPointF pPoint, Annotation pAnnotation)
        {
            if (m_bHighLight && TextHighlightEnabled)
            {
                base.MouseMove(pDocumentCanvas, pPoint, pAnnotation);
            }
        }

        /// <summary>
        /// The drawing layer is set up before the first point is added.
        /// </summary>
        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
            PlatformPolicy.SetupDrawingLayer();
            InputDown(e, pAnnotation);
            BypassTouchesBegan(e, pAnnotation);
        }

        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e, pAnnotation);
        }

        /// <summary>
        /// Stops the commit timer so that a new stroke joins any pending ones. In highlighter text
        /// mode over text, pending ink is committed first and a text selection starts instead of a
        /// stroke.
        /// </summary>
        private void InputDown(BBMouseEventArgs e, Annotation pAnnotation)
        {
            TouchPoint = DocumentCanvas.ScreenToPDF(e.Location);
            m_oCommitTimer.Enabled = false;
            
            MouseMove(DocumentCanvas, e.Location, pAnnotation);

            if (m_bHighLight && TextHighlightEnabled)
            {
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextFlow:
                    case SelectionTypeEnu.TextBox:
                        CommitInk();
                        base.TouchesBegan(e, pAnnotation);
                        return;
                }
            }

            // added this to the mouse down to show the first instance of the ink
            m_oDrawSmoothCurve.SmoothCurveMath.AddPoint(DocumentCanvas.ScreenToPDF(e.Location), e.Location);
        }

        /// <summary>
        /// When Drag returns true, a text selection is in progress and the base handles the pan.
        /// Otherwise the base logic is bypassed.
        /// </summary>
        public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
        {
            if (Drag(e, pAnn))
                base.HandlePan(e, pTranslation, pAnn);
            else
                BypassHandlePan(e, pTranslation, pAnn);
        }

        public override void HandleDoubleTap(BBPointF pPoint, Annotation pAnnotation)
        { }

        /// <summary>
        /// Locks the axis on the first call after a reset: the larger displacement wins, and a tie
        /// goes horizontal. For example, start (0,0) and point (3,5) lock vertical, so the result
        /// is (0,5). Later points keep that axis until OnSHIFTChange resets it.
        /// </summary>
        protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out Mirilix.PDF.Measurement.Vector.PDFVectorDataSnapAngle pSnapAngle)
        {
            pSnapAngle = Mirilix.PDF.Measurement.Vector.PDFVectorDataSnapAngle.None;
            if (m_eShiftDirection == ShiftDirectionEnum.Unknown)
            {
                float fXDist = Math.Abs(pPoint.X - pStartPoint.X);
                float fYDist = Math.Abs(pPoint.Y - pStartPoint.Y);
                if (fYDist > fXDist)
                    m_eShiftDirection = ShiftDirectionEnum.Vertical;
                else
                    m_eShiftDirection = ShiftDirectionEnum.Horizontal;
            }
            switch (m_eShiftDirection)
            {
                case ShiftDirectionEnum.Horizontal:
                    pPoint.Y = pStartPoint.Y;
                    break;
                case ShiftDirectionEnum.Vertical:
                    pPoint.X = pStartPoint.X;
                    break;
            }
            return pPoint;
        }

        /// <summary>
        /// Returns true if the device handled the 'mouse move' 
        /// </summary>
        private bool Drag(BBMouseEventArgs e, Annotation pAnnotation)
        {
            m_oDidPan = true;
            Mirilix.PDF.Measurement.Vector.PDFVectorDataSnapAngle snapAngle;
            SetPanPoint(e.Location, out snapAngle);
            if (m_bHighLight && TextHighlightEnabled)
            {
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextFlow:
                    case SelectionTypeEnu.TextBox:
                        return true;
                }
            }

            // No point was added on input down, so there is no stroke to extend.
            if (EmptyInk(m_oDrawSmoothCurve.SmoothCurveMath.Points))
            {
                return false;
            }

            PlatformPolicy.SetupDrawingLayer();
            m_oDrawSmoothCurve.AddPointDrag(PanPoint, DocumentCanvas.PDFToScreen(PanPoint));
            return false;
        }

        /// <summary>
        /// Repaints only the stroke's bounds, inflated by 20 in each direction, to cover pen width
        /// and smoothing.
        /// </summary>
        public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (Drag(e, pAnnotation))
                base.MouseDragged(e, pAnnotation);
            else if (!EmptyInk(m_oDrawSmoothCurve.SmoothCurveMath.Points))
            {
                BBRectangleF oDirtyRect = m_oDrawSmoothCurve.BoundingRect;
                oDirtyRect.Inflate(20, 20);

                DocumentCanvas.RefreshFromInteraction(oDirtyRect);
            }
        }
        public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
        {
            ClearMagnifierView();
            InputUp(e, pAnnotation);
            BypassTouchesEnded(e, pAnnotation);
        }

        public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputUp(e, pAnnotation);
            BypassMouseUpLeft(e, pAnnotation);
        }

        /// <summary>
        /// Arms the commit timer. In highlighter text mode the base ends the text selection;
        /// otherwise the drawer flushes touches that have not yet been drawn.
        /// </summary>
        private void InputUp(BBMouseEventArgs e, Annotation pAnnotation)
        {
            m_oCommitTimer.Enabled = true;
            if (m_bHighLight && TextHighlightEnabled)
            {
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextFlow:
                    case SelectionTypeEnu.TextBox:
                        base.TouchesEnded(e, pAnnotation);
                        return;
                }
            }

            m_oDrawSmoothCurve.DrawRemainingTouches();
        }

        protected override bool RefreshAfterDoubleClick
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// For the highlighter in text mode, builds a highlight markup from the selected text,
        /// using the cached or temp ink as the template.
        /// </summary>
        protected override void CompleteCreation(Annotation pAnn)
        {
            if (m_bHighLight && TextHighlightEnabled)
            {
                AnnotationInk pAnnotationToCopyFrom = m_oCachedTempInk ?? Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationInk;
                AApplicationBase.Core.BuildTextMarkupFromSelectedText(AnnotationTypeEnu.Highlight, pAnnotationToCopyFrom, Mirilix.PDF.APreferences.Keg.CopyTextIntoTextMarkups, true);
                DocumentCanvas.Refresh();
            }
        }

        /// <summary>
        /// Restores a saved ink annotation if there is one. Otherwise, when the temp annotation is
        /// not ink, it creates one on the temp page: a yellow multiply-blended highlight at
        /// HIGHLIGHT_WIDTH in highlighter mode, or width 1 in pen mode. Pen attributes are
        /// refreshed afterwards in every case.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (m_oSavedTempInkWhileErasing != null)
            {
                Mirilix.Framework.Redline.Core.TempAnnotation = m_oSavedTempInkWhileErasing;
                m_oSavedTempInkWhileErasing = null;
            }
            else if (!(Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationInk))
            {
                AnnotationInk oInk = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Ink) as AnnotationInk;
                Mirilix.Framework.Redline.Core.TempAnnotation = oInk;
                if (m_bHighLight)
                {
                    oInk.Color = BBColor.Yellow;
                    oInk.BorderWidth = HIGHLIGHT_WIDTH;
                    oInk.BlendMode = Mirilix.Core.Utilities.Graphics.BlendModeEnum.Multiply;
                }
                else
                {
                    oInk.BorderWidth = 1;
                }
                oInk.SetSubject();
                Mirilix.Framework.Redline.Core.TempAnnotation.Rebuild();
            }

            InitPenAttributes();
        }

        /// <summary>
        /// The magnifier point is set to the pan point only while painting, and it is reset to
        /// empty after the stroke is drawn. On the text-selection return path, the point is left
        /// set.
        /// </summary>
        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            MagnifierPoint = BBPointF.Empty;
            if (m_oDidPan)
            {
                MagnifierPoint = DocumentCanvas.PDFToScreen(PanPoint);
            }

            if (m_bHighLight && TextHighlightEnabled)
            {
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextFlow:
                    case SelectionTypeEnu.TextBox:
                        base.Paint(pDocumentCanvas, pGraphics);
                        return;
                }
            }

            //Watch for double-drawing 
            if (PlatformPolicy.ShouldDrawPath)
                m_oDrawSmoothCurve.Paint(pGraphics);
            MagnifierPoint = BBPointF.Empty;
        }

        public override bool ShouldDrawMagnifier
        {
            get
            {
                return ApplePreferences.Keg.MagnifierViewOnMarkup;
            }
        }

        public override bool RemoveDrawingView
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A tablet page commit saves pending strokes immediately instead of waiting for the timer.
        /// </summary>
        public override void OnTabletPageCommit()
        {
            CommitInk();
        }

        public void DrawPath(CoreGraphics.CGContext pContext)
        {
            m_oDrawSmoothCurve.DrawPath(pContext);
        }

        /// <summary>
        /// Resets the axis so GetShiftPoint picks one again. When SHIFT is pressed, the current pen
        /// position becomes the anchor, so the locked line starts from where the pen is.
        /// </summary>
        protected internal override void OnSHIFTChange()
        {
            m_eShiftDirection = ShiftDirectionEnum.Unknown;
            if (SHIFTDown)
                TouchPoint = PanPoint;
            base.OnSHIFTChange();
        }
    }
}
