/*
 * A two-stage markup tool: the user first draws a cloud polygon through an inner AddPoly adder,
 * then an inner AddFreeText adder places a callout, and the two annotations end up grouped inside
 * one batch transaction. Every input event is forwarded to whichever adder m_oCurrentInteraction
 * holds. The cloud adder's OnSelectPolygon event runs AddPolyComplete, which switches to the
 * callout adder and replays clicks at the cloud's last vertex. The callout adder's
 * OnBeforeSwitchToEditText event runs GroupAnnotations, which groups both annotations and commits
 * the batch. Reset deletes a half-made cloud and cancels the batch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using PlatformCommon;
using CoreGraphics;
using System.Linq;
using Mirilix.PDF.Security;
using Foundation;
using Resources = Mirilix.Apple.Resources.Resources;

using Mirilix.Framework.View.Input;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Util;
using Mirilix.PDF.Util.Clipping;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
    /// <summary>
    /// Starts a batch on the first mouse down or touch and closes it either in GroupAnnotations
    /// (commit) or in Reset (cancel).
    /// </summary>
    public class AddCloudPlus : AInteractionBase, IAddAnnotation
    {
        #region fields

        /// <summary>
        /// Collects the cloud vertices; its PDFVerts and SelectionFinished drive the undo logic
        /// below.
        /// </summary>
        private AddPoly m_oCloudAdder;
        /// <summary>
        /// Places the callout box and its leader once the cloud is closed.
        /// </summary>
        private AddFreeText m_oCalloutAdder;

        /// <summary>
        /// Starts as the cloud adder, becomes the callout adder in AddPolyComplete, and goes back
        /// to the cloud adder in Reset.
        /// </summary>
        private AInteractionBase m_oCurrentInteraction;

        /// <summary>
        /// PDF-space position of the latest mouse up or touch end, snapped, recorded only while the
        /// cloud adder is active; the callout starts here and FindValidLeaderPoint may move it to
        /// another vertex.
        /// </summary>
        private BBPointF m_oLastPolyPoint;

        /// <summary>
        /// Saved in BuildTempAnnotation from the callout template and written back onto the callout
        /// after grouping, so the cloud's grouping does not keep its subject change.
        /// </summary>
        private string m_sOldGroupNestingSubject;

        /// <summary>
        /// Once true, AddPolyComplete places the whole callout by itself instead of only replaying
        /// the first click and leaving the second point to the user.
        /// </summary>
        private bool m_bDidUseTouchInput;

        private AnnotationPolygon m_oCloudAnnot;
        private AnnotationFreeText m_oCalloutAnnot;

        /// <summary>
        /// Positions in a two-item tool chest annotation list, and in Redline.Core.TempAnnotations
        /// after AddPolyComplete reverses it.
        /// </summary>
        private const int TOOLCHEST_CALLOUT_INDEX = 0;
        private const int TOOLCHEST_CLOUD_INDEX = 1;

        private ICursor _cursor;

        /// <summary>
        /// Sticky mode as it was when the batch began, put back at the end of GroupAnnotations.
        /// </summary>
        private bool _tempStickyInteractionMode;

        #endregion

        public AddCloudPlus(string pKey) : base(pKey)
        {
            _cursor = GetCursor(CursorEnum.CloudPlus);
            m_oCloudAdder = new AddPoly(pKey, PolyTypeEnum.CloudPlus);
            m_oCalloutAdder = new AddFreeText(pKey, AnnotationFreeText.FreeTextTypeEnu.CloudPlus);
            m_oCalloutAdder.OnBeforeSwitchToEditText += GroupAnnotations;
            m_oCloudAdder.OnSelectPolygon += AddPolyComplete;
            m_oCurrentInteraction = m_oCloudAdder;
        }

        #region Properties

        /// <summary>
        /// True from InitTransaction until EndTransaction; it decides whether Reset deletes the
        /// cloud and whether a mode switch has to clean up.
        /// </summary>
        private bool _inProgress;
        
        //Distance of the leader point from the last poly point
        private const int LEADER_DISTANCE = 30;

        //Horizontal room needed for the callout box
        private const int CALLOUT_HORIZONTAL_BUF = 100;

        //This will be the same annot as its found on the toolchest
        internal AnnotationPolygon CloudAnnot
        {
            get { return m_oCloudAnnot; }
            set { m_oCloudAnnot = value; }
        }

        internal AnnotationFreeText CalloutAnnot
        {
            get { return m_oCalloutAnnot; }
            set { m_oCalloutAnnot = value; }
        }

        internal List<PolyPointItem> CloudAdderPdfVerts
        {
            // Returns an empty list instead of null when the adder or its vertices are missing, so
            // callers can count or iterate without checks.
            get { return (m_oCloudAdder != null && m_oCloudAdder.PDFVerts != null) ? m_oCloudAdder.PDFVerts : new List<PolyPointItem>(); }
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Called lazily from the first MouseDownLeft or TouchesBegan, so one batch spans the cloud
        /// and the callout.
        /// </summary>
        private void InitTransaction()
        {
            _inProgress = true;
            // save current sticky mode because we start a transaction
            _tempStickyInteractionMode = AApplicationBase.Core.InputManagerInterface.TempStickyInteractionMode;


            Redline.Core.BatchAnnotationManager.Begin(AApplicationBase.Core.ActiveDocumentContext.Document, string.Format(Resources.StrAddX, Resources.StrFeatureCloudPlus), false);
        }

        /// <summary>
        /// On success the batch is committed under the same label it was opened with. On failure
        /// the document transaction is cancelled before the batch.
        /// </summary>
        private void EndTransaction(bool pSuccess)
        {
            if (pSuccess)
            {
                Redline.Core.BatchAnnotationManager.End(AApplicationBase.Core.ActiveDocumentContext.Document, string.Format(Resources.StrAddX, Resources.StrFeatureCloudPlus));
            }
            else
            {
                AApplicationBase.Core.ActiveDocumentContext.Document.TransactionCancel(true);
                Redline.Core.BatchAnnotationManager.Cancel(AApplicationBase.Core.ActiveDocumentContext.Document);
            }


            _inProgress = false;
        }

        /// <summary>
        /// Converts the remembered vertex to screen coordinates, truncated to int, and sends a left
        /// down and up there. When called after AddPolyComplete this reaches the callout adder,
        /// which anchors the callout at the cloud.
        /// </summary>
        private void PerformFirstCalloutClick()
        {
            BBPointF calloutCoordinates = DocumentCanvas.PDFToScreen(m_oLastPolyPoint);

            BBMouseEventArgs bbMouseEventArgs = new BBMouseEventArgs(BBMouseButtons.Left, 1, (int)calloutCoordinates.X, (int)calloutCoordinates.Y, 0);
            m_oCurrentInteraction.MouseDownLeft(bbMouseEventArgs, null);
            m_oCurrentInteraction.MouseUpLeft(bbMouseEventArgs, null);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Runs when the cloud polygon is closed. It restarts the callout adder, records the newest
        /// page annotation as the cloud, and switches input to the callout stage.
        /// </summary>
        protected void AddPolyComplete(List<PolyPointItem> pPolyPoints)
        {
            IDocumentContext activeDocContext = AApplicationBase.Core.ActiveDocumentContext;
            if (activeDocContext == null)
                return;

            m_oCalloutAdder.Reset();
            m_oCalloutAdder.Init();

            // Reversal turns the [cloud, callout] order left by BuildTempAnnotation into [callout,
            // cloud], matching the tool chest indices.
            Redline.Core.TempAnnotations.Reverse();
            AnnotationFreeText ft = Redline.Core.TempAnnotation as AnnotationFreeText;
            // Without a free-text template there is no callout to place, so the whole interaction
            // is reset.
            if (ft == null)
            {
                Reset();
                return;
            }

            // Takes the page's last annotation as the cloud just added by the cloud adder.
            m_oCloudAnnot = activeDocContext.ActivePage.Annotations.Last() as AnnotationPolygon;

            Redline.Core.TempAnnotations[TOOLCHEST_CLOUD_INDEX] = m_oCloudAnnot;

            m_oCurrentInteraction = m_oCalloutAdder;

            DocumentCanvas.Refresh();

            
            // Touch input gets a computed leader point and a full simulated callout. Mouse input
            // gets only the first click, and the user drags the rest.
            if (m_bDidUseTouchInput)
                FinishCallout(pPolyPoints);
            else
                PerformFirstCalloutClick();
        }

        /// <summary>
        /// Picks a leader point 30 units diagonally away from the last vertex, with the direction
        /// away from the cloud's center. If that point is rejected, the other vertices are tried.
        /// Then it replays a click, drag and release.
        /// </summary>
        protected void FinishCallout(List<PolyPointItem> pPolyPoints)
        {
            BBPointF polyCenter = CalculatePolyCenter(pPolyPoints);

            BBPointF leaderStart = CalculateCalloutLeader(polyCenter, m_oLastPolyPoint);

            if (ValidateLeaderPoint(leaderStart) == false)
            {
                // This may change m_oLastPolyPoint, so the first click below starts at the vertex
                // that produced the chosen leader.
                leaderStart = FindValidLeaderPoint(pPolyPoints, polyCenter, leaderStart);
            }

            PerformFirstCalloutClick();

            //Now simulate the second click
            BBPointF calloutCoordinates = DocumentCanvas.PDFToScreen(leaderStart);

            BBMouseEventArgs bbMouseEventArgs = new BBMouseEventArgs(BBMouseButtons.Left, 1, (int)calloutCoordinates.X, (int)calloutCoordinates.Y, 0);
            m_oCurrentInteraction.MouseDragged(bbMouseEventArgs, null);
            m_oCurrentInteraction.MouseUpLeft(bbMouseEventArgs, null);
        }

        /// <summary>
        /// Runs just before the callout enters text editing. It groups the callout with the cloud
        /// and commits the batch.
        /// </summary>
        protected void GroupAnnotations()
        {
            try
            {
                m_oCalloutAnnot = AApplicationBase.Core.ActiveDocumentContext.ActivePage.Annotations.Last() as AnnotationFreeText;

                if (m_oCalloutAnnot != null)
                {
                    // A callout that is already grouped, together with its cloud, first drops its
                    // temporary group info so the new group is built fresh.
                    if (m_oCalloutAnnot.IsGrouped)
                    {
                        m_oCalloutAnnot.RemoveTempGroupInfo();
                        m_oCloudAnnot.RemoveTempGroupInfo();
                    }

                    List<Annotation> annots = new List<Annotation> { m_oCalloutAnnot, m_oCloudAnnot };

                    Annotation.GroupAnnotations(annots);

                    //Make sure that the cloud overrides the callout's subject change
                    if (m_sOldGroupNestingSubject != null)
                    {
                        m_oCalloutAnnot.Subject = m_sOldGroupNestingSubject;
                    }
                }
            }
            finally
            {
                // Sticky mode is turned off only while the batch is ended, then put back to the
                // value saved in InitTransaction. This runs even if grouping throws.
                AApplicationBase.Core.InputManagerInterface.TempStickyInteractionMode = false; // make temp sticky false to disable sticky annot mode
                DocumentCanvas.Refresh();

                if (m_oCalloutAnnot != null)
                    m_oCalloutAnnot.UpdateCloud9Start();

                EndTransaction(true);

                // in any case reset the sticky mode
                AApplicationBase.Core.InputManagerInterface.TempStickyInteractionMode = _tempStickyInteractionMode; // reset the sticky mode
            }
        }

        #endregion

        #region Overrides

        public override bool KeyDown(int pKeyCode)
        {
            return m_oCurrentInteraction.KeyDown(pKeyCode);
        }

        /// <summary>
        /// Cleans up only while a batch is open; otherwise the switch passes without side effects
        /// here.
        /// </summary>
        protected override void OnBeforeInteractionModeSwitch(AInteractionBase pNewMode)
        {
            // Another mode will be created so clean up our interaction.
            if (_inProgress)
            {
                Reset();
                base.OnBeforeInteractionModeSwitch(pNewMode);
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Averages the vertex coordinates and truncates them to int. For (0,0), (10,0), (10,5)
        /// this gives (6,1). An empty list makes Average throw.
        /// </summary>
        internal static BBPointF CalculatePolyCenter(List<PolyPointItem> pPolyPoints)
        {
            return  new BBPointF((int)pPolyPoints.Average(x => x.Point.X), (int)pPolyPoints.Average(y => y.Point.Y));
        }

        /// <summary>
        /// Each axis moves 30 units away from the center. Example: center (100,100) and vertex
        /// (150,80). X difference is -50, which is below 0, so +30. Y difference is 20, so -30. The
        /// leader is (180,50). A zero difference counts as non-negative and gives -30.
        /// </summary>
        internal static BBPointF CalculateCalloutLeader(BBPointF pPolyCenter, BBPointF pLastPolyPoint)
        {
            int calloutYBuf = (int)(pPolyCenter.Y - pLastPolyPoint.Y);

            int calloutHorizBuf = (int)(pPolyCenter.X - pLastPolyPoint.X);
            calloutHorizBuf = (calloutHorizBuf < 0) ? LEADER_DISTANCE : -LEADER_DISTANCE;

            calloutYBuf = (calloutYBuf < 0) ? LEADER_DISTANCE : -LEADER_DISTANCE;

            BBPointF leaderStart = new BBPointF(pLastPolyPoint.X + calloutHorizBuf, pLastPolyPoint.Y + calloutYBuf);

            return leaderStart;
        }

        /// <summary>
        /// A point passes only if 100 units of room fit on both sides within the active page width,
        /// Y lies within 0 and the page height, and the point is not inside the cloud polygon.
        /// Example: on a 612-wide page, x=550 fails because 650 &gt; 612.
        /// </summary>
        internal bool ValidateLeaderPoint(BBPointF pLeaderPoint)
        {
            //First check, is the leader point off the screen?
            if (pLeaderPoint.X - CALLOUT_HORIZONTAL_BUF < 0 ||
                pLeaderPoint.X + CALLOUT_HORIZONTAL_BUF > DocumentCanvas.DocumentContext.ActivePageWidth ||
                pLeaderPoint.Y < 0 || pLeaderPoint.Y > DocumentCanvas.DocumentContext.ActivePageHeight)
            {
                return false;
            }

            //Second check, is it inside the cloud?
            Polygon cloudPoly = new Polygon(m_oCloudAnnot.Points.Select(p => p.Point).ToList());
            Vertex leaderVert = new Vertex(pLeaderPoint, VertexPathType.Subject);
            if (cloudPoly.CheckInside(leaderVert))
                return false;

            return true;
        }

        /// <summary>
        /// Tries the remaining vertices in list order and returns the first valid leader,
        /// remembering that vertex as the new last point. If none is valid, the rejected leader
        /// comes back and the last point is unchanged.
        /// </summary>
        internal BBPointF FindValidLeaderPoint(List<PolyPointItem> pPolyPoints, BBPointF pPolyCenter, BBPointF pOldLeader)
        {
            List<BBPointF> pointList = pPolyPoints.Select(p => p.Point).ToList();
            // Remove drops only the first vertex equal to the last point.
            pointList.Remove(m_oLastPolyPoint);

            foreach (BBPointF point in pointList)
            {
                BBPointF leader = CalculateCalloutLeader(pPolyCenter, point);

                if (ValidateLeaderPoint(leader))
                {
                    m_oLastPolyPoint = point;

                    return leader;
                }
            }

            return pOldLeader;
        }

        public override ICursor Cursor
        {
            get
            {
                return _cursor;
            }
        }

        /// <summary>
        /// Sticky mode is switched on so the tool stays active, then both adders are prepared.
        /// </summary>
        public override void Init()
        {
            AApplicationBase.Core.InputManagerInterface.TempStickyInteractionMode = true;
            m_oCloudAdder.Init();
            m_oCalloutAdder.Init();

            base.Init();
        }

        /// <summary>
        /// The cloud is deleted only while a batch is open. Both annotation references are cleared,
        /// and input goes back to the cloud adder.
        /// </summary>
        public override void Reset()
        {
            m_oCloudAdder.Reset();
            m_oCalloutAdder.Reset();


            if (_inProgress && m_oCloudAnnot != null)
                AApplicationBase.Core.ActiveDocumentContext.ActivePage.Annotations.Delete(m_oCloudAnnot, false);

            m_oCloudAnnot = null;
            m_oCalloutAnnot = null;

            m_oCurrentInteraction = m_oCloudAdder;

            base.Reset();


            // Each Reset ends with a cancelled transaction, whether or not InitTransaction ran.
            EndTransaction(false);
        }

        /// <summary>
        /// Called when the current page is about to be switched from. After this call, there will be no more calls to either this context's MouseDown/Up and Paint method before the PageChanged event is called.
        /// The plugin developer should not call any PDF writing operations in this method.
        /// </summary>
        /// <param name="pDocumentContext">the document context whose page is switched</param>
        public override void OnBeforeDocumentContextPageSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            // Leaving the page abandons any unfinished cloud and returns to the default tool.
            Reset();
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
        }

        /// <summary>
        /// Called immediately before the current visual PDF context is about to be switched to another PDF context.
        /// The plugin developer should not call any PDF writing operations in this method.
        /// </summary>
        /// <param name="pDocumentContextOld">the currently visible PDF context</param>
        /// <param name="pDocumentContextNew">the PDF context that is about to become visible</param>
        public override void OnBeforeDocumentContextSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContextOld, Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContextNew)
        {
            // Switching to another document does the same cleanup as a page switch.
            Reset();
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
        }

        /// <summary>
        /// Should be overridden by the Implementor of the Interaction Mode to prevent users from accessing the tool when not authorised to do so will all the other 
        /// (PlatformCommon.AInteractionBaseExtended.SetBaseToolEnabled(bool, string) also has to be called with the right features to ensure that the button is 
        /// also not visible)
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Null flags deny the tool, and so do flags that do not allow commenting.
            return pDocSecurityFlags != null && pDocSecurityFlags.CanComment;
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// While a cloud exists and the temp annotation is free text, the callout adder's touch
        /// point is set to the cloud's leader start. That start comes from the second callout
        /// point, so the list needs at least two points. Painting is then delegated to the current
        /// adder.
        /// </summary>
        public override void Paint(IDocumentCanvas pDocumentCanvas, global::Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
            if (m_oCloudAnnot != null)
            {
                BBRectangleF boundsForCalloutBox = m_oCalloutAdder.GetBoundingRectangle();

                //Set the cloud9 start
                if (Redline.Core.TempAnnotation is AnnotationFreeText)
                {
                    List<BBPointF> calloutPoints = m_oCalloutAdder.GetCalloutPoints(Redline.Core.TempAnnotation as AnnotationFreeText, ref boundsForCalloutBox);
                    m_oCalloutAdder.TouchPoint = m_oCloudAnnot.CalculateLeaderStart(calloutPoints[1], true);
                }
            }

            if(m_oCurrentInteraction != null)
            {
                m_oCurrentInteraction.Paint(pDocumentCanvas, pGraphics);
            }
        }

        public override bool ShouldDrawMagnifier
        {
            get
            {
                return m_oCurrentInteraction.ShouldDrawMagnifier;
            }
        }

        /// <summary>
        /// The first press opens the batch before the press is forwarded.
        /// </summary>
        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (_inProgress == false)
            {
                InitTransaction();
            }

            m_oCurrentInteraction.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // The snapped position is recorded before forwarding, so it is already set if this
            // release closes the polygon and triggers AddPolyComplete.
            if (m_oCurrentInteraction == m_oCloudAdder)
            {
                m_oLastPolyPoint = DocumentCanvas.ScreenToPDF(
                    AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas, e.Location, SupportSnapToContent,
                        SupportSnapToMarkup, false));
            }

            m_oCurrentInteraction.MouseUpLeft(e, pAnnotation);
        }

        public override void MouseMove(BBMouseEventArgs e, Annotation pAnnotation)
        {
            m_oCurrentInteraction.MouseMove(e, pAnnotation);
        }

        public override void HandleDoubleTap(BBPointF pPoint, Annotation pAnnotation)
        {
            m_oCurrentInteraction.HandleDoubleTap(pPoint, pAnnotation);
        }

        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (_inProgress == false)
            {
                InitTransaction();
            }


            // The flag is set on every touch, so a cloud started by touch gets an automatic
            // callout.
            m_bDidUseTouchInput = true;

            m_oCurrentInteraction.TouchesBegan(e, pAnnotation);
        }

        public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
        {
            m_bDidUseTouchInput = true;

            // Same recording as in MouseUpLeft, done before the adder may close the polygon.
            if (m_oCurrentInteraction == m_oCloudAdder)
            {
                m_oLastPolyPoint = DocumentCanvas.ScreenToPDF(
                    AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas, e.Location, SupportSnapToContent,
                        SupportSnapToMarkup, false));
            }


            m_oCurrentInteraction.TouchesEnded(e, pAnnotation);

            // Clears the magnifier after each lifted touch.
            ClearMagnifierView();
        }

        public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            m_oCurrentInteraction.MouseDragged(e, pAnnotation);
        }

        public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
        {
            m_oCurrentInteraction.HandlePan(e, pTranslation, pAnn);
            // Copies the adder's magnifier point, so the magnifier of this wrapper follows the
            // adder.
            MagnifierPoint = m_oCurrentInteraction.MagnifierPoint;
        }

        /// <summary>
        /// During the callout stage, undo cancels the whole cloud plus callout and returns to the
        /// default tool. Otherwise the last cloud vertex is removed if that is possible, and true
        /// is returned only when something was undone here.
        /// </summary>
        public override bool InterceptUndo()
        {
            // Cancel the active cloud if the calloutAdder is active and the user is trying to undo
            if (m_oCurrentInteraction == m_oCalloutAdder)
            {
                Reset();
                EndTransaction(false);
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();

                return true;
            }

            if (m_oCloudAdder.UndoLastPoint())
            {
                return true;
            }

            if(m_oCloudAdder.PDFVerts.Count == 0)
            {
                return false;
            }

            return false;
        }

        public override UndoRedoRetVal CanUndo
        {
            get
            {
                // Undo is offered while the cloud has vertices or a finished selection; otherwise
                // the default handling decides.
                if (m_oCloudAdder.PDFVerts.Count > 0 || m_oCloudAdder.SelectionFinished)
                {
                    return UndoRedoRetVal.Yes;
                }
                return UndoRedoRetVal.Default;
            }
        }


        /// <summary>
        /// Undo and redo always go to InterceptUndo first.
        /// </summary>
        public override bool InterceptsUndoRedo
        {
            get { return true; }
        }

        #endregion

        #region Snappping

        /// <summary>
        /// Snapping to page content is supported, and MouseUpLeft and TouchesEnded pass this
        /// setting to the snap calculation.
        /// </summary>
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

        #endregion

        /// <summary>
        /// Builds the callout template and then the cloud template through their adders, each one
        /// set as Redline.Core.TempAnnotation in turn. The result is stored as [cloud, callout] in
        /// Redline.Core.TempAnnotations.
        /// </summary>
        public void BuildTempAnnotation()
        {
            List<Annotation> toolChestAnnotation = new List<Annotation>(2);
            List<Annotation> tempAnnotations = new List<Annotation>(2);

            // This will add the cloud+ annot if coming from toolchest properties, else, gets default
            if (AApplicationBase.Core.ToolChest.IsPropertiesMode && AApplicationBase.Core.ToolChest.PreviousItem != null)
            {
                var prevItem = AApplicationBase.Core.ToolChest.PreviousItem;

                // The previous tool chest item is used only when it holds exactly two annotations,
                // callout first and cloud second.
                if (prevItem != null && prevItem.Annotations != null && prevItem.Annotations.Count == 2)
                {
                    toolChestAnnotation.Add(prevItem.Annotations[TOOLCHEST_CALLOUT_INDEX]);
                    toolChestAnnotation.Add(prevItem.Annotations[TOOLCHEST_CLOUD_INDEX]);
                }
            }
            else
            {
                // Outside properties mode the stored defaults for the callout and the cloud are
                // used, in the same callout-then-cloud order.
                toolChestAnnotation.Add(AApplicationBase.Core.DefaultsManager.GetDefaultAnnotation("AddCloudPlusCallout"));
                toolChestAnnotation.Add(AApplicationBase.Core.DefaultsManager.GetDefaultAnnotation("AddCloudPlus"));
            }

            Redline.Core.TempAnnotation = toolChestAnnotation.FirstOrDefault();

            m_oCalloutAdder.BuildTempAnnotation();

            tempAnnotations.Add(Redline.Core.TempAnnotation);

            //Store the nesting subject
            m_sOldGroupNestingSubject = (Redline.Core.TempAnnotation as AnnotationMarkup).GetTempGroupNestingSubject();

            Redline.Core.TempAnnotation = toolChestAnnotation.LastOrDefault();
            m_oCloudAdder.BuildTempAnnotation();

            tempAnnotations.Add(Redline.Core.TempAnnotation);
            tempAnnotations.Reverse();

            Redline.Core.TempAnnotations = tempAnnotations;

            Redline.Core.DoTempAnnotationsSwitch();
        }
    }
}
