using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Framework;
using Mirilix.Core.Framework;
using Mirilix.Framework.Views;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Framework.View.Input;
using Mirilix.Core.Framework.DocumentView;

using Mirilix.PDF.Measurement;
using Mirilix.PDF.Measurement.Vector;
using Vector = Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.Annotations.SnapData;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Security;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF;
using Mirilix.PDF.Forms;
using Mirilix.PDF.Utilities;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics.GeometriesPrimitive;
using Mirilix.PDF.Database;
namespace PlatformCommon
{
   public abstract class AInteractionBase : IInteraction
   {
      #region Protected Constants
      protected const int CLICK_BUFFER_FINE = 2;
      #endregion
      #region Member Variables
      private string m_sKey;
      private IAInteractionPolicy m_oPolicy;
      #endregion

      #region Abstract Methods
      ///<summary>
      ///Checks whether the interaction is allowed with the given document security
      ///</summary>
      public abstract bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags);
      #endregion

      #region Properties
      public IAInteractionPolicy PlatformPolicy
      {
         get
         {
            // Created lazily on first use, since the input manager needs this instance to build
            // it.
            if (m_oPolicy == null)
               m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateAInteractionPolicy(this);
            return m_oPolicy;
         }
      }
      #endregion

      #region Constructor
      ///<summary>
      ///Constructor
      ///</summary>
      public AInteractionBase(string pKey)
      {
         m_sKey = pKey;
         Pen = CreatePen();
         Panning = false;
      }
      #endregion

      #region Virtual Methods
      protected virtual IPDFPen CreatePen()
      {
         return new PDFPenCG(BBColor.Blue, 1);
      }
      public virtual bool isFormTextFieldInteraction
      {
         get { 
            return false; 
         }
      }

      #endregion

      #region Protected Properties
      ///<summary>
      ///Pen to draw interaction items with
      ///</summary>
      protected IPDFPen Pen { get; set; }
      ///<summary>
      ///Panning
      ///</summary>
      public bool Panning { get; protected set; }

      #endregion

      #region Public Properties
      ///<summary>
      ///Key For the Interaction
      ///</summary>
      public string Key { get { return m_sKey; } }

      #endregion

      #region Protected Properties
      protected BBPointF PanMousePosition{ get; set; }

      ///<summary>
      ///Rectangle that needs clean up on next InitialRefreshPaint
      ///</summary>
      protected BBRectangleF InvalidRect { get; set; }

      #endregion

      #region Public Methods
      ///<summary>
      ///Resets the interaction.
      ///</summary>
      public virtual void Reset()
      {
         ClearMagnifierView();
         MagnifierPoint = BBPointF.Empty;
         Panning = false;
         InvalidRect = BBRectangleF.Empty;
      }

      /// <summary>
      /// Notify immediately after the interaction is set to be the current interaction.
      /// </summary>
      public virtual void Init()
      {
         // Add-annotation tools turn off scrolling as soon as they become current so drags draw
         // instead of scroll.
         if (this is IAddAnnotation)
            DocumentCanvas.DisableScrolling();
      }

      ///<summary>
      ///DocumentCanvas to interact with
      ///</summary>
      public virtual IDocumentCanvas DocumentCanvas
      {
         get
         {
            if (AApplicationBase.Core.ActiveDocumentContext == null)
               return null;

            return AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas;
         }
      }
      #endregion

      #region Protected Methods

      ///<summary>
      /// Returns if the shift key is down.
      ///</summary>
      protected virtual bool SHIFTDown
      {
         get
         {
            return AApplicationBase.Core.InputManagerInterface.SHIFTDown;
         }
      }
      ///<summary>
      /// Returns if the Control key is down.
      ///</summary>
      protected virtual bool CTRLDown
      {
         get
         {
            return AApplicationBase.Core.InputManagerInterface.CTRLDown;
         }
      }
      ///<summary>
      /// Returns if the ALT key is down.
      ///</summary>
      protected virtual bool ALTDown
      {
         get
         {
            // An in-group selection counts as ALT held, so hit-testing and the other ALT checks
            // treat the selected child as the target rather than its group.
            return AApplicationBase.Core.InputManagerInterface.ALTDown || !AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations.IsEmpty;
         }
      }

      protected internal virtual void OnCTRLChange()
      {
         AApplicationBase.Core.InputManagerInterface.SimulateMouseMove();
      }

      protected internal virtual void OnALTChange()
      {
         AApplicationBase.Core.InputManagerInterface.SimulateMouseMove();
      }

      protected internal virtual void OnSHIFTChange()
      {
         AApplicationBase.Core.InputManagerInterface.SimulateMouseMove();
      }

      /// <summary>
      /// Handles the space down case. Simulates a mouse move.
      /// </summary>
      public virtual void OnSpaceDown()
      {
         if (AApplicationBase.Core.ActiveDocumentContext != null)
         {
            AApplicationBase.Core.InputManagerInterface.SimulateMouseMove();  
         }

      }

      /// <summary>
      /// Handles the space up case. Simulates a mouse move.
      /// </summary>
      public virtual void OnSpaceUp()
      {
         if (AApplicationBase.Core.ActiveDocumentContext != null)
         {
            AApplicationBase.Core.InputManagerInterface.SimulateMouseMove();
         }

      }

      ///<summary>
      /// Returns if the interaction is markup based
      ///</summary>
      public virtual bool IsMarkup
      {
         get
         {
            return false;
         }
      }

      ///<summary>
      ///Return true to stop escape from bubbling up
      ///</summary>
      public virtual bool InterceptEscape
      {
         get
         {
            return false;
         }
      }

      ///<summary>
      /// Return true to stop shift+arrow from bubbling up
      ///</summary>  
      public virtual bool InterceptShift
      {
         get
         {
            return false;
         }
      }


      ///<summary>
      ///Override this property and return a bool indicating whether the markup is to stick around or not
      ///</summary>
      public virtual bool SelectMarkupAfterPaste
      {
         get
         {
            return true;
         }
      }

      ///<summary>
      ///Returns true if annotations should be processed with Annotation Triggers. This calls the AllowAnnotationSelection by default.
      ///</summary>  
      public virtual bool AllowAnnotationTriggers
      {
         get
         {
            return AllowAnnotationSelection;
         }
      }

      ///<summary>
      ///Returns true if annotations are to be selected when we hover.
      ///</summary>    
      public virtual bool AllowAnnotationSelection
      {
         get
         {
            return true;
         }
      }

      ///<summary>
      /// Returns true if the tool needs to draw its changes in the annotation draw buffer
      ///</summary>
      public virtual bool SupportsTempAnnotations
      {
         get
         {
            return false;
         }
      }

      ///<summary>
      /// Returns true if the selection rectangle should be drawn when
      /// an annotation is rolled over.
      ///</summary>
      public virtual bool DrawAnnotationSelection
      {
         get
         {
            return true;
         }
      }

      ///<summary>
      /// Returns true if the interaction wants to snap to the grid.
      ///</summary>
      public virtual bool SupportSnapToGrid
      {
         get
         {
            return false;
         }
      }

      ///<summary>
      /// Returns true if the interaction wants to snap to content.
      ///</summary>
      public virtual bool SupportSnapToContent
      {
         get
         {
            return false;
         }
      }

      ///<summary>
      /// Returns true if the interaction wants to snap to markup (also needs to return true for SupportSnapToContent).
      ///</summary>
      public virtual bool SupportSnapToMarkup
      {
         get
         {
             return SupportSnapToContent || SnapToMarkupOverride;
         }
      }

      ///<summary>
      /// Returns true if the trigger is on regardless of where the interaction wants to
      /// annotation snap.
      ///</summary>
      public virtual bool SnapToMarkupOverride
      {
         get
         {
            return false;
         }
      }

      ///<summary>
      ///Type of snapping used when snapping to markup
      ///</summary>
      public virtual SnapTypeEnum SnapToMarkupType
      {
         get
         {
            return SnapTypeEnum.DefaultMode;
         }
      }

      ///<summary>
      /// Returns true if the interaction supports stylus events.
      ///</summary>
      public virtual bool SupportsTabletStylus
      {
         get
         {
            return false;
         }
      }

      ///<summary>
      /// Called when the user receives a symbol in ink.
      ///</summary>
      public virtual void OnTabletPageCommit()
      {
      }

      ///<summary>
      /// Once we are done reading the page, this points are relative to, this method
      /// will then allow the tool to interpret the strokes that we were able to parse.
      ///</summary>
      ///<param name="pPDFPoints">list of strokes relative to pdf space.</param>
      public virtual void OnTabletStroke(List<BBPointF> pPDFPoints)
      {
      }

      //called when the stylus it put down
      public virtual void OnTabletStylusDown()
      {
      }

      //called when the stylus is lifted
      public virtual void OnTabletStylusUp()
      {

      }

      ///<summary>
      ///Called when we change to a new interaction
      ///</summary>
      public virtual void AfterInteractionChange() { }

      ///<summary>
      ///Returns or sets the point for the Magnifier glass
      ///</summary>
      public BBPointF MagnifierPoint { get; set; }

      ///<summary>
      ///Should this interaction draw the magnifying glass
      ///</summary>
      public virtual bool ShouldDrawMagnifier { get { return false; } }

      ///<summary>
      ///Should the spaces draw into the Annotation Drawing buffer
      ///</summary>
      public virtual bool DrawSpacesInDrawBuffer
      {
         get { return IsMarkup; }
      }

      ///<summary>
      ///Should the drawing view be removed
      ///</summary>
      public virtual bool RemoveDrawingView
      {
         get { return true; }
      }

      ///<summary>
      ///Should the viewports draw into the Annotation Drawing buffer
      ///</summary>
      public virtual bool DrawViewportsInDrawBuffer
      {
         get { return false; }
      }

      ///<summary>
      /// Event handler for when the document context is switched
      ///</summary>
      ///<param name="pDocumentContext">The new (current) document context</param>
      public virtual void OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
      {
          if (ShouldResetToDefaultInteractionOnContextChange(pDocumentContext))
          {
              AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
          }
      }

      ///<summary>
      /// Notify the interaction that the doc context we are displaying has switched pages
      ///</summary>
      ///<param name="pDocumentContext">The document context that just switched pages.</param>
      public virtual void OnDocumentContextPageSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext) { }

      ///<summary>
      /// Notify the interaction that the doc context we are displaying will switch pages.
      ///</summary>
      ///<param name="pDocumentContext">The document context that is about to switch pages</param>
      public virtual void OnBeforeDocumentContextPageSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext) { }

      ///<summary>
      /// Prepare to switch to a new Interaction mode
      ///</summary>
      ///<param name="pNewMode">New mode to switch to</param>
      public virtual void InteractionModeSwitch(AInteractionBase pNewMode)
      {
         //Notify the interaction
         OnBeforeInteractionModeSwitch(pNewMode);

         // The platform annotation drawer is cleared only after the outgoing tool's hook has run.
         PlatformPolicy.SetAnnotation(null);
      }


      /// <summary>
      /// Notify after the interaction mode has been switched to us.
      /// </summary>
      public virtual void AfterInteractionSwitch()
      {
      }

      ///<summary>
      /// Hook for the interaction to prepare to switch
      ///</summary>
      ///<param name="pNewMode">New mode to switch to</param>
      protected virtual void OnBeforeInteractionModeSwitch(AInteractionBase pNewMode) { }

      ///<summary>
      /// Hook for interaction to prepare to switch document context
      ///</summary>
      ///<param name="pDocumentContextOld">The document context being switched from</param>
      ///<param name="pDocumentContextNew">The document context being switched to</param>
      public virtual void OnBeforeDocumentContextSwitch(IDocumentContextCore pDocumentContextOld, IDocumentContextCore pDocumentContextNew) { }

      ///<summary>
      /// Notify the selected annotations are switching out
      ///</summary>
      ///<param name="pAnnotations">List of Annotations being switched out.</param>
      public virtual void OnAnnotationSwitch(List<Annotation> pAnnotations) { }

      ///<summary>
      /// Hook for interactions to do preparation on opened documents before closing
      ///</summary>
      ///<returns>Return false to stop the preparation</returns>
      public virtual bool OnBeforeCheckClosingDocuments() { return true; }

      ///<summary>
      /// Notify that the document was saved
      ///</summary>
      ///<param name="pDocument">The document that was saved</param>
      public virtual void OnDocSave(Document pDocument)
      {
      }

      ///<summary>
      /// Hook for when the Optional Content of a document is about to change
      ///</summary>
      public virtual void OnOptionalContentBeforeChanged(Document pDocument) { }

      ///<summary>
      /// Hook called before a light refresh
      ///</summary>
      internal virtual void OnBeforeLightRefresh() { }

      /// <summary>
      /// Notfication that a tap occurred.
      ///</summary>
      ///<param name="pPoint">Point where the touches began</param>
      ///<param name="pAnnotation">Any annotation under the point</param>
      public void TouchesBegan(BBPointF pPoint, Mirilix.PDF.Annotations.Annotation pAnnotation)
      {
          // Touch input is mapped onto a single left click at the integer-truncated point.
          TouchesBegan(new BBMouseEventArgs(BBMouseButtons.Left, 1, (int) pPoint.X, (int) pPoint.Y, 0), pAnnotation);
      }

      /// <summary>
      /// Notfication that a tap occurred.
      ///
      /// </summary>
      /// <param name="e">Event Argument</param>
      ///<param name="pAnnotation">Any annotation under the point</param>
      public virtual void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
      {
         PlatformPolicy.TouchesBegan(e, pAnnotation);
      }

      ///<summary>
      ///Notify that a tap was released
      ///</summary>
      public void TouchesEnded(BBPointF pPoint, Mirilix.PDF.Annotations.Annotation pAnnotation)
      {
          TouchesEnded(new BBMouseEventArgs(BBMouseButtons.Left, 1, (int) pPoint.X, (int) pPoint.Y, 0), pAnnotation);
      }

      /// <summary>
      /// Notify that a tap was released
      /// </summary>
      ///<param name="pAnnotation">Any annotation under the point</param>
      ///<param name="e">Event args</param>
      public virtual void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
      {
      }

      ///<summary>
      ///Notification that a pan event occurred at a point
      ///</summary>
      public void HandlePan(BBPointF pPoint, BBPointF pTranslation, Mirilix.PDF.Annotations.Annotation pAnn)
      {
          HandlePan(new BBMouseEventArgs(BBMouseButtons.Left, 1, (int) pPoint.X, (int) pPoint.Y, 0), pTranslation, pAnn);
      }

      /// <summary>
      /// Notification that a pan event occurred at a point
      /// </summary>
      ///<param name="pAnn">Annotation effected</param>
      ///<param name="e">Event args</param>
      ///<param name="pTranslation">BBPointF translation</param>
      public virtual void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
      {
      }

      ///<summary>
      ///Notify that the view was double tapped
      ///</summary>
      public virtual void HandleDoubleTap(BBPointF pPoint, Mirilix.PDF.Annotations.Annotation pAnnotation)
      {    
         PlatformPolicy.HandleDoubleTap(pPoint, pAnnotation);
      }

      /// <summary>
      /// Handles a tap gesture.
      /// </summary>
      /// <param name="pTapPoint">The BBPointF where the tap was recognized</param>
      public virtual bool HandleTap(BBPointF pTapPoint) { return false; }

      /// <summary>
      /// Notify that the view was long pressed
      /// </summary>
      /// <param name="pPoint">The point where the long press gesture was recognized</param>
      public virtual void HandlePressGesture(BBPointF pPoint) 
      {
         PlatformPolicy.HandlePressGesture(pPoint);
      }

      /// <summary>
      /// A point has been touched and if an annotation is passed in, return the control point 
      /// touched or null if no control point touched.
      /// </summary>
      /// <param name="pPoint">The point in the document canvas coordinate to test</param>
      /// <param name="pAnnotation">The annotation to test for control hit</param>
      public ControlPoint TryGetControlPoint(Annotation pAnnotation, BBPointF pPoint)
      {
         // Hidden annotations never expose control points, whatever keys are held.
         if (pAnnotation.Hidden)
         {
            return null;
         }

         bool annToTestIsGroupChild = false;
         bool annToTestIsGroupParent = false;

         // Checks if ALT is down only if the only selection is not a callout 
         // (a callout child would mark as alt down because only the child is actually selected)
         bool checkAltDown = ALTDown;
         // Count measurements always behave as if ALT were down, so they are hit-tested as
         // top-level items and never through a group parent.
         if (pAnnotation is AnnotationMeasureCount)
         {
            checkAltDown = true;
         }

         Annotation groupParent = null;
         if (pAnnotation is AnnotationMarkup)
         {
            AnnotationMarkup annToTestAsAnnMarkup = pAnnotation as AnnotationMarkup;

            // Grouped ann parent that is a markup
            annToTestIsGroupParent = annToTestAsAnnMarkup.IsGroupedParent;
            if (annToTestIsGroupParent)
            {
               groupParent = pAnnotation;
            }

            // Grouped ann child that is a markup
            annToTestIsGroupChild = annToTestAsAnnMarkup.IsGroupedChild;
            if (annToTestIsGroupChild)
            {
               groupParent = annToTestAsAnnMarkup.GroupParent;
            }
         }

         // Cloud+ items (cloud callouts and Cloud9 polygons) take their own path below even when
         // grouped, because isTopLevel is forced true for them.
         bool isCloudPlusAnn = (DetermineCloudPlusItemType(pAnnotation) != CloudPlusItemType.None);
         // A grouped annotation without ALT is handled through its group parent's points; ALT (or
         // an in-group selection, see ALTDown) drops to the item itself.
         bool selectedOnGroup = !checkAltDown && groupParent != null;
         bool isTopLevel = checkAltDown || isCloudPlusAnn || (!annToTestIsGroupParent && !annToTestIsGroupChild);

         CloudPlusItemType ann_Type = DetermineCloudPlusItemType(pAnnotation);

         // Without an active document there is no canvas to map points to screen, so nothing can
         // be hit.
         IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;
         if (dc == null)
         {
            return null;
         }

         //for some reason paint uses the same formula so we must be consistent here.
         float scale = dc.Scale * Redline.BaseScaleY;

         // Hit detect any normal control points first
         if (ann_Type != CloudPlusItemType.None)
         {
            // A callout is used directly; otherwise the annotation must be a Cloud9 polygon, whose
            // Cloud9Friend is taken as the callout.
            AnnotationFreeText callout_core = ((pAnnotation as AnnotationFreeText) ?? (pAnnotation as AnnotationPolygon).Cloud9Friend);
            List<ControlPoint> normalControlPoints = pAnnotation.ControlPoints;

            // The item's own points are tried before the group's, so an item point overlapping a
            // group point wins.
            ControlPoint returnPt = ProcessNormalControlPoints(normalControlPoints, null, dc, scale, pPoint);

            if (returnPt != null)
            {
               return returnPt;
            }

            // Falls back to the group parent's points, reached through the callout's friend; with
            // no friend or no group parent there are no group points to test.
            returnPt = ProcessGroupControlPoints(((AnnotationMarkup)callout_core?.Cloud9Friend)?.GroupParent?.ControlPointsGroup, dc, scale, pPoint);
            return returnPt;
         }
         else if (selectedOnGroup)
         {
            /* Rules (from customer):
             *  1. Ctrl key should activate the control points (anchor in this case) of group parent when selecting a single item in a group
             *  2. If the parent is selected and multiple items in this group are selected with ctrl, then Anchor status is again determined by rule #1
             * ---- Even though the resultant states are the same as 1 and 2 in the new
             *      group paradigm (the clicked item will move along with the rest)
             *      we should leave #1 and #2 as they are and simply NOT enter this state for new style annotations.
             */
            if (!isCloudPlusAnn || CTRLDown)
            {
               List<ControlPoint> groupPoints = groupParent.ControlPointsGroup;
               if (groupPoints != null)
               {
                  foreach (ControlPoint pnt in groupPoints)
                  {
                     BBPointF paintPoint = dc.DocumentCanvas.PDFToScreen(pnt.GetScaledPointF(scale, scale));
                     // The hit box is a square of side 2*(radius+CLICK_BUFFER_FINE) around the
                     // screen point. Example: radius 5 gives a 14-pixel square.
                     BBRectangleF rect = new BBRectangleF(paintPoint.X - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, paintPoint.Y - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE * 2, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE * 2);
                     if (rect.Contains(pPoint))
                     {
                        return pnt;
                     }
                  }
               }
            }
         }
         else if (isTopLevel)
         {
            List<ControlPoint> normalControlPoints = pAnnotation.ControlPoints;

            //  Set Anchor to "selected" if ctrl key down
            if (CTRLDown && !isCloudPlusAnn && normalControlPoints != null && normalControlPoints.Count > 0)
            {
               foreach (ControlPoint pnt in normalControlPoints)
               {
                  if (pnt.BallType == ControlPoint.TypeEnum.Anchor)
                  {
                     BBPointF paintPoint = dc.DocumentCanvas.PDFToScreen(pnt.GetScaledPointF(scale, scale));
                     BBRectangleF rect = new BBRectangleF(paintPoint.X - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, paintPoint.Y - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE * 2, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE * 2);
                     if (rect.Contains(pPoint))
                     {
                        return pnt;
                     }
                  }
               }
            }

            // Handle bars first so that we can always hit where a control point is rather than grab a Handle bar
            List<ControlPointHandleBar> handlebarControlPoints = pAnnotation.ControlPointsHandlebar;
            if (handlebarControlPoints != null && handlebarControlPoints.Count > 0)
            {
               // Handle bars are tested before the normal points, so a handle bar wins where the
               // two overlap.
               foreach (ControlPointHandleBar handlebarPointUnScaled in handlebarControlPoints)
               {
                  ControlPoint pnt = handlebarPointUnScaled;
                  BBPointF paintPoint = dc.DocumentCanvas.PDFToScreen(pnt.GetScaledPointF(scale, scale));
                  BBRectangleF rect = new BBRectangleF(paintPoint.X - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, paintPoint.Y - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE * 2, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE * 2);
                  if (rect.Contains(pPoint))
                  {
                     return pnt;
                  }
               }
            }

            if (normalControlPoints != null && normalControlPoints.Count > 0)
            {
               foreach (ControlPoint pnt in normalControlPoints)
               {
                  BBPointF paintPoint = dc.DocumentCanvas.PDFToScreen(pnt.GetScaledPointF(scale, scale));
                  BBRectangleF rect = new BBRectangleF(paintPoint.X - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, paintPoint.Y - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE * 2, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE * 2);
                  if (rect.Contains(pPoint))
                  {
                     return pnt;
                  }
               }
            }
         }

         // Grouped Cloud+ items fall through to here and can only grab the group's anchor point.
         if (selectedOnGroup && isCloudPlusAnn)
         {
            List<ControlPoint> groupPoints = groupParent.ControlPointsGroup;
            if (groupPoints != null)
            {
               foreach (ControlPoint pnt in groupPoints)
               {
                  //In a group so controled by ctrl even tho it is a control point.
                  if (pnt.BallType != ControlPoint.TypeEnum.Anchor) // Anchor
                  {
                     continue;
                  }
                  BBPointF paintPoint = AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas.PDFToScreen(pnt.GetScaledPointF(scale, scale));
                  // This box uses ControlPoint.CONTROL_POINT_SELECTION_RADIUS instead of the
                  // container radius used elsewhere, so its size can differ.
                  BBRectangleF rect = new BBRectangleF(paintPoint.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - CLICK_BUFFER_FINE, paintPoint.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - CLICK_BUFFER_FINE, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + CLICK_BUFFER_FINE * 2, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + CLICK_BUFFER_FINE * 2);
                  if (rect.Contains(pPoint))
                  {
                     return pnt;
                  }
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Based on several parameters determine the type of Cloud+ item pAnn is, or nil if it isn't.
      /// </summary>
      /// <param name="pAnn">An annotation to test the type of.</param>
      /// <returns>the type of dynamic annotation, determined by pAnn, and some other pieces of new info.</returns>
      public static CloudPlusItemType DetermineCloudPlusItemType(Annotation pAnn)
      {
         AnnotationFreeText ft = pAnn as AnnotationFreeText;
         if (ft != null && ft.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.CloudCallout)
         {
            return CloudPlusItemType.Callout;
         }

         AnnotationPolygon cloud9 = pAnn as AnnotationPolygon;
         if (cloud9 != null && cloud9.PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud9)
         {
            return CloudPlusItemType.Cloud;
         }

         return CloudPlusItemType.None;
      }

      ///<summary>
      ///Process Normal and Group ControlPoints
      ///</summary>
      protected virtual ControlPoint ProcessGroupControlPoints(List<ControlPoint> pGroupPoints,
                                                                          IDocumentContext pDc,
                                                                          float pScale,
                                                                          BBPointF pPoint)
      {
         if (pGroupPoints != null)
         {
            foreach (ControlPoint pnt in pGroupPoints)
            {
               BBPointF paintPoint = pDc.DocumentCanvas.PDFToScreen(pnt.GetScaledPointF(pScale, pScale));
               BBRectangleF rect = new BBRectangleF(paintPoint.X - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, paintPoint.Y - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE*2, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE*2);
               if (rect.Contains(pPoint))
               {
                  return pnt;
               }
            }
         }

         return null;
      }

      ///<summary>
      ///Process Normal and Group ControlPoints
      ///</summary>
      protected virtual ControlPoint ProcessNormalControlPoints(List<ControlPoint> pNormalControlPoints, List<ControlPointHandleBar> pHandlebarControlPoints,
                                                            IDocumentContext pDc,
                                                            float pScale,
                                                            BBPointF pPoint)
      {
         //  Set Anchor to "selected" if ctrl key down
         if (CTRLDown && pNormalControlPoints != null && pNormalControlPoints.Count > 0)
         {
            foreach (ControlPoint pnt in pNormalControlPoints)
            {
               if (pnt.BallType == ControlPoint.TypeEnum.Anchor)
               {
                  BBPointF docPoint = pnt.GetScaledPointF(pScale, pScale);
                  BBPointF paintPoint = pDc.DocumentCanvas.PDFToScreen(docPoint);
                  BBRectangleF rect = new BBRectangleF(paintPoint.X - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, paintPoint.Y - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE*2, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE*2);
                  if (rect.Contains(pPoint))
                  {
                     return pnt;
                  }
               }
            }
         }

         // Handle bars first so that we can always hit where a control point is rather than grab a Handle bar
         if (pHandlebarControlPoints != null && pHandlebarControlPoints.Count > 0)
         {
            foreach (ControlPointHandleBar handlebarPointUnScaled in pHandlebarControlPoints)
            {
               ControlPoint pnt = handlebarPointUnScaled;
               BBPointF docPoint = pnt.GetScaledPointF(pScale, pScale);
               BBPointF paintPoint = pDc.DocumentCanvas.PDFToScreen(docPoint);
               BBRectangleF rect = new BBRectangleF(paintPoint.X - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, paintPoint.Y - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE*2, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE*2);
               if (rect.Contains(pPoint))
               {
                  return pnt;
               }
            }
         }

         if (pNormalControlPoints != null && pNormalControlPoints.Count > 0)
         {
            foreach (ControlPoint pnt in pNormalControlPoints)
            {
               BBPointF docPoint = pnt.GetScaledPointF(pScale, pScale);
               BBPointF paintPoint = pDc.DocumentCanvas.PDFToScreen(docPoint);
               BBRectangleF rect = new BBRectangleF(paintPoint.X - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, paintPoint.Y - Redline.Core.Container.ControlPointSelectionRadius - CLICK_BUFFER_FINE, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE*2, Redline.Core.Container.ControlPointSelectionRadius * 2 + CLICK_BUFFER_FINE*2);
               if (rect.Contains(pPoint))
               {
                  return pnt;
               }
            }
         }

         return null;
      }

      ///<summary>
      ///Notification that the paint call occurred
      ///</summary>
      public void StartPaint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
      {
         Paint(pDocumentCanvas, pGraphics);
         // The magnifier is drawn after the tool's own painting, so it stays on top.
         DrawMagnifier(MagnifierPoint, MagnifierPoint);
      }

      ///<summary>
      ///Perform any Interaction specific painting
      ///</summary>
      public virtual void Paint(IDocumentCanvas pDocumentCanvas, Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics) { }
      #endregion

      #region Protected Methods
      ///<summary>
      ///Return a point adjusted for Shift (horizontal or vertical based on staring point)
      ///</summary>
      ///<param name="pPoint">Point to adjust</param>
      ///<param name="pStartPoint"></param>
      ///<returns>Adjusted Point</returns>
      protected virtual BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint)
      {
         float deltaX = pPoint.X - pStartPoint.X;
         float deltaY = pPoint.Y - pStartPoint.Y;

         // The ratio is |dx/dy|; a zero dy is replaced by a tiny value so a purely horizontal drag
         // gives a huge ratio and snaps horizontal instead of dividing by zero.
         float angle = Math.Abs(deltaX / ((deltaY != 0) ? deltaY : 0.000000001f));

         // Below 0.5 the drag is mostly vertical and above 2.0 mostly horizontal; between the two
         // it snaps to a diagonal. Example: dx=3, dy=10 gives 0.3, so X is pinned to the start
         // point.
         if (angle < 0.5f)
            return new BBPointF(pStartPoint.X, pPoint.Y);// vertical
         else if (angle > 2.0f)
            return new BBPointF(pPoint.X, pStartPoint.Y); // horizontal
         else // may be an ellipse (diagonal)
         {
            float delta = 0;
            // The diagonal length is the mean of the two deltas so the result lies on a 45 degree
            // line. Example: dx=4, dy=6 gives delta 5 and a point at start+(5,5).
            if (deltaX > 0.0f && deltaY > 0.0f) // 45 deg
               delta = (deltaX + deltaY) / 2.0f;
            else if (deltaX < 0.0f && deltaY > 0.0f)
            {
               // For opposite-sign deltas the magnitudes are averaged with one sign flipped, so
               // dx=-4, dy=6 gives delta 5 and a point at start+(-5,5).
               delta = (0.0f - deltaX + deltaY) / 2.0f;
               return new BBPointF(pStartPoint.X - delta, pStartPoint.Y + delta);
            }
            else if (deltaX > 0.0f && deltaY < 0.0f)
            {
               delta = (deltaX - deltaY) / 2.0f;
               return new BBPointF(pStartPoint.X + delta, pStartPoint.Y - delta);
            }
            else
               delta = (deltaX + deltaY) / 2.0f;

            return new BBPointF(pStartPoint.X + delta, pStartPoint.Y + delta);
         }
      }

      ///<summary>
      ///Return a point adjusted for Shift (horizontal or vertical based on staring point) and provide the snap angle
      ///</summary>
      ///<param name="pPoint">Point to adjust</param>
      ///<param name="pStartPoint"></param>
      ///<param name="pSnapAngle">Provide the type of angle (90, 45, etc.) that the line was snapped to. Note not all snap angles yet implemented on Android/iOS, just desktop</param>
      ///<returns>Adjusted Point</returns>
      protected virtual BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out Vector.PDFVectorDataSnapAngle pSnapAngle)
      {
         return GetBaseShiftPoint(pPoint, pStartPoint, out pSnapAngle);
      }

      ///<summary>
      ///The big, concrete, GetShiftPoint that can set snap angle - for Platform code use at least to set snap angle. Desktop should never actually call this version.
      ///</summary>
      ///<param name="pPoint">Point to adjust</param>
      ///<param name="pStartPoint"></param>
      ///<param name="pSnapAngle">Provide the type of angle (90, 45, etc.) that the line was snapped to. Note not all snap angles yet implemented on Android/iOS, just desktop</param>
      ///<returns>Adjusted Point</returns>
      protected BBPointF GetBaseShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out Vector.PDFVectorDataSnapAngle pSnapAngle)
      {
         float deltaX = pPoint.X - pStartPoint.X;
         float deltaY = pPoint.Y - pStartPoint.Y;

         // Same ratio and thresholds as GetShiftPoint, so both overloads snap identically; only
         // this one reports which angle was chosen.
         float angle = Math.Abs(deltaX / ((deltaY != 0) ? deltaY : 0.000000001f));

         if (angle < 0.5f)
         {
            // A vertical snap is reported as E180 and a horizontal one as E90; callers reading
            // pSnapAngle depend on this mapping.
            pSnapAngle = Vector.PDFVectorDataSnapAngle.E180;
            return new BBPointF(pStartPoint.X, pPoint.Y);// vertical
         }
         else if (angle > 2.0f)
         {
            pSnapAngle = Vector.PDFVectorDataSnapAngle.E90;
            return new BBPointF(pPoint.X, pStartPoint.Y); // horizontal
         }
         else // may be an ellipse (diagonal)
         {
            float delta = 0;
            if (deltaX > 0.0f && deltaY > 0.0f) // 45 deg
            {
               pSnapAngle = Vector.PDFVectorDataSnapAngle.E45;
               delta = (deltaX + deltaY) / 2.0f;
            }
            else if (deltaX < 0.0f && deltaY > 0.0f)
            {
               // Both anti-diagonal quadrants report E135, while the two main-diagonal cases
               // report E45.
               pSnapAngle = Vector.PDFVectorDataSnapAngle.E135;
               delta = (0.0f - deltaX + deltaY) / 2.0f;
               return new BBPointF(pStartPoint.X - delta, pStartPoint.Y + delta);
            }
            else if (deltaX > 0.0f && deltaY < 0.0f)
            {
               pSnapAngle = Vector.PDFVectorDataSnapAngle.E135;
               delta = (deltaX - deltaY) / 2.0f;
               return new BBPointF(pStartPoint.X + delta, pStartPoint.Y - delta);
            }
            else
            {
               // Every path assigns pSnapAngle before returning, as the out parameter requires.
               pSnapAngle = Vector.PDFVectorDataSnapAngle.E45;
               delta = (deltaX + deltaY) / 2.0f;
            }

            return new BBPointF(pStartPoint.X + delta, pStartPoint.Y + delta);
         }
      }

      protected BBRectangle GetBoundingBox(List<BBPoint> points, BBPoint pEndPoint)
      {
         // Seeding with the end point means the box is valid even when the list is empty; it then
         // becomes a 4x4 box centred on that point.
         int minX = pEndPoint.X;
         int minY = pEndPoint.Y;
         int maxX = pEndPoint.X;
         int maxY = pEndPoint.Y;
         foreach (BBPoint point in points)
         {
            minX = minX < point.X ? minX : point.X;
            minY = minY < point.Y ? minY : point.Y;
            maxX = maxX > point.X ? maxX : point.X;
            maxY = maxY > point.Y ? maxY : point.Y;
         }

         // The box is padded by 2 on every side, so width and height grow by 4. Example: points
         // spanning x 10..30 give X=8, width 24.
         return new BBRectangle(minX - 2, minY - 2, Math.Abs(maxX - minX) + 4, Math.Abs(maxY - minY) + 4) ;
      }
      //Cheesy overload to get the same but with floats instead of ints.
      protected BBRectangleF GetBoundingBox(List<BBPointF> points, BBPointF pEndPoint)
      {
         float minX = pEndPoint.X;
         float minY = pEndPoint.Y;
         float maxX = pEndPoint.X;
         float maxY = pEndPoint.Y;
         foreach (BBPointF point in points)
         {
            minX = minX < point.X ? minX : point.X;
            minY = minY < point.Y ? minY : point.Y;
            maxX = maxX > point.X ? maxX : point.X;
            maxY = maxY > point.Y ? maxY : point.Y;
         }

         return new BBRectangleF(minX - 2, minY - 2, Math.Abs(maxX - minX) + 4, Math.Abs(maxY - minY) + 4);
      }


      protected BBRectangle GetBoundingBox(params BBPoint[] points)
      {
         // Seeded with extreme values; with no points the extents stay at MaxValue/MinValue and
         // the subtraction overflows, so callers must pass at least one point.
         int minX = int.MaxValue;
         int minY = int.MaxValue;
         int maxX = int.MinValue;
         int maxY = int.MinValue;
         foreach (BBPoint point in points)
         {
            minX = minX < point.X ? minX : point.X;
            minY = minY < point.Y ? minY : point.Y;
            maxX = maxX > point.X ? maxX : point.X;
            maxY = maxY > point.Y ? maxY : point.Y;
         }

         return new BBRectangle(minX - 2, minY - 2, Math.Abs(maxX - minX) + 4, Math.Abs(maxY - minY) + 4);
      }

      protected BBRectangleF GetBoundingBox(params BBPointF[] points)
      {
         // With no points the extents stay at float.MaxValue/MinValue and the result is a huge or
         // infinite box, so callers must pass at least one point.
         float minX = float.MaxValue;
         float minY = float.MaxValue;
         float maxX = float.MinValue;
         float maxY = float.MinValue;
         foreach (BBPointF point in points)
         {
            minX = minX < point.X ? minX : point.X;
            minY = minY < point.Y ? minY : point.Y;
            maxX = maxX > point.X ? maxX : point.X;
            maxY = maxY > point.Y ? maxY : point.Y;
         }

         return new BBRectangleF(minX - 2, minY - 2, Math.Abs(maxX - minX) + 4, Math.Abs(maxY - minY) + 4);
      }
      protected BBRectangle GetBoundingBox(List<BBPoint> points)
      {
         // Same seeding as the params overload: an empty list leaves the extents at the int
         // limits, so at least one point is required.
         int minX = int.MaxValue;
         int minY = int.MaxValue;
         int maxX = int.MinValue;
         int maxY = int.MinValue;
         foreach (BBPoint point in points)
         {
            minX = minX < point.X ? minX : point.X;
            minY = minY < point.Y ? minY : point.Y;
            maxX = maxX > point.X ? maxX : point.X;
            maxY = maxY > point.Y ? maxY : point.Y;
         }

         return new BBRectangle(minX - 2, minY - 2, Math.Abs(maxX - minX) + 4, Math.Abs(maxY - minY) + 4);
      }

      //Cheesy overload to get the same but with floats instead of ints.
      protected BBRectangleF GetBoundingBox(List<BBPointF> points)
      {
         // An empty list leaves the extents at the float limits, so at least one point is
         // required.
         float minX = float.MaxValue;
         float minY = float.MaxValue;
         float maxX = float.MinValue;
         float maxY = float.MinValue;
         foreach (BBPointF point in points)
         {
            minX = minX < point.X ? minX : point.X;
            minY = minY < point.Y ? minY : point.Y;
            maxX = maxX > point.X ? maxX : point.X;
            maxY = maxY > point.Y ? maxY : point.Y;
         }

         return new BBRectangleF(minX - 2, minY - 2, Math.Abs(maxX - minX) + 4, Math.Abs(maxY - minY) + 4);
      }

      #endregion

   #region Public Methods

      ///<summary>
      ///The View this interaction is working on has gotten focus
      ///</summary>
      public virtual void GotFocus() { }

      ///<summary>
      ///The View this interaction is working on has lost focus
      ///</summary>
      public virtual void LostFocus() { }

      ///<summary>
      /// Called to select all characters within the document and refresh.
      ///</summary>
      public virtual void SelectAllText()
      {
         IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;
         if (dc == null)
            return;

         DocSecurityFlags docSecFlags = dc.Document.DocSecurityFlags;
         // Documents that forbid copying cannot have their text selected.
         if (!docSecFlags.CanCopy)
            return;

         Page page = dc.ActivePage;
         if (page != null)
         {
            PDFTextData textData = page.TextData;
            if (textData != null)
            {
               for (PDFTextChar crnt = textData.First; crnt != null; crnt = crnt.Next)
               {
                  crnt.Selected = true;
               }
               DocumentCanvas.Refresh();
               AApplicationBase.Core.RefreshDisplay();
            }
         }
      }

      ///<summary>
      ///Call this to deselect Text and visible refresh
      ///</summary>     
      public bool DeselectAllText(bool pRefresh)
      {
         return DeselectAllText(pRefresh, false);
      }

      ///<summary>
      ///Call this to deselect Text and visible refresh
      ///</summary>
      ///<param name="pRefresh">Whether or not you would like to visibly refresh</param>
      ///<param name="pForce">Force the interaction to deselect even if there is no text selection</param>
      public virtual bool DeselectAllText(bool pRefresh, bool pForce)
      {
         //Many interactions do not want to do anything if they cannot select text
         IDocumentContext dc = AApplicationBase.Core.ActiveDocumentContext;
         if (dc == null)
            return false;

         Page page = dc.ActivePage;
         bool refresh = false;

         if (page != null)
         {
            try
            {
               if (page.IsGenericSelected)
               {
                  page.ClearGenericSelections();
                  refresh = true;
               }

               // Generic selections are cleared even when this returns early; the early return
               // skips the refresh, so such a clear is not shown until a later refresh.
               if (!page.IsTextSelected && !pForce)
                   return false;

               PDFTextData textData = page.TextData;
               if (textData != null)
               {
                  for (PDFTextChar crnt = textData.First; crnt != null; crnt = crnt.Next)
                  {
                     crnt.Selected = false;
                  }
                  textData.ClearTextSelectedFlag();
                  refresh = true;
               }
            }
            finally
            {
               //always refresh, so we know we actually deselected when returning
               if (pRefresh && refresh)
                  AApplicationBase.Core.RefreshDocumentDisplay();
            }
         }

         // True is also returned when there is no active page, although nothing was deselected.
         return true;
      }

      public virtual bool IsMarkupIn3DContent(BBRectangleF pBBox)
      {
        return false;
      }

      ///<summary>
      ///Auto pan preference
      ///</summary>
      public virtual AutoPanTypeEnu AutoPan
      {
         get
         {
            return AutoPanTypeEnu.MouseMoveDown;
         }
      }
      ///<summary>
      ///Returns whether this interaction would like to Auto Pan when the cursor is at a certain point
      ///</summary>
      ///<param name="pScreenPoint">Screen point to test, in relation to the centerVector</param>
      ///<returns>
      ///If not overridden, returns true.
      ///</returns>
      protected virtual bool AutoPanFilter(BBPointF pScreenPoint) { return true; }

      ///<summary>
      ///Whether this interaction prefers to own it's own mouse wheel zoom policy
      ///</summary>
      public virtual bool MouseWheelZoom
      {
         get { return false; }
      }

      ///<summary>
      ///Whether to return to the default interaction after a paste
      ///</summary>
      public virtual bool ReturnToDefaultAfterPaste
      {
         get { return false; }
      }

      ///<summary>
      ///Process multi selection?
      ///</summary>
      public virtual bool SkipProcessMultiSelect
      {
         get { return false; }
      }

      ///<summary>
      ///Call the set cursor callback?
      ///</summary>
      public virtual bool SkipSetCursor
      {
         get { return false; }
      }

      ///<summary>
      ///True if undo/redo paste calls should be sent to this interaction instead
      ///</summary>
      public virtual bool InterceptsUndoRedo
      {
         get { return IsMarkup; }
      }

      ///<summary>
      ///Let the interaction handle undo/redo if it InterceptsUndoRedo
      ///</summary>
      ///<returns>True if it is handled</returns>
      public virtual bool InterceptUndo()
      {
         if (IsMarkup)
         {
            // Undo and redo leave markup tools for the default tool but still return false so
            // normal undo/redo runs.
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
         }
         return false;
      }

      ///<summary>
      ///Call the interaction instead of redoing markup if it InterceptsUndoRedo
      ///</summary>
      ///<returns>True if it is handled</returns>
      public virtual bool InterceptRedo()
      {
         if (IsMarkup)
         {
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
         }
         return false;
      }

      public enum AutoPanTypeEnu
      {
         MouseMoveDown, MouseMove, None
      }

      public enum UndoRedoRetVal
      {
         Yes, No, Default
      }

      ///<summary>
      ///Yes,No, or use default behavior if InterceptsUndoRedo.
      ///</summary>
      public virtual UndoRedoRetVal CanUndo
      {
         // Markup tools report undo as always available; other tools defer to the default logic.
         get { return IsMarkup ? UndoRedoRetVal.Yes : UndoRedoRetVal.Default; }
      }

      ///<summary>
      ///Yes,No, or use default behavior if InterceptsUndoRedo.
      ///</summary>
      public virtual UndoRedoRetVal CanRedo
      {
         get { return UndoRedoRetVal.Default; }
      }

      ///<summary>
      ///Indicates whether or not a specific interaction should allow hyperlinks to be
      ///opened as a result of mouse behavior
      ///</summary>
      public virtual bool AllowHyperlinksInPDF
      {
         get { return false; }
      }

      //Current cursor of the interaction
      public virtual ICursor Cursor
      {
         get { return DefaultCursor; }
      }

      //Zoom or scroll hand cursor depending on the mouse wheel setting
      public virtual ICursor DefaultCursor
      {
         get
         {
           return AApplicationBase.Core.InputManagerInterface.MouseWheelZoom ? PlatformPolicy.GetCursor(CursorEnum.HandWheelZoom) : PlatformPolicy.GetCursor(CursorEnum.HandWheelScroll);
         }
      }

      ///<summary>
      /// Retrieves a cursor of the tool passed in.
      ///</summary>
      ///<returns> The cursor.</returns>
      public ICursor GetCursor(CursorEnum pCursorType)
      {
         return PlatformPolicy.GetCursor(pCursorType);
      }

      ///<summary>
      ///Call this in a GestureDetected Event and you get zoom behaviour.
      ///</summary>
      public void Zoom(BBPointF pPoint, float pDelta)
      {
         IDocumentCanvas dc = DocumentCanvas;

         float scale = 1.0f;

         // Positive deltas zoom in by 1+d; negative deltas use 1/(1-d), so equal and opposite
         // deltas cancel. Example: +0.5 gives 1.5 and -0.5 gives 1/1.5.
         if (pDelta > 0)
         {
            scale = 1.0f + pDelta;
         }
         else
         {
            scale = 1.0f / (1.0f - pDelta);
         }

         dc.DocumentContext.ZoomToPoint(pPoint, scale);

         dc.Refresh();
      }

      //Called whenever the mouse wheel is being used, pDelta is negative when scrolling down (towards the user) and positive when scrolling up (away from the user)
      public virtual bool MouseWheel(BBPointF pPoint, float pDelta, bool pHasPreciseScrollingDelta)
      {
          if (AApplicationBase.Core.InputManagerInterface.MouseWheelZoom)
          {
            // The sensitivity preference is divided by 10, so a setting of 10 gives a base step of
            // 1.0, halved again below.
            float delta = (APreferences.Keg.MouseWheelSensitivity / 10f);  // User configurable value

             float scale;

             if (pHasPreciseScrollingDelta)
             {
                // Precise (trackpad) scrolling scales with the actual delta; a notched wheel gives
                // a fixed step in the wheel's direction.
                scale = (delta * 0.5f * pDelta);
             }
             else
             {
                scale = (delta * 0.5f * (pDelta < 0 ? -1 : 1));
             }

             if (APreferences.Keg.MouseWheelInvert)
                 scale = scale * -1.0f;
             
            Zoom(pPoint, scale);
            // Returns true only when the wheel zoomed, so a false result leaves scrolling to the
            // caller.
            return true;
         }
         return false;
      }

      #region Mouse Events
      /// <summary>
      ///  Gets called whenever the mouse has been dragged (which means its in a mouse down state)
      /// </summary>
      ///<param name="pAnnotation">pAnnotation Nullable annotation when calling this event</param>
      ///<param name="e">Mouse Event args</param>
      public virtual void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
      {
         if (!AApplicationBase.Core.ProcessInputDrag(e, pAnnotation))
         {
            // Dragging empty space pans the view, but add-annotation tools never pan on a left
            // drag.
            if (!(this is IAddAnnotation) && pAnnotation == null)
            {
               // An empty pan origin means the drag just started, so the first move has zero delta
               // instead of jumping from the origin.
               if (PanMousePosition == BBPointF.Empty)
               {
                  PanMousePosition = new BBPointF(e.X, e.Y);
               }
               BBPointF delta = new BBPointF(e.X - PanMousePosition.X, e.Y - PanMousePosition.Y);

               DocumentCanvas.DocumentContext.MoveRelative(delta.X, delta.Y);

               DocumentCanvas.Refresh();
            }

            // Updated on every unconsumed drag, so each move pans by the distance since the
            // previous event only.
            PanMousePosition = e.Location;
         }
      }

      ///<summary>
      /// Gets called whenever the middle mouse button is dragging during a mouse down state
      ///</summary>
      ///<param name="e">Mouse event of the middle mouse button being dragged</param>
      ///<param name="pAnnotation">Nullable Annotation to process this event on.</param>
      public virtual void MouseDragMiddle(BBMouseEventArgs e, Annotation pAnnotation)
      {
         if (PanMousePosition == BBPointF.Empty)
         {
            PanMousePosition = new BBPointF(e.X, e.Y);
         }
         BBPointF delta = new BBPointF(e.X - PanMousePosition.X, e.Y - PanMousePosition.Y);

         DocumentCanvas.DocumentContext.MoveRelative(delta.X, delta.Y);

         DocumentCanvas.Refresh();

         PanMousePosition = e.Location;
      }

      /// <summary>
      /// Handles the mouse down left case. Sets the policy cursor to the drag cursor
      /// </summary>
      /// <param name="e">Mouse Event args</param>
      /// <param name="pAnnotation">Nullable Annotation to process this event on.</param>
      public virtual void MouseDownLeft( BBMouseEventArgs e, Annotation pAnnotation )
      {
         // The current interaction is read before ProcessInputDown, which may switch tools; if it
         // did, the new tool gets the same mouse-down so the click is not lost.
         AInteractionBase interaction = AApplicationBase.Core.InputManagerInterface.CurrentInteraction;

         AApplicationBase.Core.ProcessInputDown(e, pAnnotation);

         if (pAnnotation == null)
         {
            PanMousePosition = e.Location;
            DocumentCanvas.SetDocumentCursor(PlatformPolicy.GetCursor(CursorEnum.Drag));
         }
         else
         {
            //I need to reset these values because we have detected that an annotation was selected 
            Panning = false;
            PanMousePosition = BBPointF.Empty;
         }

         AInteractionBase currentinteraction = AApplicationBase.Core.InputManagerInterface.CurrentInteraction;

         if (interaction != currentinteraction)
         {
            currentinteraction.MouseDownLeft(e, pAnnotation);
         }
      }

      /// <summary>
      /// Handles the mouse down middle case. Sets the policy cursor to the drag cursor
      /// </summary>
      /// <param name="e">Mouse Event args</param>
      /// <param name="pAnnotation">Nullable Annotation to process this event on.</param>
      public virtual void MouseDownMiddle(BBMouseEventArgs e, Annotation pAnnotation)
      {
         PanMousePosition = e.Location;
         Panning = true;
         DocumentCanvas.SetDocumentCursor(PlatformPolicy.GetCursor(CursorEnum.Drag));
      }

      /// <summary>
      /// Handles the mouse up left case. Sets the cursor back to the interaction's cursor
      /// </summary>
      /// <param name="e">Mouse Event args</param>
      /// <param name="pAnnotation">Nullable Annotation to process this event on.</param>
      public virtual void MouseUpLeft( BBMouseEventArgs e, Annotation pAnnotation )
      {
         AApplicationBase.Core.ProcessInputUp(e, pAnnotation);
         Panning = false;
         DocumentCanvas.SetDocumentCursor(Cursor);

         // Clearing the origin makes the next drag start fresh instead of panning from this
         // release point.
         PanMousePosition = BBPointF.Empty;
      }

      /// <summary>
      /// Handles the mouse up middle case. Sets the cursor to the current standard cursor Revu default/Platform default depending on scroll settings.
      /// </summary>
      /// <param name="e">Mouse Event args</param>
      /// <param name="pAnnotation">Nullable Annotation to process this event on.</param>
      public virtual void MouseUpMiddle(BBMouseEventArgs e, Annotation pAnnotation)
      {
         Panning = false;
         DocumentCanvas.Refresh();
         DocumentCanvas.SetDocumentCursor(Cursor);
         PanMousePosition = BBPointF.Empty;
      }

      ///<summary>
      /// An optional override to implement mouse entering behaviour.
      ///</summary>
      ///<param name="pDocumentCanvas">Incoming DocumentCanvas.</param>
      public virtual void MouseEntered(IDocumentCanvas pDocumentCanvas)
      {
      }

      ///<summary>
      /// An optional override to implement mouse exiting behaviour.
      ///</summary>
      ///<param name="pDocumentCanvas">Incoming DocumentCanvas.</param>
      public virtual void MouseExited(IDocumentCanvas pDocumentCanvas)
      {
      }

      /// <summary>
      /// Gets called on Mouse move (regardless of the mouse state)
      /// </summary>
      ///<param name="pAnnotation">Nullable Annotation to process this event on.</param>
      ///<param name="e">Mouse Event args</param>
      public virtual void MouseMove( BBMouseEventArgs e, Annotation pAnnotation )
      {
          if (!AApplicationBase.Core.ProcessMouseMove(DocumentCanvas, e, pAnnotation))
          {
              // Snapping runs only when the preference and this tool's support agree; the snap
              // point itself is unused and only the refresh matters here.
              if ((APreferences.Keg.SnapToContent && SupportSnapToContent) ||
                  (SupportSnapToMarkup && APreferences.Keg.SnapToMarkup))
              {
                  //Initially move the Cursor so that it is set based on where the user is while holding
                  //an alt key
                  BBPointF snapPoint = AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas, e.Location,
                                                                                             SupportSnapToContent,
                                                                                             SupportSnapToMarkup,
                                                                                             false);
                  DocumentCanvas.RefreshFromInteraction();
              }


              // Without an annotation, or when selection is off, the tool's own cursor is shown.
              if (pAnnotation == null || !AllowAnnotationSelection)
              {
                  DocumentCanvas.SetDocumentCursor(Cursor);
              }
              else if (pAnnotation is AnnotationHyperlink)
              {
                  DocumentCanvas.SetDocumentCursor(PlatformPolicy.GetCursor(CursorEnum.Hyperlink));
              }
              else if (pAnnotation is AnnotationWidget)
              {
                  AnnotationWidget wa = pAnnotation as AnnotationWidget;
                  AcroFormField fieldAcroForm = wa.FormField;
                  // Read-only fields and signature fields leave the cursor untouched.
                  if (fieldAcroForm.AllowEditing)	// some types of forms are editable
                  {
                      if (fieldAcroForm is AcroFormFieldText)
                      {
                          DocumentCanvas.SetDocumentCursor(PlatformPolicy.GetCursor(CursorEnum.SelectText));
                      }
                      else if (!(fieldAcroForm is AcroFormFieldSignature))
                      {
                          //must setup the default cursor if it isn't a text field or signature for android/ios
                          DocumentCanvas.SetDocumentCursor(PlatformPolicy.GetCursor(CursorEnum.Default));
                      }
                  }
              }
          }
      }
      #endregion


      #region Drawing
      ///<summary>
      /// Helper method that draws the magnifying glass on the screen using the given parameters
      ///</summary>
      ///<param name="pCenter">Point for the center of the circle (2d).</param>
      ///<param name="pPolyPoint">Polygon shape point, not used in the default call but can be used to determine how the
      /// circle will be placed.</param>
      protected void DrawMagnifier(BBPointF pCenter, BBPointF pPolyPoint)
      {
         // Nothing is drawn unless the tool asks for it and both points are set; Reset empties
         // MagnifierPoint to stop it.
         if (ShouldDrawMagnifier && !pCenter.IsEmpty && !pPolyPoint.IsEmpty)
            PlatformPolicy.DrawMagnifier(pCenter,pPolyPoint);
      }

      ///<summary>
      ///Helper method to clear the entire magnifier view
      ///</summary>
      protected void ClearMagnifierView()
      {
         PlatformPolicy.ClearMagnifierView();
      }

      ///<summary>
      ///Add the markup annotation to the platform annotation drawer passed in with
      /// the given full redraw Pdf Graphics.
      ///</summary>
      ///<param name="pAnnotation">Markup to place in the Platform AnnotationDrawer.</param>
      public void SetAnnotation(Mirilix.PDF.Annotations.AnnotationMarkup pAnnotation)
      {
         PlatformPolicy.SetAnnotation(pAnnotation);
      }

      ///<summary>
      ///Draws the circle with the platform pdf graphics object at screen location of point.
      ///</summary>
      ///<param name="pGraphics">PdfGraphics object refernce.</param>
      ///<param name="pPoint">Screen location of center point of circle.</param>
      protected void DrawCircle(APDFGraphics pGraphics, BBPointF pPoint, IPDFPen pPen)
      {
         // The pen passed in is ignored; the tool's Pen property is always used.
         PlatformPolicy.DrawCircle(pGraphics, pPoint, Pen);
      }

      #endregion
   #endregion

      #region Long Press

      /// <summary>
      /// Call this in a Ended+Began (Down)/Ended(Up) events to get Proper behaviour.
      /// </summary>
      public void InputStart( BBMouseEventArgs e, Annotation pAnnotation)
      {
         PlatformPolicy.InputDown(e, pAnnotation);
      }

      /// <summary>
      /// Call this in a Ended+Began (Down)/Ended(Up) events to get Proper behaviour.
      /// </summary>
      public void InputEnd(BBMouseEventArgs e, Annotation pAnnotation)
      {
         PlatformPolicy.InputUp(e, pAnnotation);
      }

      #endregion


      #region Textbox calls

      ///<summary>
      ///@see Mirilix.Framework.Redline.Core.RedlineInteractions.AInteractionSetText.GetTextSelectionStart()
      ///</summary>
      public virtual int GetTextSelectionStart()
      {
         return 0;
      }

      ///<summary>
      ///@see Mirilix.Framework.Redline.Core.RedlineInteractions.AInteractionSetText.GetTextSelectionEnd
      ///</summary>
      public virtual int GetTextSelectionEnd(AnnotationMarkup pAnnotation)
      {
         PDFRichText t = pAnnotation.RichText;
         if (t != null)
            return t.Count;

         return 0;
      }
      #endregion

      ///<summary>
      ///Return whether this tool can be a sticky tool
      ///</summary>
      public virtual bool CanBeSticky
      {
         get { return false; }
      }

      ///<summary>
      ///Calculates a new point to snap annotations to.
      ///</summary>
      protected virtual BBPointF GetPlatformShiftPoint( BBPointF pStartPoint, BBPointF pEndPoint, BBPointF pShiftPoint )
      {
         return PlatformPolicy.GetMeasureShiftPoint( pStartPoint, pEndPoint, pShiftPoint );
      }

      ///<summary>
      ///Indicate whether this interaction is able to support double tap on Annotation
      ///</summary>
      public virtual bool ShouldHandleDoubleTapForAnnotation
      {
         get
         {
            return false;
         }
      }

      ///<summary>
      ///Each interactions handles specific key events
      ///</summary>
      ///<param name="pKeyCode">the key code, See KeyCodes constants</param>
      ///<returns>true if key handled, else return false, call parent (this in a chain of events).</returns>
      public virtual bool KeyDown(int pKeyCode)
      {
         return false;
      }

      ///<summary>
      /// Marks the visible region of the annotation (pRect) as dirty so it is re-drawn in the next refresh
      ///</summary>
      public void RefreshRectangle()
      {
         //Inflate the rects so corners aren't missed in lines, etc    
         BBRectangleF rect = GetScreenRefreshRectangle();
         //Give room for selection box corners
         rect.Inflate(40f, 40f);
         // The area repainted is the union of the previous and current rectangles, so whatever was
         // drawn last time is erased as well.
         BBRectangleF refreshRect = rect;
         if (!InvalidRect.IsEmpty)
         {
            refreshRect = BBRectangleF.Union(InvalidRect, rect);
         }
         // Only the new rectangle is stored, so the next refresh clears exactly what this one
         // drew.
         InvalidRect = rect;
         DocumentCanvas.RefreshFromInteraction(refreshRect);
      }

      ///<summary>
      ///Use for non markup tools to specify an additional rectangle that needs cleanup when RefreshRectangle is called
      ///</summary>
      public virtual BBRectangleF GetScreenRefreshRectangle()
      {
         return BBRectangleF.Empty;
      }

      public virtual bool ShouldResetToDefaultInteractionOnContextChange(IDocumentContextCore pDocumentContext)
      {
          //If the document is secured to deny all commenting rights...
          if (pDocumentContext != null && pDocumentContext.Document != null)
          {
              DocSecurityFlags docSecFlags = pDocumentContext.Document.DocSecurityFlags;
              // Leaving a document that forbids comments returns to the default tool.
              return !docSecFlags.CanComment;
          }

          return false;
      }
   }

   /// <summary>
   /// Lets callers ask an annotation itself which kind of Cloud+ item it is.
   /// </summary>
   public static class AnnotationCloudPlusExtensions
   {
      public static CloudPlusItemType DetermineCloudPlusItemType(this Annotation pAnn)
      {
         return AInteractionBase.DetermineCloudPlusItemType(pAnn);
      }
   }
}
