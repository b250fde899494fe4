/*
 * Edits a composite markup: a cloud polygon and a callout free-text annotation, linked to each
 * other through Cloud9Friend. Each input event picks a sub-editor from the annotation under the
 * pointer (the polygon editor for the cloud, the free-text editor for the callout) and forwards
 * the event to it. Press, release, drag and pan keep the chosen sub-editor when the annotation is
 * null, while mouse move and double tap always pick again. Static helpers recognise the pair and
 * realign the callout leader to the cloud.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PDF;
using Mirilix.PDF.Acroforms;
using Mirilix.PDF.Geom;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Forms;
using Mirilix.PDF.Annotations.Incremental;
using Mirilix.PDF.Util;
using Mirilix.Framework.Doc.Interface;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using ValviDor.Model.Core.Interfaces;
using Mirilix.Framework.Util;
using Mirilix.PDF.Managers;

namespace PlatformCommon  
{
    public class EditCloudPlus : EditMarkupBase
    {
        private EditPolyBase m_oEditPoly;
        private EditFreeTextBoxBase m_oEditFreeText;
        /// <summary>
        /// Whichever sub-editor the last pick chose, or null. Painting, the magnifier and the move
        /// offset all read it.
        /// </summary>
        private EditMarkupBase _currentEditor;

        /// <summary>
        /// The linked pair from the last pick. Each one is taken from the other's Cloud9Friend, so
        /// either may be null when the link is not set.
        /// </summary>
        private AnnotationFreeText m_oAnnotFreeText;
        private AnnotationPolygon m_oAnnotCloud;

        #region Constructor

        public EditCloudPlus(string pKey, ISetMeasurementInteractor pSetMeasurementsInteractor) : base(pKey)
        { 
            // Both sub-editors share this editor's key; only the polygon editor receives the
            // measurement interactor.
            this.m_oEditPoly = new EditPolyBase(pKey, pSetMeasurementsInteractor);
            this.m_oEditFreeText = new EditFreeTextBoxBase(pKey);
        }

        #endregion

        #region Public Methods

        public override void Init()
        {
            // Init and Reset go to both sub-editors, not just the current one, so whichever is
            // picked next starts prepared.
            this.m_oEditPoly.Init();
            this.m_oEditFreeText.Init();
        }

        public override void Reset()
        {
            this.m_oEditPoly.Reset();
            this.m_oEditFreeText.Reset();
        }

        private void SetEditorAndAnnots(Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            if (pAnnotation is AnnotationFreeText)
            {
                _currentEditor = m_oEditFreeText;
                m_oAnnotFreeText = pAnnotation as AnnotationFreeText;
                m_oAnnotCloud = m_oAnnotFreeText.Cloud9Friend;
            }
            else if (pAnnotation is AnnotationPolygon)
            {
                _currentEditor = m_oEditPoly;
                m_oAnnotCloud = pAnnotation as AnnotationPolygon;
                m_oAnnotFreeText = m_oAnnotCloud.Cloud9Friend;
            }
            else
            {
                // Any other type, or null, clears the editor and both annotations, so later events
                // are ignored until a cloud part is picked.
                _currentEditor = null;
                m_oAnnotFreeText = null;
                m_oAnnotCloud = null;
            }
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        /// <summary>
        /// Touch events and left-button events share the same begin and finish paths.
        /// </summary>
        public override void TouchesBegan(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            this.InputBegin(e, pAnnotation);
        }

        public override void TouchesEnded(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            this.InputFinish(e, pAnnotation);
        }

        public override void MouseDownLeft(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            this.InputBegin(e, pAnnotation);
        }

        public override void MouseUpLeft(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            this.InputFinish(e, pAnnotation);
        }

        private void InputBegin(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            KeepOrSetEditorAndAnnots(pAnnotation);
            if (_currentEditor != null)
            {
                _currentEditor.InputStart(e, pAnnotation);
            }
        }

        /// <summary>
        /// If the cloud has started being drawn, we don't want to invalidate the cloud once the
        /// mouse has left the page: a null annotation keeps the editor already chosen. Otherwise
        /// the editor and annotations are set from pAnnotation.
        /// </summary>
        private void KeepOrSetEditorAndAnnots(Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            // For example, with the polygon editor chosen, a null annotation keeps it, while a
            // free-text annotation switches to the free-text editor.
            if (_currentEditor == null || pAnnotation != null)
            {
                SetEditorAndAnnots(pAnnotation);
            }
        }

        /// <summary>
        /// Like InputBegin, a null annotation with an editor already chosen keeps that editor, so
        /// a release off the page is still forwarded.
        /// </summary>
        private void InputFinish(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            KeepOrSetEditorAndAnnots(pAnnotation);
            if (_currentEditor != null)
            {
                try
                {
                    _currentEditor.InputEnd(e, pAnnotation);
                }
                finally
                {
                    
                }
            }
            // The magnifier is cleared after every release, whether or not a sub-editor handled
            // it.
            ClearMagnifierView();
        }

        public override bool ShouldDrawMagnifier
        {
            // There is no magnifier while no sub-editor is chosen.
            get { return _currentEditor != null && _currentEditor.ShouldDrawMagnifier; }
        }


        public override void MouseMove(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            // Unlike drag, hover picks again every time, so hovering with a null annotation drops
            // the current editor.
            SetEditorAndAnnots(pAnnotation);
            if (_currentEditor != null)
            {
                _currentEditor.MouseMove(e, pAnnotation);
            }
        }

        public override void MouseDragged(BBMouseEventArgs e, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            KeepOrSetEditorAndAnnots(pAnnotation);
            if (_currentEditor != null)
            {
                _currentEditor.MouseDragged(e, pAnnotation);
            }
        }

        public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Mirilix.PDF.Annotations.Annotation pAnn)
        {
            KeepOrSetEditorAndAnnots(pAnn);
            if (_currentEditor != null)
            {
                _currentEditor.HandlePan(e, pTranslation, pAnn);
            }
        }

        public override void HandleDoubleTap(BBPointF pPoint, Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            SetEditorAndAnnots(pAnnotation);
            // Double tap always goes to the free-text editor with the callout, even when the cloud
            // polygon was tapped, as long as its linked callout exists.
            if (m_oAnnotFreeText != null && m_oEditFreeText != null)
            {
                m_oEditFreeText.HandleDoubleTap(pPoint, m_oAnnotFreeText);
            }
        }

        public override void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            // Nothing is picked here; the event goes to whichever sub-editor the last event chose.
            if (_currentEditor != null)
            {
                _currentEditor.TouchUpControlPoint(pControlPoint, pScreenPoint);
            }
        }


        #endregion

        #region Static Methods

        public override void ControlPointInit()
        {
            // Both sub-editors set up their control points, the free-text editor first.
            this.m_oEditFreeText.ControlPointInit();
            this.m_oEditPoly.ControlPointInit();
        }

        public static void UpdateCalloutAnchorAndStart(AnnotationFreeText pAnnFreeText)
        {
            // Does nothing unless the callout forms a valid linked pair.
            if (!pAnnFreeText.IsValidCloud9())
            {
                return;
            }

            // Calculate knee and end
            List<BBPointF> pNewArrows;
            BBMatrix newMatrix;
            // Finds where the leader starts on the cloud for the current knee, and also returns
            // arrow points and a matrix that are reused below.
            BBPointF kneePoint = pAnnFreeText.Cloud9Friend.CalculateLeaderStartPoly(pAnnFreeText.CalloutKnee, out pNewArrows, out newMatrix);

            BBPointF knee;
            BBPointF end;
            // Recomputes knee and end against the text box rectangle while keeping the current
            // knee-to-end length.
            EditFreeTextBoxBase.CalculateKneeAndEndFromStartAndRectangle(pAnnFreeText.RectangleF, kneePoint, 
                GraphicUtil.LineLength(pAnnFreeText.CalloutKnee, pAnnFreeText.CalloutEnd), 
                out knee, out end);

            // The leader start on the cloud is recalculated for the new knee with the same arrows
            // and matrix.
            BBPointF newStartPoint = pAnnFreeText.Cloud9Friend.CalculateLeaderStartCloud(knee, pNewArrows, newMatrix, kneePoint);
            pAnnFreeText.CalloutEnd = end;
            pAnnFreeText.CalloutKnee = knee;

            // Move the multiple start point to fit the new callout
            pAnnFreeText.MoveControlPoint(pAnnFreeText.ControlPointsCalloutStart[0], newStartPoint);
        }

        #endregion

        #region Reacton

        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if(_currentEditor != null)
            {
                _currentEditor.Paint(pDocumentCanvas, pGraphics);
                // The sub-editor's magnifier point is copied after painting, so this editor
                // reports the same position.
                this.MagnifierPoint = _currentEditor.MagnifierPoint;
            }
        }


        public override BBPointF MoveOffsetScreen
        {
            get 
            {
                if (_currentEditor != null)
                {
					// The polygon editor's offset is always exposed, the free-text editor's only
					// while Alt is held; otherwise the empty point is returned.
					if (_currentEditor == m_oEditPoly || AApplicationBase.Core.InputManagerInterface.ALTDown)
                    {
                        return _currentEditor.MoveOffsetScreen;
                    }
                }
                return BBPointF.Empty;
            }
        }

        public static Boolean ContainsCloudPlus(IEnumerable<Annotation> pAnnotations)
        {
            // True when any annotation is a callout free text or a cloud polygon, whether linked
            // or not.
            return pAnnotations.Any(IsCloudPlusPartial);
        }

        public static Boolean IsCloudPlusPartial(Annotation pAnnotation)
        {
            // Only the types are checked, so a lone cloud polygon with no friend qualifies.
            return pAnnotation is AnnotationFreeText && (pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout ||
                pAnnotation is AnnotationPolygon && (pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud;
        }

        public static Boolean IsCloudPlusComplete(Annotation pAnnotation)
        {
            // Requires the link: a callout that is a valid pair, or a polygon that has a
            // Cloud9Friend.
            return pAnnotation is AnnotationFreeText && (pAnnotation as AnnotationFreeText).IsValidCloud9() ||
                pAnnotation is AnnotationPolygon && (pAnnotation as AnnotationPolygon).Cloud9Friend != null;
        }

        internal static Boolean IsCloud9Markup(List<Annotation> pActiveAnnotations)
        {
            // Only an exact pair of one free text and one polygon, in either order, can qualify.
            if (pActiveAnnotations.Count != 2)
            {
                return false;
            }

            var ann1 = pActiveAnnotations[0];
            var ann2 = pActiveAnnotations[1];

            AnnotationFreeText ftAnnot;
            AnnotationPolygon polyAnnot;

            if (ann1 is AnnotationFreeText && ann2 is AnnotationPolygon)
            {
                ftAnnot = ann1 as AnnotationFreeText;
                polyAnnot = ann2 as AnnotationPolygon;
            }
            else if (ann1 is AnnotationPolygon && ann2 is AnnotationFreeText)
            {
                ftAnnot = ann2 as AnnotationFreeText;
                polyAnnot = ann1 as AnnotationPolygon;
            }
            else
            {
                return false;
            }
            
            Boolean isValidFt = false;
            // In a temporary document the callout type alone is enough; otherwise the full
            // linked-pair check applies.
            if (ftAnnot.Document.IsTemp)
            {
                isValidFt = ftAnnot.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout;
            }
            else
            {
                isValidFt = ftAnnot.IsValidCloud9();
            }

            Boolean isValidPoly = false;
            // The polygon needs only the Cloud type when the second entry's document is temporary
            // or the AddCloudPlus interaction is running; otherwise it must already have a friend.
            if (ann2.Document.IsTemp || AApplicationBase.Core.InputManagerInterface.CurrentInteraction.Key == "AddCloudPlus")
            {
                isValidPoly = polyAnnot.PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud;
            }
            else
            {
				isValidPoly = polyAnnot.Cloud9Friend != null;
            }
            
            return isValidFt && isValidPoly;
        }


        #endregion
    }
}
