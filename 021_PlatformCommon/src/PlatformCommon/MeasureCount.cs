/*
 * Implements an interaction mode for placing count marks on a PDF page. Each left click or tap
 * stores a point in PDF coordinates, and Paint previews the pending points using the style of a
 * cached template annotation. Undo removes pending points one at a time. When Reset runs on a
 * mode, page or document switch, CreateCount turns the points into MeasureCount annotations inside
 * one batch. These are grouped with the annotation being resumed, if any, and stamped with the
 * group total. Totals are reported to the ISetMeasurementInteractor after every add or undo.
 */
namespace PlatformCommon
{
    using Mirilix.Framework;
    using Mirilix.Core.Framework.DocumentView;
    using Mirilix.Framework.View.Input;
    using Mirilix.Framework.Views;
    using Mirilix.Core.Graphics;
    using Mirilix.PDF;
    using Mirilix.PDF.Annotations;
    using Mirilix.Types.Core.Enums;
    using Mirilix.Apple.Resources;
    using Mirilix.PDF.Dependencies;
    using Mirilix.PDF.Measurement;
    using Mirilix.PDF.PDFGraphics.Rendering;
    using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
    using Mirilix.PDF.Security;
    using ValviDor.Model.Core.Interfaces;
    using ValviDor.Model.PDF.Core.Models;
    using System.Collections.Generic;

    public class MeasureCount : AInteractionBase, IAddAnnotation
    {
        /// <summary>
        /// Clicked points not yet turned into annotations, stored in PDF space so they stay put
        /// when the view zooms or scrolls.
        /// </summary>
        private List<BBPointF> m_oPDFCenters;

        /// <summary>
        /// Existing count annotation being extended; its group members count toward totals, and its
        /// style, depth and color take precedence.
        /// </summary>
        private AnnotationMeasureCount m_oResumeCount;
        /// <summary>
        /// Template annotation whose data and style new marks copy and whose look the preview
        /// draws; set by BuildTempAnnotation or the ResumeCount setter.
        /// </summary>
        private Annotation m_oCachedTempAnnotation;

        /// <summary>
        /// The measurement context
        /// </summary>
        protected PDFMeasurementContext m_oMeasurementContext;
        protected ISetMeasurementInteractor m_oSetMeasurementsInteractor;

        /// <summary>
        /// Read from the measurement context on every access, so a change of the current measure is
        /// picked up by the next annotation created.
        /// </summary>
        private Measure m_oSourceMeasure
        {
            get
            {
                return m_oMeasurementContext.CurrentMeasure;
            }
        }

        public MeasureCount(string pKey, PDFMeasurementContext pPDFMeasurementContext, ISetMeasurementInteractor pSetMeasurementsInteractor)
            : base(pKey)
        {
            m_oMeasurementContext = pPDFMeasurementContext;
            m_oSetMeasurementsInteractor = pSetMeasurementsInteractor;

            m_oPDFCenters = new List<BBPointF>();
            m_oResumeCount = null;
            m_oCachedTempAnnotation = null;
        }

        public override ICursor Cursor
        {
            get { return GetCursor(CursorEnum.Measure); }
        }

        /// <summary>
        /// Null flags yield false, so the mode is unavailable when the document's security is
        /// unknown.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags?.CanComment ?? false;
        }

        /// <summary>
        /// The measure returned here is discarded; m_oSourceMeasure later reads the current measure
        /// from m_oMeasurementContext instead.
        /// </summary>
        public override void Init()
        {
            base.Init();
            AApplicationBase.Core.MeasurementManager.GetMeasure(DocumentCanvas.DocumentContext.ActivePage, BBPoint.Empty);
        }

        public AnnotationMeasureCount ResumeCount
        {
            get { return m_oResumeCount; }
            // Resuming also makes the resumed annotation the template, so the preview and new
            // marks match its style.
            set { m_oResumeCount = value; m_oCachedTempAnnotation = value; }
        }

        public override bool DrawViewportsInDrawBuffer
        {
            get { return Measure.HIGHLIGHT_VIEWPORTS; }
        }

        #region Switching Modes

        /// <summary>
        /// Only a switch to a mode keyed "MeasureCount" commits the pending points through Reset.
        /// </summary>
        protected override void OnBeforeInteractionModeSwitch(AInteractionBase pNewMode)
        {
            if (pNewMode.Key == "MeasureCount")
            {
                Reset();
            }
        }

        /// <summary>
        /// Reset commits the points and clears the template, so the template is saved and put back
        /// to keep the preview style after the page changes.
        /// </summary>
        public override void OnBeforeDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            var oTemp = m_oCachedTempAnnotation;
            Reset();
            m_oCachedTempAnnotation = oTemp;
        }

        public override void OnBeforeDocumentContextSwitch(IDocumentContextCore pDocumentContextOld, IDocumentContextCore pDocumentContextNew)
        {
            var oTemp = m_oCachedTempAnnotation;
            Reset();
            m_oCachedTempAnnotation = oTemp;
        }

        public override void Reset()
        {
            // Committing before clearing stops pending points from being lost; with no points
            // nothing is created.
            if (m_oPDFCenters.Count > 0) CreateCount();

            m_oResumeCount = null;
            m_oPDFCenters.Clear();
            m_oCachedTempAnnotation = null;

            base.Reset();
        }

        /// <summary>
        /// Builds one annotation per pending point inside a single batch, so the edit appears as
        /// one named step. The batch name comes from the first annotation's Subject.
        /// </summary>
        public void CreateCount()
        {
            var oCanvas = DocumentCanvas;
            var oContext = oCanvas.DocumentContext;
            if (oContext == null) return;
            var oDocument = oContext.Document;
            var oPage = oContext.ActivePage;

            AnnotationMeasureCount oAnnotation = null;
            try
            {
                Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(oDocument, string.Empty);
                var oAnnosForGroup = new List<Annotation>();
                // The resumed annotation and its children go first, so index 0 of the group is the
                // resumed annotation when there is one.
                if (m_oResumeCount != null)
                {
                    oAnnosForGroup.Add(m_oResumeCount);
                    var oChildren = m_oResumeCount.GroupChildren;
                    if (oChildren != null && oChildren.Count > 0)
                    {
                        foreach (var child in oChildren)
                        {
                            oAnnosForGroup.Add(child);
                        }
                    }
                }

                // Serialized style data is taken from the resumed annotation first, otherwise from
                // the template, and applied to each new mark.
                string strData = null;
                if (m_oResumeCount != null)
                    strData = m_oResumeCount.GetData(false);
                else if (m_oCachedTempAnnotation is AnnotationMeasureCount)
                    strData = m_oCachedTempAnnotation.GetData(false);

                // Each new annotation is created on the active page, restyled, positioned at the
                // stored PDF point and rebuilt before it joins the group.
                foreach (var pdfCenter in m_oPDFCenters)
                {
                    //Add to document
                    var anno = oPage.Annotations.Add(AnnotationTypeEnu.MeasureCount) as AnnotationMeasureCount;
                    //Reset the style if the user was editing Count properties
                    if (strData != null) anno.SetData(strData, false, false);

                    //Position at the point the user clicked
                    anno.Center = pdfCenter;
                    // SetMeasurements sets NumCounts to the pending count only; the group total is
                    // written to the first annotation afterwards.
                    SetMeasurements(anno);
                    anno.Rebuild();
                    oAnnosForGroup.Add(anno);
                }

                //Group Annotations
                string strSubject = (oAnnosForGroup[0] as AnnotationMeasureCount).Subject;
                string strLabel = (oAnnosForGroup[0] as AnnotationMeasureCount).Label;
                // Subject and Label are captured before grouping so they can be restored on the
                // first annotation after editing. A single annotation needs no grouping.
                if (oAnnosForGroup.Count > 1)
                {
                    Annotation.GroupAnnotations(oAnnosForGroup);
                }
                oAnnotation = oAnnosForGroup[0] as AnnotationMeasureCount;

                //Update count
                oAnnotation.Edit();
                //Reset the style if the user was editing Count properties
                oAnnotation.Subject = strSubject;
                // Contents and NumCounts hold the whole group size. For example, a resumed parent
                // with 2 children plus 3 new points gives "6".
                oAnnotation.Label = strLabel;
                oAnnotation.Contents = oAnnosForGroup.Count.ToString();
                //  Set NumCounts on the annotation
                oAnnotation.NumCounts = oAnnosForGroup.Count;
                oAnnotation.Rebuild();
            }
            finally
            {
                // Runs even if creation throws, so the batch opened above is always closed and the
                // canvas redrawn.
                Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(oDocument, string.Format(Resources.StrAddX, oAnnotation.Subject));
                DocumentCanvas.Refresh();
            }
        }

        private void SetMeasurements(AnnotationMeasureCount pCount)
        {
            pCount.NumCounts = m_oPDFCenters.Count;
            pCount.Measure = m_oSourceMeasure;
            // Depth and depth unit come from the resumed annotation when there is one, otherwise
            // from the measurement manager defaults.
            pCount.Depth = m_oResumeCount?.Depth ?? AApplicationBase.Core.MeasurementManager.Depth;

            var depthUnit = AApplicationBase.Core.MeasurementManager.DepthUnit;
            // The chain is built from the first unit of the manager's depth unit and is used only
            // when no resumed annotation supplies one.
            var numberFormatChain = m_oSourceMeasure.CreateNumberFormatChain(depthUnit.FirstMeasureUnit.Conversion,
                depthUnit.FirstMeasureUnit.Unit, 100);
            pCount.DepthUnit = m_oResumeCount?.DepthUnit ?? numberFormatChain;
        }

        #endregion

        #region Undo/Redo

        public override bool InterceptUndo()
        {
            // Undo is consumed only while points are pending; once the list is empty it returns
            // false, and CanUndo reports Default, so normal document undo takes over.
            if (m_oPDFCenters.Count > 0)
            {
                m_oPDFCenters.RemoveAt(m_oPDFCenters.Count - 1);
                if (DocumentCanvas != null)
                {
                    DocumentCanvas.RefreshFromInteraction();
                }
                
                // The interactor is told to undo its last addition before totals are recomputed
                // from the shortened list.
                m_oSetMeasurementsInteractor.UndoAddToTotalCount();
                UpdateMeasureTotals();
                return true;
            }
            return false;
        }

        public override bool InterceptsUndoRedo
        {
            get { return true; }
        }

        public override UndoRedoRetVal CanUndo
        {
            get
            {
                if (m_oPDFCenters.Count > 0) return UndoRedoRetVal.Yes;
                return UndoRedoRetVal.Default;
            }
        }

        public override UndoRedoRetVal CanRedo
        {
            get
            {
                return UndoRedoRetVal.Default;
            }
        }


        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {

        }

        #endregion

        #region Mouse Listeners

        private void AddCount(BBPointF pScreenPoint)
        {
            var context = DocumentCanvas;
            var oContext = context.DocumentContext;
            if (oContext == null) return;
            // Points are converted from screen to PDF space before being stored; Paint converts
            // them back when drawing.
            BBPointF oPDF = context.ScreenToPDF(pScreenPoint);
            m_oPDFCenters.Add(oPDF);

            if (context != null)
            {
                context.RefreshFromInteraction();
            }
        }

        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            AddCount(e.Location);
            UpdateMeasureTotals();
        }

        private void UpdateMeasureTotals()
        {
            // A resumed group counts as its children plus the parent itself, and counts as zero
            // when nothing is resumed.
            int iResumeCount = m_oResumeCount != null
                ? ((m_oResumeCount.GroupChildren?.Count ?? 0) + 1)
                : 0;
            // Example: 2 children, a parent and 3 pending points give SetCount(6) and
            // AddCurrentToTotalCount(3).
            m_oSetMeasurementsInteractor.SetCount(m_oPDFCenters.Count + iResumeCount);
            m_oSetMeasurementsInteractor.AddCurrentToTotalCount(iResumeCount);
        }

        public override bool HandleTap(BBPointF pTapPoint)
        {
            AddCount(pTapPoint);
            UpdateMeasureTotals();
            AApplicationBase.Core.RefreshDisplay();
            return true;
        }

        public override void HandleDoubleTap(BBPointF pPoint, Annotation pAnnotation)
        {
            // A double tap leaves this mode for the default interaction instead of adding a point.
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();

            if (DocumentCanvas != null)
            {
                DocumentCanvas.RefreshFromInteraction();
            }
        }

        #endregion

        /// <summary>
        /// Draws each pending point in one of two ways. A filled shape is drawn for non-Number
        /// styles, and the template annotation itself is drawn at the point for the Number style.
        /// </summary>
        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            foreach (var center in m_oPDFCenters)
            {
                var oCount = m_oCachedTempAnnotation as AnnotationMeasureCount;

                if (oCount.CountStyle != MeasureCountStyleEnum.Number)
                {
                    var oPoints = BuildPoints(center);

                    for (int i = 0; i < oPoints.Count; i++)
                    {
                        oPoints[i] = pDocumentCanvas.PDFToScreen(oPoints[i]);
                    }

                    using (var oPath = pGraphics.CreateGraphicsPath())
                    {
                        oPath.AddLines(oPoints.ToArray());

                        BBColor oColor = BBColor.Red;
                        // Defaults to opaque red, then takes color and opacity from the resumed
                        // annotation, or from the template if there is none.
                        var oAlphaMult = 1.0f;
                        if (m_oResumeCount != null)
                        {
                            oColor = m_oResumeCount.Color;
                            oAlphaMult = m_oResumeCount.Opacity;
                        }
                        else if (oCount != null)
                        {
                            oColor = oCount.Color;
                            oAlphaMult = oCount.Opacity;
                        }
                        // Opacity scales the alpha byte; 0.5 gives (int)127.5 = 127.
                        using (IPDFBrush oBrush = pGraphics.CreateBrush(BBColor.FromArgb((int)(255 * oAlphaMult), oColor)))
                            pGraphics.FillPath(oBrush, oPath);
                    }
                }
                else
                {
                    // The Number style draws the template through a graphics transform, so the
                    // saved transform is restored after each point.
                    var scale = Mirilix.Framework.Redline.BaseScaleY * AApplicationBase.Core.ActiveDocumentContext.Scale;
                    var angle = ((AApplicationBase.Core.ActiveDocumentContext as DocumentContext).ActivePageRotation) % 360;
                    var countRect = ((m_oCachedTempAnnotation as AnnotationMeasureCount).Rect);

                    BBPointF countLoc = (m_oCachedTempAnnotation as AnnotationMeasureCount).Location;

                    var savedTransform = pGraphics.Transform;

                    // The template's own Location is subtracted so its drawing lands relative to
                    // the clicked point. The rectangle is then centered on it: center (100,200),
                    // location (10,20) and a 30x10 rect give offset (75,175).
                    BBPointF countCenter = -countLoc + center;
                    BBPointF offset = new BBPointF(countCenter.X - (countRect.Width / 2.0f), countCenter.Y - (countRect.Height / 2.0f)); //in PDF

                    // For rotations of 90 and 270 width and height swap roles, and for 90, 180 and
                    // 270 the offset signs flip to keep the label centered. Other angles keep the
                    // unrotated offset.
                    if(angle > 0)
                    {
                        switch (angle)
                        {
                            case 90: //adjusts for offswitch when dragging with non 0 angle
                                {
                                    if (countLoc.X != 0 && countLoc.Y != 0)
                                    {
                                        countLoc = new BBPointF(m_oCachedTempAnnotation.Location.X + countRect.Height, m_oCachedTempAnnotation.Location.Y);
                                    }
                                    countCenter = -countLoc + center;
                                    offset = new BBPointF(countCenter.X + (countRect.Height / 2.0f), countCenter.Y - (countRect.Width / 2.0f));
                                    break;
                                }
                            case 180:
                                {
                                    if (countLoc.X != 0 && countLoc.Y != 0)
                                    {
                                        countLoc = new BBPointF(countLoc.X + countRect.Width, countLoc.Y + countRect.Height);
                                    }
                                    countCenter = -countLoc + center;
                                    offset = new BBPointF(countCenter.X + (countRect.Width / 2.0f), countCenter.Y + (countRect.Height / 2.0f));
                                    break;
                                }
                            case 270:
                                {
                                    if (countLoc.X != 0 && countLoc.Y != 0)
                                    {
                                        countLoc = new BBPointF(m_oCachedTempAnnotation.Location.X, m_oCachedTempAnnotation.Location.Y + countRect.Width);
                                    }
                                    countCenter = -countLoc + center;
                                    offset = new BBPointF(countCenter.X - (countRect.Height / 2.0f), countCenter.Y + (countRect.Width / 2.0f));
                                    break;
                                }
                        }
                    }

                    //Converting center of the desired pdf location to screen
                    offset = pDocumentCanvas.PDFToScreen(offset);

                    pGraphics.TranslateTransform(offset.X, offset.Y);
                    // The negative Y scale flips PDF's upward Y axis into screen orientation
                    // around the translated origin.
                    pGraphics.ScaleTransform(scale, -scale);

                    // Rotation is applied only while resuming an existing annotation.
                    if (ResumeCount != null)
                    {
                        pGraphics.RotateTransform(-angle);
                    }

                    BBRectangleF oClipRect = BBRectangle.Empty;
                    m_oCachedTempAnnotation.Draw(pGraphics, oClipRect, 0, scale, Mirilix.Framework.Redline.BaseScaleX, false, false, false);
                    
                    pGraphics.Transform = savedTransform;
                }
            }
        }

        /// <summary>
        /// Shape style and scale come from the resumed annotation, else the template, else Circle
        /// at scale 1. The outline is built in PDF space with the page's rotation.
        /// </summary>
        private List<BBPointF> BuildPoints(BBPointF pCenter)
        {
            float fScale = 1.0f;
            var eStyle = MeasureCountStyleEnum.Circle;
            if (m_oResumeCount != null)
            {
                fScale = m_oResumeCount.Scale;
                eStyle = m_oResumeCount.CountStyle;
            }
            else
            {
                var oCount = m_oCachedTempAnnotation as AnnotationMeasureCount;
                if (oCount != null)
                {
                    fScale = oCount.Scale;
                    eStyle = oCount.CountStyle;
                }
            }
            return AnnotationMeasureCount.BuildPoints(eStyle, pCenter, fScale, AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate, null);
        }

        /// <summary>
        /// Makes sure the shared temporary annotation is a MeasureCount, creating one on the
        /// temporary page if it is not. It is then cached as this mode's template.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (!(Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationMeasureCount))
            {
                var oTempCount = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureCount) as AnnotationMeasureCount;
                Mirilix.Framework.Redline.Core.TempAnnotation = oTempCount;
                if (oTempCount != null)
                {
                    Mirilix.Framework.Redline.Core.TempAnnotation.Rebuild();
                }
            }
            m_oCachedTempAnnotation = Mirilix.Framework.Redline.Core.TempAnnotation;
        }

        /// <summary>
        /// Redraws only when the updated annotation is the shared temporary MeasureCount
        /// annotation.
        /// </summary>
        private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {
            if (IsMyInteractiveMode && pAnnotation == Mirilix.Framework.Redline.Core.TempAnnotation && pAnnotation is AnnotationMeasureCount)
            {
                DocumentCanvas.Refresh();
            }
        }

        public override void HandlePressGesture(BBPointF pPoint)
        {

        }

        public override bool RemoveDrawingView
        {
            get { return false; }
        }

        /// <summary>
        /// Always true, so the check in Documents_OnAnnotationUpdate depends only on the
        /// annotation.
        /// </summary>
        private bool IsMyInteractiveMode
        {
            get { return true; }
        }
    }
}
