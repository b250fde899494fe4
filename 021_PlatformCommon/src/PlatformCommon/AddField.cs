/*
 * Base interaction for placing field-like annotations. On a left press it hit-tests the active
 * page's annotations; if the hit passes ValidateFieldType, it selects that annotation and may hand
 * control to the EditMode interaction. Otherwise the press falls through to text selection or a
 * rectangle drag, depending on AllowTextSelect. m_bProcessTrigger ties each press to the following
 * release, so the release after a handled hit does nothing. Hover uses the same hit test to choose
 * a control-point or selection cursor. Subclasses supply EditMode and ValidateFieldType and toggle
 * mode-wide state in EnterMode and ExitMode, which Init and Reset call before repainting.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.Views;
using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Framework.DocumentView;

namespace PlatformCommon
{
    public abstract class AddField : SelectText
    {
        /// <summary> True if the trigger should be processed in MouseDown </summary>
        bool m_bProcessTrigger;

        bool m_bMouseDownLeft;
        BBPointF m_oMouseDownPoint;

        /// <summary>
        /// Interaction key that a single click switches to when AllowEditMode accepts the
        /// annotation that was hit.
        /// </summary>
        protected abstract String EditMode
        {
            get;
        }

        /// <summary>
        /// Called with whatever ProcessTrigger returned, both when the button is pressed and while
        /// hovering.
        /// </summary>
        protected abstract bool ValidateFieldType(Annotation pAnnotation);

        public AddField(String pKey)
            : base(pKey)
        {
            m_bMouseDownLeft = false;
            m_oMouseDownPoint = BBPointF.Empty;
        }

        /// <summary>
        /// EnterMode runs after the base setup, and the refresh then repaints with the mode's state
        /// applied.
        /// </summary>
        public override void Init()
        {
            base.Init();
            EnterMode();
            DocumentCanvas.Refresh();
        }
        public override void Reset()
        {
            base.Reset();
            ExitMode();
            DocumentCanvas.Refresh();
        }

        /// <summary>
        /// Gate for selecting a hit field on a single click and for the hover cursor. Returning
        /// false makes single clicks on that field do nothing beyond consuming the press.
        /// </summary>
        protected virtual bool AllowSelect(Annotation pAnn)
        {
            return true;
        }

        /// <summary> True if the selected annotation should enter the EditMode after a single click </summary>
        protected virtual bool AllowEditMode(Annotation pAnn)
        {
            return true;
        }
        /// <summary>
        /// When true, a Shift-click adds to the selection instead of replacing the active
        /// annotation.
        /// </summary>
        protected virtual bool AllowMultiSelect { get { return false; } }

        protected virtual bool AllowTextSelect { get { return false; } }

        protected override bool SupportTextBoxSelection { get { return AllowTextSelect; } }


        protected virtual void EnterMode() { }

        protected virtual void ExitMode() { }

        public override bool GenericSelectionSupported { get { return true; } }

        public override bool UseTextBoxAsDefault { get { return false; } }
        public override bool SupportSnapToGrid { get { return true; } }
        public override bool InterceptShift { get { return false; } }
        public override bool IsCursorSupported { get { return false; } }

        protected override bool ClearAnnotationInInit { get { return false; } }


        /// <summary>
        /// Shows a crosshair for drawing a rectangle unless text selection is enabled, in which
        /// case the base text cursor is used.
        /// </summary>
        public override ICursor Cursor
        {
            get
            {
                if (AllowTextSelect)
                {
                    return base.Cursor;
                }
                return GetCursor(CursorEnum.Crosshair);
            }
        }


        public override bool AllowAnnotationSelection { get { return false; } }

        /// <summary>
        /// Sets the input annotation first, then makes it the active annotation unless Shift is
        /// held with multi-select on. When edit mode is allowed, it switches the current
        /// interaction and replays this same press on it, so the new interaction receives the click
        /// that started the drag.
        /// </summary>
        internal virtual void ProcessFieldSingleClick(BBMouseEventArgs e, IDocumentContextCore pDocumentContext, Annotation pAnnotation)
        {
            if (AllowSelect(pAnnotation))
            {
                AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation = pAnnotation;

                if (!SHIFTDown || !AllowMultiSelect)
                {
                    pDocumentContext.ActiveAnnotation = pAnnotation;
                }
                if (AllowEditMode(pAnnotation))
                {
                    AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction(EditMode);
                    AApplicationBase.Core.InputManagerInterface.CurrentInteraction.MouseDownLeft(e, pAnnotation);
                }
            }
        }

        /// <summary>
        /// A double click only records the annotation as the input and active annotation;
        /// subclasses add the actual action.
        /// </summary>
        internal virtual void ProcessFieldDoubleClick(BBMouseEventArgs e, IDocumentContextCore pDocumentContext, Annotation pAnnotation)
        {
            AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation = pAnnotation;
            pDocumentContext.ActiveAnnotation = pAnnotation;
        }

        internal virtual void ProcessFieldRightClick(BBMouseEventArgs e, IDocumentContext pDocumentContext, Annotation pAnnotation)
        {
            AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation = pAnnotation;
            pDocumentContext.ActiveAnnotation = pAnnotation;
        }

        /// <summary>
        /// Hit-tests first. A valid field consumes the press and sets m_bProcessTrigger, even for
        /// click counts other than 1 or 2, which do nothing else. A miss notifies the canvas
        /// through PageClick and then starts either a text selection or a rectangle.
        /// </summary>
        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            m_bMouseDownLeft = true;
            m_oMouseDownPoint = (BBPointF)e.Location;
            IDocumentCanvas dc = DocumentCanvas;
            IDocumentContextCore oDocumentContext = dc.DocumentContext;

            Page pPage = oDocumentContext.ActivePage;
            BBPointF pMouseLocationPDF = dc.ScreenToPDF((BBPointF)e.Location);

            // Cleared on every press, so a flag left over from an earlier hit cannot swallow this
            // press's release.
            m_bProcessTrigger = false;

            if (pPage != null && oDocumentContext != null)
            {
                //Search for the annotation under the mouse
                TriggerItem pI = new TriggerItem(pMouseLocationPDF, TriggerItem.TriggerItemEnu.MOUSE_DOWN_LEFT, e, false);
                Annotation pCallbackAnnotation = pPage.Annotations.ProcessTrigger(pI,
                    oDocumentContext.Rotation, oDocumentContext.Scale * Redline.BaseScaleX,
                    oDocumentContext.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown,
                    AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations.ToAnnotList());

                if (ValidateFieldType(pCallbackAnnotation))
                {
                    m_bProcessTrigger = true;
                    switch (e.Clicks)
                    {
                        case 1:
                            ProcessFieldSingleClick(e, oDocumentContext, pCallbackAnnotation);
                            break;
                        case 2:
                            ProcessFieldDoubleClick(e, oDocumentContext, pCallbackAnnotation);
                            break;
                    }
                    return;
                }
                else
                {
                    dc.PageClick((BBPointF)e.Location);
                }
            }

            if (AllowTextSelect)
            {
                base.MouseDownLeft(e, pAnnotation);
            }
            else
            {
                MouseDownLeftRectangle(e, pAnnotation);
            }
        }

        /// <summary>
        /// Counterpart of MouseDownLeft. If the press hit a field, the release is consumed once and
        /// the flag is reset. Otherwise the release finishes the text selection or the rectangle.
        /// </summary>
        public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            m_bMouseDownLeft = false;
            if (m_bProcessTrigger)
            {
                //Trigger annotation has already been processed -- do nothing
                m_bProcessTrigger = false;
                return;
            }
            if (AllowTextSelect)
            {
                base.MouseUpLeft(e, pAnnotation);
            }
            else
            {
                MouseUpLeftRectangle(e, pAnnotation);
            }
        }

        /// <summary>
        /// Hover runs the same hit test as a press, with the MOUSE_DOWN_LEFT trigger type, to
        /// choose the cursor. Over a selectable field it shows the control-point cursor when the
        /// pointer is on a control point and security allows it, otherwise the markup-select
        /// cursor. It then returns before the drag handling.
        /// </summary>
        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            IDocumentContextCore oDocumentContext = DocumentCanvas.DocumentContext;
            Page pPage = oDocumentContext.ActivePage;
            BBPointF pMouseLocationPDF = DocumentCanvas.ScreenToPDF((BBPointF)e.Location);
            Annotation pCallbackAnnotation = null;

            if (pPage != null && oDocumentContext != null)
            {
                //Search for the annotation to hover over
                TriggerItem pI = new TriggerItem(pMouseLocationPDF, TriggerItem.TriggerItemEnu.MOUSE_DOWN_LEFT, e, false);
                pCallbackAnnotation = pPage.Annotations.ProcessTrigger(pI,
                    oDocumentContext.Rotation, oDocumentContext.Scale * Redline.BaseScaleX,
                    oDocumentContext.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown,
                    AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations.ToAnnotList());

                if (ValidateFieldType(pCallbackAnnotation) && AllowSelect(pCallbackAnnotation))
                {
                    AApplicationBase.Core.UnitsManager.Reset(DocumentCanvas);

                    ControlPoint pControlPoint = TryGetControlPoint(pCallbackAnnotation, (BBPointF)e.Location);
                    if (pControlPoint != null && ValidateSecurity(pCallbackAnnotation.Document.DocSecurityFlags))
                    {
                        ICursor pCursor = AApplicationBase.Core.GetControlPointCursor(pControlPoint);
                        DocumentCanvas.SetDocumentCursor(pCursor);
                    }
                    else
                    {
                        DocumentCanvas.SetDocumentCursor(GetCursor(CursorEnum.MarkupSelect));
                    }
                    return;
                }
            }

            if (AllowTextSelect)
            {
                base.MouseMove(e, pAnnotation);
            }
            else
            {
                MouseMoveRectangle(e, pAnnotation);
            }
        }


    }
}
