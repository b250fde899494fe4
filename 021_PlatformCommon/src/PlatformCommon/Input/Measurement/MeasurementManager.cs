/*
 * Keeps the measuring settings (drawing scale, base and target units, volume depth, orthogonal
 * snapping, annotation creation) and applies them to pages, annotations and on-screen labels. The
 * scale has two homes: the measure of the active page's whole-page viewport when there is one,
 * otherwise the Current* properties. PageScale decides which one applies, and UpdateScale,
 * BaseUnit, TargetUnit and DoScaleEdited branch on it. Depth and DepthUnit push their old value
 * into PreviousDepth and PreviousDepthUnit, which the tool chest handling uses to swap an item's
 * depth in and later put the user's own back. Event hooks are made in the constructor and, for
 * those that need the application core, when the application initializes. Settings are saved and
 * loaded as XML attributes through IUserSettings.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

using global::Mirilix.PDF;
using global::Mirilix.PDF.Dependencies;

using global::Mirilix.PDF.Util;
using global::Mirilix.PDF.PDFGraphics;
using global::Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using global::Mirilix.PDF.PDFGraphics.Rendering;
using global::Mirilix.PDF.Annotations;
using global::Mirilix.PDF.Measurement;
using global::Mirilix.PDF.Fonts;
using global::Mirilix.PDF.Fonts.Cache.FontItem;
using FontItem = global::Mirilix.PDF.Fonts.Cache.FontItem;
using global::Mirilix.Fonts;
using global::Mirilix.Framework;
using global::Mirilix.Framework.Views;

using global::Mirilix.Types.Core.Interfaces;

using global::Mirilix.Apple.PDF;

using global::Mirilix.Core.Graphics;
using global::Mirilix.Core.Application;
using PlatformCommon.ToolChest;
using global::Mirilix.Core.Application.EventsCore;
using global::ValviDor.Model.Core.Interfaces;
using Mirilix.Apple.Resources;
using ValviDor.Model.Core;
using Mirilix.PDF.Measurement;

namespace PlatformCommon.Input.Measurement
{
    /// <summary>
    /// Serves as the "Measurements" preference (registered when preferences are registered) and as
    /// the source of scale, unit and depth for measuring tools.
    /// </summary>
    public class MeasurementManager : IUserSettings
    {
        /// <summary>
        /// Scale defaults are kept as text because CreateTempMeasure parses them with
        /// Measure.TryParseNumber and MeasureDefinition takes the text itself; the metric pair
        /// replaces this pair when the region is metric.
        /// </summary>
        public const string m_sDefaultBaseScale = "1/4";
        public const string m_sDefaultTargetScale = "1";
        public const string m_sDefaultMetricBaseScale = "2";
        public const string m_sDefaultMetricTargetScale = "1";
        /// <summary>
        /// Starting depth for volume measures, in the default depth unit; the constructor picks the
        /// metric value instead when the region is metric.
        /// </summary>
        public const float DEFAULT_DEPTH = 8f;
        public const float DEFAULT_METRIC_DEPTH = 2438.4f;

        /// <summary>
        /// Created once in the constructor and exposed through MeasureUnitManager; it does the unit
        /// lookups, the measure population and the formatting for this class.
        /// </summary>
        private MeasureUnitManager m_oMeasureUnitManager;
        /// <summary>
        /// The user's own choice; MakeAnnotation can still report false for readers or documents
        /// that forbid commenting, while saving writes this raw value.
        /// </summary>
        private bool m_oMakeAnnotation;
        private const string MEASUREMENTS_PREFERENCE = "Measurements";

        /// <summary>
        /// Backing field for Depth; it is written directly only by the constructor, so
        /// PreviousDepth is not disturbed there.
        /// </summary>
        private float m_fDepth;
        private MeasureUnit m_oDepthUnit;

        /// <summary>
        /// True while Depth and DepthUnit hold values taken from a tool chest item rather than the
        /// user's own, so that leaving the item can restore the user's values.
        /// </summary>
        private bool m_bToolChestPropertiesModeInteraction;

        #region Constructors
        /// <summary>
        /// Defaults are chosen by region: metric gets the metric scale pair, units and depth, and
        /// everything else gets the imperial defaults. PreviousDepth and PreviousDepthUnit start
        /// equal to the current values so that an early restore changes nothing.
        /// </summary>
        public MeasurementManager(IRegionInfo pRegionInfo, IMeasurementContext pMeasurementContext, 
                                  ISelectedMeasurementsContext pSelectedMeasurementsContext, MeasurementTotalsModel pMeasurementTotalsModel,
                                  ISetMeasurementInteractor pSetMeasurementsInteractor)
        {
            m_oMeasureUnitManager = new MeasureUnitManager ();

            MeasurementTotalsModel = pMeasurementTotalsModel;
            CurrentMeasurementContext = pMeasurementContext;
            CurrentSelectedMeasurementsContext = pSelectedMeasurementsContext;
            SetMeasurementsInteractor = pSetMeasurementsInteractor;

            // Static Measure hooks: migrating annotations get a temp measure built from the
            // current scale, and length remeasures are done by the unit manager.
            Measure.OnMeasurementMigration += Measure_OnMeasurementMigration;
            Measure.OnLengthRemeasure += Measure_OnLengthRemeasure;

            m_bToolChestPropertiesModeInteraction = false;
            if (pRegionInfo.IsMetric)
            {
                CurrentBaseScale = m_sDefaultMetricBaseScale;
                CurrentTargetScale = m_sDefaultMetricTargetScale;
                CurrentBaseUnit = m_oMeasureUnitManager.DefaultMetricBase;
                CurrentTargetUnit = m_oMeasureUnitManager.DefaultMetricTarget;
                PreviousDepth = DEFAULT_METRIC_DEPTH;
                m_fDepth = DEFAULT_METRIC_DEPTH;
                // DepthUnit goes through its setter, which stores the old unit (null at this
                // point) into PreviousDepthUnit; the next line then overwrites that with the real
                // default.
                DepthUnit = m_oMeasureUnitManager.DefaultMetricDepthUnit;
                PreviousDepthUnit = m_oMeasureUnitManager.DefaultMetricDepthUnit;
            }
            else
            {
                CurrentBaseScale = m_sDefaultBaseScale;
                CurrentTargetScale = m_sDefaultTargetScale;
                CurrentBaseUnit = m_oMeasureUnitManager.DefaultBase;
                CurrentTargetUnit = m_oMeasureUnitManager.DefaultTarget;
                PreviousDepth = DEFAULT_DEPTH;
                m_fDepth = DEFAULT_DEPTH;
                DepthUnit = m_oMeasureUnitManager.DefaultDepthUnit;
                PreviousDepthUnit = m_oMeasureUnitManager.DefaultDepthUnit;
            }
            
            // Annotations are made by default; LoadUserSettings can change this.
            m_oMakeAnnotation = true;
            
			YScaleHidden = true;

            // Hooks that reach AApplicationBase.Core are attached in this handler rather than
            // here, when the application initialize event fires.
            AApplicationBase.OnApplicationInitialize += AApplicationBase_OnApplicationInitialize;
            Redline.OnRegisterPreferences += RedlineCore_OnRegisterPreferences;
        }
        #endregion

        public bool YScaleHidden { get; set; }

        private void AApplicationBase_OnApplicationInitialize()
        {
            // Every document switch sets YScaleHidden back to true.
            PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Subscribe(OnDocumentContextSwitch);
            AApplicationBase.Core.InputManagerInterface.OnBeforeInteractionModeSwitch += HandleOnBeforeInteractionModeSwitch;
            AApplicationBase.Core.InputManagerInterface.OnAfterInteractionModeSwitch += HandleOnInteractionModeSwitch;
            // The snap default from the core replaces the initial false; a later LoadUserSettings
            // can override it again.
            SnapOrthogonal = AApplicationBase.Core.DefaultSnapOrthogonal;
        }

        private void OnDocumentContextSwitch(DocumentContextSwitchEventArgs e) {
			YScaleHidden = true;
        }

        /// <summary>
        /// Registers this manager as the "Measurements" preference with the redline preference
        /// manager.
        /// </summary>
        private void RedlineCore_OnRegisterPreferences()
        {
            global::Mirilix.Framework.Redline.Core.PreferenceManager.Register(MEASUREMENTS_PREFERENCE, this, true);
        }

        /// <summary>
        /// Records which measuring tool was used last, for SaveUserSettings. Modes other than the
        /// six measure modes leave LastMeasureType as it was.
        /// </summary>
        private void HandleOnInteractionModeSwitch(string pInteractionMode)
        {
            switch (pInteractionMode)
            {
                case "MeasureArea":
                case "MeasureLength":
                case "MeasurePerimeter":
                case "MeasureRadius":
                case "MeasureVolume":
                case "MeasureCount":
                    LastMeasureType = pInteractionMode;
                    break;
            }
        }

        /// <summary>
        /// Runs before each interaction mode switch, so depth is swapped to or from the tool chest
        /// item before the new mode starts.
        /// </summary>
        private void HandleOnBeforeInteractionModeSwitch(string pOldInteraction, string pNewInteraction)
        {
            TrySetDepthFromToolChestItem();
        }

        /// <summary>
        /// Three cases. First selection of a depth-capable item's properties: the flag is set and
        /// the item's depth is applied, and the setters push the user's depth into PreviousDepth. A
        /// later selection while the flag is set applies the new item but restores Previous*, so
        /// they keep holding the user's depth. Any switch without a just-selected item restores the
        /// user's depth and clears the flag.
        /// </summary>
        private void TrySetDepthFromToolChestItem()
        {
            ToolChest.ToolChest toolChest = AApplicationBase.Core.ToolChest;

            // All three conditions must hold to take the item's depth; otherwise control falls to
            // the restore branch below.
            if (toolChest.ActiveItem != null &&
                toolChest.ActiveItem.PrimaryAnnotation != null &&
                toolChest.PropertiesJustSelected)
            {
                AnnotationMarkup annotationMarkup = toolChest.ActiveItem.PrimaryAnnotation as AnnotationMarkup;
				// Only markups that support depth take part; any other annotation leaves depth and
				// the flag unchanged.
				if (annotationMarkup != null && annotationMarkup.SupportsDepth)
                {
                    if (m_bToolChestPropertiesModeInteraction)
                    {
                        // Example: user depth 8, first item 10 gives Depth 10 and Previous 8; a
                        // second item 12 sets Previous to 10 through the setter, and this saved 8
                        // is put back afterwards.
                        float currentPreviousDepth = PreviousDepth;
                        MeasureUnit currentPreviousDepthUnit = PreviousDepthUnit;
                        Depth = annotationMarkup.Depth;
                        // The item's depth unit is used only when it has a unit chain and the
                        // invariant name resolves to a known target unit; otherwise the current
                        // DepthUnit stays.
                        if (annotationMarkup.DepthUnit != null && annotationMarkup.DepthUnit.Count > 0)
                        {
                            MeasureUnit invariantDepthUnit = MeasureUnitManager.LookupTarget(annotationMarkup.GetCulturallyInvariantDepthUnit());
                            if (invariantDepthUnit != null)
                            {
                                DepthUnit = invariantDepthUnit;
                            }
                        }
                        PreviousDepth = currentPreviousDepth;
                        PreviousDepthUnit = currentPreviousDepthUnit;
                    }
                    else
                    {
                        // Set before applying, so the next selection takes the branch above and
                        // Previous* keeps the user's values.
                        m_bToolChestPropertiesModeInteraction = true;
                        Depth = annotationMarkup.Depth;
                        if (annotationMarkup.DepthUnit != null && annotationMarkup.DepthUnit.Count > 0)
                        {
                            MeasureUnit invariantDepthUnit = MeasureUnitManager.LookupTarget(annotationMarkup.GetCulturallyInvariantDepthUnit());
                            if (invariantDepthUnit != null)
                            {
                                DepthUnit = invariantDepthUnit;
                            }
                        }
                    }
                }
            }
            else if (m_bToolChestPropertiesModeInteraction)
            {
                // The value is read before the setter runs, so Depth gets the user's depth back
                // while PreviousDepth ends up holding the item's depth (in the example, Depth 8
                // and Previous 12).
                Depth = PreviousDepth;
                DepthUnit = PreviousDepthUnit;
                m_bToolChestPropertiesModeInteraction = false;
            }
        }

        /// <summary>
        /// Each set copies the old value into PreviousDepth, even when the new value is equal.
        /// </summary>
        public float Depth
        {
            get { return m_fDepth; }
            set
            {
                PreviousDepth = m_fDepth;
                m_fDepth = value;
            }
        }

        /// <summary>
        /// Same rule as Depth: each set moves the old unit into PreviousDepthUnit.
        /// </summary>
        public MeasureUnit DepthUnit
        {
            get { return m_oDepthUnit; }
            set
            {
                PreviousDepthUnit = m_oDepthUnit;
                m_oDepthUnit = value;
            }
        }

        public float PreviousDepth { get; private set; }

        public MeasureUnit PreviousDepthUnit { get; private set; }

        /// <summary>
        /// One of the six measure mode names, or null until a measure mode is entered or settings
        /// are loaded.
        /// </summary>
        public string LastMeasureType { get; private set; }

        /// <summary>
        /// When non-empty, SetMeasurementSubjectAndLabel copies Subject and Label onto new
        /// measurement annotations.
        /// </summary>
        public string Subject { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// The following four collaborators are set once by the constructor.
        /// </summary>
        public IMeasurementContext CurrentMeasurementContext { get; private set; }

        public ISelectedMeasurementsContext CurrentSelectedMeasurementsContext { get; private set; }

        public MeasurementTotalsModel MeasurementTotalsModel { get; private set; }

        public ISetMeasurementInteractor SetMeasurementsInteractor { get; private set; }
        /// <summary>
        /// Returns a temporary Measure when a real measure is not found.
        /// </summary>
        public Measure GetMeasure(Page pPage, BBPointF pPDFPoint)
        {
            // A measure embedded in the page at the given PDF point wins; the temp measure follows
            // the current scale.
            Measure lMeasure = pPage.FindEmbeddedMeasure(pPDFPoint);
            if  (lMeasure == null)
            {
                lMeasure = CreateTempMeasure();
            }
            // The chosen measure also becomes the context's formatter, so later formatting uses
            // it; this is null when CreateTempMeasure could not parse the scale.
            CurrentMeasurementContext.CurrentFormatter = lMeasure;
            return lMeasure;
        }

        /// <summary>
        /// The annotation is not consulted; a migrated annotation gets a measure for the current
        /// scale and units.
        /// </summary>
        private Measure Measure_OnMeasurementMigration(Annotation pAnnot)
        {
            return CreateTempMeasure();
        }

        /// <summary>
        /// Passes the remeasure request to the unit manager.
        /// </summary>
        private float Measure_OnLengthRemeasure(Measure pMeasure, string pNewMeasurement)
        {
            return m_oMeasureUnitManager.RemeasureLength(pMeasure, pNewMeasurement);
        }

        /// <summary>
        /// Returns a new measure for transient use.
        /// </summary>
        public Measure CreateTempMeasure()
        {
            // Both scale texts must parse; if either fails, the method returns null and nothing on
            // the temp page changes.
            float lCurrentMeasureBaseConversion;
            if (!Measure.TryParseNumber(CurrentBaseScale, out lCurrentMeasureBaseConversion, true))
            {
                return null;
            }
            float lCurrentMeasureTargetConversion;
            if (!Measure.TryParseNumber(CurrentTargetScale, out lCurrentMeasureTargetConversion, true))
            {
                return null;
            }
			
            // check to make sure the temp viewport hasn't been deleted
            Page lPage = Redline.Core.TempPage;
            // Reuses the first viewport of the temp page and adds one when the page has none, so a
            // measure always exists to populate.
            List<ViewPort> lViewPortList = lPage.ViewPorts;
            ViewPort lViewPort = null;
            if (lViewPortList.Count == 0) {
                lViewPort = lPage.AddViewport ();
            } else {
                lViewPort = lViewPortList [0];
            }
            

            Mirilix.PDF.Measurement.Measure lMeasurement = lViewPort.Measure;
            // Built from the Current* values only, never from the active page's scale; precision
            // comes from the target unit.
            MeasureDefinition lBaseDefinition = new MeasureDefinition (CurrentBaseUnit, CurrentTargetUnit, CurrentBaseScale, CurrentTargetScale, CurrentTargetUnit.Precision);
            MeasureDefinition lDepthDefinition = null;

			// The Y format is cleared and no depth definition is passed, so the measure carries
			// only the base definition.
			lMeasurement.ClearYFormat();
            m_oMeasureUnitManager.PopulateMeasure(lMeasurement, lBaseDefinition, lDepthDefinition); 
            // The viewport is rebuilt after populating so that it reflects the new definition
            // before the measure is returned.
            lViewPort.Rebuild ();

            return lMeasurement;
        }
        /// <summary>
        /// Place the list of distances on the DC according to the line position
        /// </summary>
        public void DrawDistanceText(APDFGraphics pGraphics, BBPointF pScreenPoint1, BBPointF pScreenPoint2, Measure pMeasure, float pLength)
        {
            // The length is formatted by the measure, applying its scale, and then drawn along the
            // line by DrawText.
            string lText = pMeasure.FormatDistanceScaled(pLength);
            DrawText(pGraphics, pScreenPoint1, pScreenPoint2, pMeasure, lText);
        }

        /// <summary>
        /// Places the segment's length along the line and the running total as a perimeter label.
        /// </summary>
        public void DrawDistanceAndPerimeterText(APDFGraphics pGraphics, BBPointF pScreenPoint1, BBPointF pScreenPoint2, Measure pMeasure, float pLength, float pPerimeter)
        {
            // Same two points for both labels: the length is rotated along the segment, and the
            // perimeter is drawn unrotated at the segment's upper Y by the perimeter form of
            // DrawAreaText.
            DrawDistanceText(pGraphics, pScreenPoint1, pScreenPoint2, pMeasure, pLength);
            DrawPerimeterText(pGraphics, pScreenPoint1, pScreenPoint2, pMeasure, pPerimeter);
        }

        /// <summary>
        /// Place the list of distances on the DC according to the line position
        /// </summary>
        public void DrawPerimeterText(APDFGraphics pGraphics, BBPointF pScreenPoint1, BBPointF pScreenPoint2, Measure pMeasure, float pLength)
        {
            // Formats a running length the same way as DrawDistanceText but draws it through the
            // perimeter form of DrawAreaText, flat and not along the line.
            string lText = pMeasure.FormatDistanceScaled(pLength);
            DrawAreaText(pGraphics, pScreenPoint1, pScreenPoint2, pMeasure, lText, true);
        }

        /// <summary>
        /// Reduces a polygon to a horizontal line across the middle of its bounding box. Example:
        /// Left 10, Right 50, Top 20, Bottom 60 give the points (10,40) and (50,40), so the label
        /// centres at (30,40).
        /// </summary>
        public void DrawAreaText(APDFGraphics pGraphics, List<BBPointF> pScreenPoints, Measure pMeasure, float pArea)
        {
            BBRectangleF lBox = GraphicUtil.FindBoundingBoxPoints(pScreenPoints.ToArray());
            float lYCenter = (lBox.Top + lBox.Bottom) / 2.0f;
            BBPointF lScreenPoint1 = new BBPointF(lBox.Left, lYCenter);
            BBPointF lScreenPoint2 = new BBPointF(lBox.Right, lYCenter);
            DrawAreaText(pGraphics, lScreenPoint1, lScreenPoint2, pMeasure, pArea);
        }

        /// <summary>
        /// Formats the area with the measure's scale and draws it centred between the two points.
        /// </summary>
        public void DrawAreaText(APDFGraphics pGraphics, BBPointF pScreenPoint1, BBPointF pScreenPoint2, Measure pMeasure, float pArea)
        {
            string lText = pMeasure.FormatAreaScaled(pArea);
            DrawAreaText(pGraphics, pScreenPoint1, pScreenPoint2, pMeasure, lText);
        }

        /// <summary>
        /// Same bounding box reduction as the area overload; the float passed on is an area that
        /// becomes a volume with the depth.
        /// </summary>
        public void DrawVolumeText(APDFGraphics pGraphics, List<BBPointF> pScreenPoints, Measure pMeasure, float pArea)
        {
            BBRectangleF lBox = GraphicUtil.FindBoundingBoxPoints(pScreenPoints.ToArray());
            float lYCenter = (lBox.Top + lBox.Bottom) / 2.0f;
            BBPointF lScreenPoint1 = new BBPointF(lBox.Left, lYCenter);
            BBPointF lScreenPoint2 = new BBPointF(lBox.Right, lYCenter);
            DrawVolumeText(pGraphics, lScreenPoint1, lScreenPoint2, pMeasure, pArea);
        }

        public void DrawVolumeText(APDFGraphics pGraphics, BBPointF pScreenPoint1, BBPointF pScreenPoint2, Measure pMeasure, float pArea)
        {
            // Volume text combines the area with the depth converted to the measure's target unit.
            float lDepthScaled = CalculateDepthScaled(pMeasure);
            string lText = pMeasure.FormatVolumeScaled(pArea, lDepthScaled);
            DrawAreaText(pGraphics, pScreenPoint1, pScreenPoint2, pMeasure, lText);
        }
        /// <summary>
        ///  Returns the depth used to draw UI for a Volume annotation.  This value will change based on the user's 
        ///  preferences for their default depth and units and that of the annotation itself.
        /// </summary>
        public float CalculateDepthScaled(Measure pMeasure)
        {
            // Scales Depth by the ratio of the measure's target unit conversion to the depth
            // unit's conversion. Example: Depth 8, TargetUnitConversion 12, depth unit conversion
            // 1 gives 96. A null DepthUnit uses Depth as it is.
            return DepthUnit != null ? Depth * (pMeasure.TargetUnitConversion / DepthUnit.FirstMeasureUnit.Conversion) : Depth;
        }

        /// <summary>
        /// Draws text centred on the midpoint of the segment and turned to follow it. The angle is
        /// measured at pScreenPoint1 between pScreenPoint2 and a reference point level with
        /// pScreenPoint1 on pScreenPoint2's X, moved by one unit.
        /// </summary>
        private void DrawText(APDFGraphics pGraphics, BBPointF pScreenPoint1, BBPointF pScreenPoint2, Measure pMeasure, string pText)
        {
            float lYIndent = 1f;
            BBPointF lScreenPoint;
            // For a vertical line (equal X) the reference point moves left or right depending on
            // whether the line runs down or up, so the angle is not degenerate.
            if (BBMath.Equals(pScreenPoint1.X, pScreenPoint2.X))
            {
                if (pScreenPoint1.Y < pScreenPoint2.Y)
                {
                    lScreenPoint = new BBPointF(pScreenPoint2.X - lYIndent, pScreenPoint1.Y);
                }
                else
                {
                    lScreenPoint = new BBPointF(pScreenPoint2.X + lYIndent, pScreenPoint1.Y);
                }
            }
            else if (pScreenPoint2.X < pScreenPoint1.X)
            {
                // Otherwise the reference point moves away from pScreenPoint1 in the direction the
                // line runs.
                lScreenPoint = new BBPointF(pScreenPoint2.X - lYIndent, pScreenPoint1.Y);
            }
            else
            {
                lScreenPoint = new BBPointF(pScreenPoint2.X + lYIndent, pScreenPoint1.Y);
            }

            // The rotation is 360 minus the angle, and the angle can be NaN, which is handled
            // below.
            float lRotation = 360f - GraphicUtil.AngleCircle(pScreenPoint2, pScreenPoint1, lScreenPoint);
            int lFontSize = 16;
            FontItem.AFontItem lFontItem = PDFFactory.Worker.GetFontCache().Helvetica;
            AFont lFont = (AFont) lFontItem.Font;
            // MeasureStringWidth is multiplied by the font size, so lTextWidth is in screen units;
            // dividing it back by the font size later gives the width in the scaled space.
            float lTextWidth = FontRenderer.MeasureStringWidth(lFont, pText, lFontSize) * lFontSize;

            float lLength = GraphicUtil.LineLength(pScreenPoint1, pScreenPoint2);
            // GetLineIndent is given half the line length, negated, to find the point where the
            // label goes.
            BBPointF lLabelPoint = GraphicUtil.GetLineIndent(pScreenPoint1, pScreenPoint2, -(lLength/2));

            // PushGS and PopGS bracket the translate, scale and rotate calls so they do not leak
            // into later drawing on the same graphics.
            pGraphics.PushGS(GSCloneEnum.AppearanceStream);
            using (IPDFBrush lBrush = new PDFBrushCG (BBColor.FromArgb(128, BBColor.Black)))
            {
                pGraphics.TranslateTransform(lLabelPoint.X, lLabelPoint.Y);
                pGraphics.ScaleTransform(lFontSize, lFontSize);
                // A NaN rotation skips rotating, and the label is then drawn level.
                if (!Single.IsNaN(lRotation))
                {
                    pGraphics.RotateTransform(lRotation);
                }
                // After scaling by the font size, this shifts the text left by half its width.
                // Example: a measured width of 2.5 makes lTextWidth 40, so the shift is -1.25
                // units, which is 20 on screen; -0.1 nudges it slightly on Y.
                pGraphics.TranslateTransform(-1*((((lTextWidth / lFontSize) / 2))), -0.1f);			

                FontRenderer.DrawString(pGraphics, lFont, lBrush, pText, lFontSize);
            }
            pGraphics.PopGS();
		}

        /// <summary>
        /// Draws text unrotated and centred at the midpoint X. With pPerimeter, Y is the smaller of
        /// the two Ys; otherwise Y is the midpoint. Example: points (10,40) and (50,80) centre at X
        /// 30, with Y 60 for area text or 40 for perimeter text.
        /// </summary>
        private void DrawAreaText(APDFGraphics pGraphics, BBPointF pScreenPoint1, BBPointF pScreenPoint2, Measure pMeasure, string pText, bool pPerimeter = false)
        {
            int lFontSize = 16;
            FontItem.AFontItem lFontItem = PDFFactory.Worker.GetFontCache().Helvetica;
            AFont lFont = (AFont) lFontItem.Font;
            // The graphics state is pushed before the transforms below and popped at the end, as
            // in DrawText.
            pGraphics.PushGS(GSCloneEnum.AppearanceStream);
            float lTextWidth = FontRenderer.MeasureStringWidth(lFont, pText, lFontSize) * lFontSize;
            float lTextHeight = lFontSize;
            lTextHeight /= 2f;
            lTextHeight += 0.5f*lFontSize;

            float lAreaXCenter = pScreenPoint2.X - ((pScreenPoint2.X - pScreenPoint1.X) / 2.0f);
            float lAreaYCenter = 0;
            if (pPerimeter)
            {
                lAreaYCenter = pScreenPoint1.Y < pScreenPoint2.Y ? pScreenPoint1.Y : pScreenPoint2.Y;
            }
            else
            {
                lAreaYCenter = pScreenPoint2.Y - ((pScreenPoint2.Y - pScreenPoint1.Y) / 2.0f);
            }

            using (IPDFBrush lBrush = new PDFBrushCG(BBColor.FromArgb(128 , BBColor.Black)))
            {
                pGraphics.TranslateTransform(lAreaXCenter, lAreaYCenter);
                pGraphics.ScaleTransform(lFontSize, lFontSize);
                // Same centring as DrawText: half the text width in font units to the left, and
                // -0.1 on Y.
                pGraphics.TranslateTransform(-1 * (((lTextWidth / lFontSize) / 2)), -0.1f);

                FontRenderer.DrawString(pGraphics, lFont, lBrush, pText, lFontSize);
            }
            pGraphics.PopGS();
        }

        /// <summary>
        /// When the active page already has a scale, the new values go into that page, keeping the
        /// page's own base unit. Otherwise only the Current* target unit and scale texts change,
        /// and CurrentBaseUnit stays. OnScaleChanged is raised in both cases.
        /// </summary>
        public void UpdateScale(string pScaleBaseValue, string pScaleTargetValue, MeasureUnit pScaleTargetUnit)
        {
            if (PageScale != null)
            {
                // BaseUnit reads the page's base unit here because PageScale is not null.
                StoreScaleInPage(BaseUnit, pScaleTargetUnit, pScaleBaseValue, pScaleTargetValue, pScaleTargetUnit.Precision);
            }
            else
            {
                CurrentTargetUnit = pScaleTargetUnit;
                CurrentBaseScale = pScaleBaseValue;
                CurrentTargetScale = pScaleTargetValue;
            }
            DoScaleChanged();
        }

        /// <summary>
        /// With pStoreInPage the scale goes into the active page even when the page has none yet,
        /// as calibrating a page does; without it, as above.
        /// </summary>
        public void UpdateScale(string pScaleBaseValue, string pScaleTargetValue, MeasureUnit pScaleTargetUnit, bool pStoreInPage)
        {
            // Without pStoreInPage this is the same as the three-argument overload.
            if (!pStoreInPage)
            {
                UpdateScale(pScaleBaseValue, pScaleTargetValue, pScaleTargetUnit);
                return;
            }
            // A page that has a scale gets the same store as in the overload above.
            StoreScaleInPage(BaseUnit, pScaleTargetUnit, pScaleBaseValue, pScaleTargetValue, pScaleTargetUnit.Precision);
            DoScaleChanged();
        }

        /// <summary>
        /// Recomputed on each read from the active page's whole-page viewport measure; null when
        /// there is no context, no active page, no such viewport or no measure. Callers that read
        /// it twice may get two separate Scale objects.
        /// </summary>
        public Scale PageScale
        {
            get
            {
                IDocumentContext ldocumentContext = AApplicationBase.Core.ActiveDocumentContext;
                // Each link is checked in turn, so a missing document, page or viewport gives null
                // rather than an exception.
                if (ldocumentContext != null && 
                    ldocumentContext.ActivePage != null && 
                    ldocumentContext.ActivePage.ViewPortWholePage != null &&
                    ldocumentContext.ActivePage.ViewPortWholePage.Measure != null)
                    return MeasureUnitManager.GetScaleFromMeasure(ldocumentContext.ActivePage.ViewPortWholePage.Measure);
                
                return null;
            }
        }

        public string TargetScale
        {
            get
            {
                if (PageScale == null)
                    return CurrentTargetScale;

                // With a page scale, the target scale comes from the page, as text.
                return PageScale.TargetScale.ToString();
            }
        }

        public MeasureUnit TargetUnit
        {
            get
            {
                // Without a page scale, the value comes from CurrentTargetUnit.
                if (PageScale == null)
                    return CurrentTargetUnit;
                
                MeasureUnit lBaseFormat, lTargetFormat, lBaseSigFigMeasureA, lBaseSigFigMeasureB;
                String lBaseSuffix, lBaseFractionOrTenths, lBaseMeasureA, lBaseMeasureB;
                APrecision lPrecision;
                ViewPort lsaveActiveViewPort = AApplicationBase.Core.ActiveDocumentContext.ActivePage.ViewPortWholePage;
                // ParseMeasure splits the page measure into all its parts, and only the target
                // unit is returned. It goes through the application's MeasurementManager rather
                // than this instance.
                AApplicationBase.Core.MeasurementManager.MeasureUnitManager.ParseMeasure(lsaveActiveViewPort.Measure, out lBaseFormat, out lTargetFormat, out lBaseSuffix, out lBaseFractionOrTenths, out lBaseSigFigMeasureA, out lBaseSigFigMeasureB, out lBaseMeasureA, out lBaseMeasureB, out lPrecision);
                return lTargetFormat;
            }
        }

        public MeasureUnit BaseUnit
        {
            get
            {
                // Mirrors TargetUnit but returns the parsed base unit.
                if (PageScale == null)
                    return CurrentBaseUnit;

                MeasureUnit lBaseFormat, lTargetFormat, lBaseSigFigMeasureA, lBaseSigFigMeasureB;
                String lBaseSuffix, lBaseFractionOrTenths, lBaseMeasureA, lBaseMeasureB;
                APrecision lPrecision;
                ViewPort lsaveActiveViewPort = AApplicationBase.Core.ActiveDocumentContext.ActivePage.ViewPortWholePage;
                AApplicationBase.Core.MeasurementManager.MeasureUnitManager.ParseMeasure(lsaveActiveViewPort.Measure, out lBaseFormat, out lTargetFormat, out lBaseSuffix, out lBaseFractionOrTenths, out lBaseSigFigMeasureA, out lBaseSigFigMeasureB, out lBaseMeasureA, out lBaseMeasureB, out lPrecision);
                return lBaseFormat;
            }
        }

        /// <summary>
        /// Set from the core default on application initialize and from saved settings;
        /// GetSnapPoint does nothing while this is false.
        /// </summary>
        public bool SnapOrthogonal { get; set; }

        /// <summary>
        /// With no document, readers always get false and other builds get the stored choice. With
        /// a document, the stored choice counts only if the document allows commenting.
        /// </summary>
        public bool MakeAnnotation
        {
            get
            {

                IDocumentContext lDocContext = AApplicationBase.Core.ActiveDocumentContext;
                Document lDocument = lDocContext == null ? null : lDocContext.Document;
                if (lDocument == null)
                    return AApplicationBase.Core.IsReader ? false : m_oMakeAnnotation;
                else
                    return lDocument.DocSecurityFlags.CanComment ? m_oMakeAnnotation : false;

            }

            // The setter stores the choice even where the getter would report false.
            set { m_oMakeAnnotation = value; }
        }

        /// <summary>
        /// Counts every viewport on the active page; it expects an active document context and page
        /// to exist.
        /// </summary>
        public bool HasViewports
        {
            get
            {
                return AApplicationBase.Core.ActiveDocumentContext.ActivePage.ViewPorts.Count > 0;
            }
        }

        public void RefreshPage(Page pPage)
        {
            List<ViewPort> lList = pPage.ViewPorts;
        }

        public string FormatBaseLength(float pLength)
        {
            // Uses the page's base unit when the page has a scale (otherwise the current one) and
            // the target unit's precision.
            return m_oMeasureUnitManager.FormatBaseLength(BaseUnit, TargetUnit.Precision, pLength);
        }
        /// <summary>
        /// Stores scale in page. Keeps the measure VP upto date. 
        /// </summary>
        /// <param name="pBaseUnit">Base unit.</param>
        /// <param name="pTargetUnit">Target unit.</param>
        /// <param name="pBaseScale">Base scale.</param>
        /// <param name="pTargetScale">Target scale.</param>
        /// <param name="pPrecision">Precision.</param>

        public void StoreScaleInPage(MeasureUnit pBaseUnit, MeasureUnit pTargetUnit, 
                                     string pBaseScale, string pTargetScale, APrecision pPrecision)
        {
            // Without an active context or a document catalog, nothing is stored and no exception
            // is raised.
            if (AApplicationBase.Core.ActiveDocumentContext == null  ||
                AApplicationBase.Core.ActiveDocument.DocCatalog == null)
            {
                return;
            }
            // current page
            StoreScaleInPage(AApplicationBase.Core.ActiveDocumentContext.ActivePage, pBaseUnit, pTargetUnit, pBaseScale, pTargetScale, pPrecision);
        }

        /// <summary>
        /// Stores the scale in the given page, in its document.
        /// </summary>
        public void StoreScaleInPage(Page lPage, MeasureUnit pBaseUnit, MeasureUnit pTargetUnit,
                                     string pBaseScale, string pTargetScale, APrecision pPrecision)
        {
            // Document on the page
            Document lDoc = lPage.Document;

            // Everything between start and end is one transaction with a full rebuild; finally
            // ends it even if populating or recalculating throws.
            try
            {
                lDoc.TransactionStart("Store Scale", DocTransRebuildEnum.FullRebuild, null);

                ViewPort lViewPort = lPage.ViewPortWholePage;

                // A page without a whole-page viewport gets one here, which is how a page with no
                // scale can receive one.
                if (lViewPort == null)
                {
                    lViewPort = lPage.AddViewPortWholePage();
                }
                MeasureDefinition lMeasureDef = new MeasureDefinition(pBaseUnit, pTargetUnit, pBaseScale, pTargetScale, pPrecision); 
                MeasureDefinition lDepthDef = null;      

                // initialize the measure view port and store the measure definition and measure for this page
                lViewPort.Measure.ClearYFormat();
                // The Y format is cleared first and no depth definition is given, as in
                // CreateTempMeasure.
                MeasureUnitManager.PopulateMeasure(lViewPort.Measure, lMeasureDef, lDepthDef); 
                lViewPort.Rebuild ();
                // Recalculate runs inside this transaction without opening a batch of its own, so
                // page markups not tied to a viewport now use this measure.
                Recalculate(lPage, lViewPort.Measure, false);

            }
            finally
            {
                lDoc.TransactionEnd();
            }
        }

        /// <summary>
        /// Expects an active context and page. Removing the whole-page viewport makes PageScale
        /// null, so scale reads fall back to the Current* values.
        /// </summary>
        public void DeleteScaleInPage()
        {
            // current page
            Page lPage = AApplicationBase.Core.ActiveDocumentContext.ActivePage;
            // document
            Document lDoc = AApplicationBase.Core.ActiveDocumentContext.Document;

            try
            {
                lDoc.TransactionStart("Delete Scale", DocTransRebuildEnum.FullRebuild, null);
                lPage.DeleteViewPortWholePage();
            }
            finally
            {
                lDoc.TransactionEnd();
            }
        }

        /// <summary>
        /// Links unlinked measure markups on the page to pMeasure and reformats them. Example: with
        /// viewports A and B, a markup using B's measure is left alone, while one using a temp
        /// measure or none switches to pMeasure.
        /// </summary>
        public void Recalculate(Page pPage, Measure pMeasure, bool pUseTransaction)
        {
            if (pPage == null)
                return;
            
            Document lDocument = pPage.Document;
            // Documents that forbid commenting are left untouched.
            if (!lDocument.DocSecurityFlags.CanComment)
                return;
            try
            {
                // The batch is opened only when asked; StoreScaleInPage passes false because it
                // already holds a transaction.
                if (pUseTransaction)
                {
                    Redline.Core.BatchAnnotationManager.Begin(lDocument, "Recalculate Measurements");
                }
                
                List<ViewPort> lViewPortList = pPage.ViewPorts;
                List<AnnotationMarkup> lMarkupList = pPage.Annotations.Markups;
                foreach (AnnotationMarkup lMarkup in lMarkupList)
                {
                    // Read-only markups and markups that are not measures are skipped.
                    if (lMarkup.ReadOnly)
                        continue;
                    
                    if (lMarkup.IsMeasure)
                    {
                        if (lMarkup.Measure != null)
                        {
                            bool lFoundInViewPort = false;
                            // Markups whose measure is the same object as a viewport's measure
                            // belong to that viewport and keep it.
                            foreach (ViewPort lViewPort in lViewPortList)
                            {
                                if (lMarkup.Measure.ComparePointer(lViewPort.Measure))
                                {
                                    lFoundInViewPort = true;
                                    break;
                                }
                            }
                            if (lFoundInViewPort)
                                continue;
                        }

                        // Edit comes before the change and Rebuild after it, with a reformat in
                        // between so the displayed value follows the new measure.
                        lMarkup.Edit();
                        lMarkup.Measure = pMeasure;        // set the measure (link annotation to measure)

                        lMarkup.ReformatMeasure(false);

                        lMarkup.Rebuild();
                    }
                }
                // This refreshes the active context's canvas, which may not belong to pPage.
                AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas.Refresh();
            }
            finally
            {
                // The batch is closed in finally, so an exception does not leave it open.
                if (pUseTransaction)
                {
                    Redline.Core.BatchAnnotationManager.End(lDocument);
                }
            }
        }

        /// <summary>
        /// Snaps to the nearest horizontal, vertical or diagonal point only when the cursor is
        /// within 7.5 of it, as measured by AngleCircle at the start point; otherwise the raw point
        /// is returned.
        /// </summary>
        public BBPointF GetSnapPoint(BBPointF pPoint, BBPointF pStartPoint)
        {
            if (!SnapOrthogonal)
            {
                return pPoint;
            }
            // When the orthogonal point equals the cursor, no angle is computed.
            BBPointF lOrthoPoint = GetOrthogonalPoint(pPoint, pStartPoint);
            if (lOrthoPoint == pPoint)
            {
                return pPoint;
            }

            float lAngle = GraphicUtil.AngleCircle(pPoint, pStartPoint, lOrthoPoint);
            if (Math.Abs(lAngle) < 7.5)
            {
                return lOrthoPoint;
            }
            else
            {
                return pPoint;
            }
        }

        /// <summary>
        /// Picks a direction from the ratio of X offset to Y offset: under 0.5 gives vertical, over
        /// 2 gives horizontal, and in between gives a 45-degree diagonal. Examples from (0,0):
        /// (1,10) becomes (0,10); (10,1) becomes (10,0); (4,6) becomes (5,5); (-4,6) becomes
        /// (-5,5); (4,-6) becomes (5,-5).
        /// </summary>
        private BBPointF GetOrthogonalPoint(BBPointF pPoint, BBPointF pStartPoint)
        {
            float lX = pPoint.X - pStartPoint.X;
            float lY = pPoint.Y - pStartPoint.Y;
			// A zero Y offset is replaced by a tiny divisor, so the ratio is huge and the point
			// snaps horizontally. A zero X offset gives ratio 0 and snaps vertically.
			float lRatio = Math.Abs(lX/(lY != 0 ? lY : 0.000000001f));

			if (lRatio < 0.5f)
			{
				return new BBPointF(pStartPoint.X, pPoint.Y);
			}
            if (lRatio > 2)
            {
                return new BBPointF(pPoint.X, pStartPoint.Y);
            }
            // For the diagonal, the distance along each axis is the mean of the absolute offsets,
            // and the signs give the quadrant.
            float lAngleAddition = 0;
            if (lX > 0 && lY > 0)
                lAngleAddition = (lX + lY)/2;
            else if (lX < 0 && lY > 0)
            {
                // X negative, Y positive: moves left and down-axis positive by the mean.
                lAngleAddition = (-lX + lY)/2;
                return new BBPointF(pStartPoint.X - lAngleAddition, pStartPoint.Y + lAngleAddition);
            }
            else if (lX > 0 && lY < 0)
            {
                // X positive, Y negative: moves right and Y negative by the mean.
                lAngleAddition = (lX - lY)/2;
                return new BBPointF(pStartPoint.X + lAngleAddition, pStartPoint.Y - lAngleAddition);
            }
            else
                lAngleAddition = (lX + lY)/2;
            // Both offsets share a sign here, so the mean keeps that sign. Example: (-4,-6) gives
            // -5 and the point (-5,-5).
            return new BBPointF(pStartPoint.X + lAngleAddition, pStartPoint.Y + lAngleAddition);
        }

        /// <summary>
        /// Raised by ClearViewports after deleting, while its transaction is still open.
        /// </summary>
        public event EventHandler<EventArgs> ViewPortsCleared;

        protected virtual void OnViewPortsCleared (EventArgs e)
        {
            if (ViewPortsCleared == null)
                return;

            ViewPortsCleared (this, e);
        }

        /// <summary>
        /// Deletes the active page's viewports except read-only ones, and, with onlyClearUntitled,
        /// except titled ones, all in one transaction.
        /// </summary>
        public void ClearViewports(bool onlyClearUntitled)
        {
            Page pPage = AApplicationBase.Core.ActiveDocumentContext.ActivePage;

            if (pPage != null)
            {
                Document lDoc = pPage.Document;

                try
                {
                    lDoc.TransactionStart(Resources.StrClearAllViewports, DocTransRebuildEnum.FullRebuild, null);
                    List<ViewPort> lViewPorts = pPage.ViewPorts;

                    // Runs from last to first so the remaining indexes stay valid if deleting
                    // shrinks the list.
                    for(int lIndex = lViewPorts.Count - 1; lIndex >= 0 ; lIndex --  )
                    {
                        ViewPort lViewport = lViewPorts [lIndex];
                        if (lViewport.Readonly)
                            continue;

                        if (onlyClearUntitled && !lViewport.IsUntitled)
                            continue;

                        pPage.DeleteViewport(lViewport);
                    }
                    // Raised even when nothing was deleted.
                    OnViewPortsCleared (EventArgs.Empty);
                }
                finally
                {
                    lDoc.TransactionEnd();
                }
                
                // The document display is refreshed after the transaction has ended.
                AApplicationBase.Core.RefreshDocumentDisplay();
            }
        }

        /// <summary>
        /// Returns false only when there is no active annotation; otherwise it returns true, even
        /// if no selected markup supports depth.
        /// </summary>
        public bool StoreDepth(float pDepth, MeasureUnit pUnit)
        {
            IDocumentContext lDocumentContext = AApplicationBase.Core.ActiveDocumentContext;
			Annotation lActiveAnnotation = lDocumentContext.ActiveAnnotation;
			if (lActiveAnnotation == null)
				return false;

            List<Annotation> lAnnotationList;

            lAnnotationList = lDocumentContext.ActiveAnnotations;

            // A selection inside a group replaces the active annotations as the set to edit.
            if (!lDocumentContext.SelectedInGroupAnnotations.IsEmpty)
            {
                lAnnotationList = lDocumentContext.SelectedInGroupAnnotations.ToAnnotList();
            }

            // All depth edits share one batch, closed in finally.
            Redline.Core.BatchAnnotationManager.Begin(lDocumentContext.Document, "Edit Depth");
            try
            {
                foreach (Annotation lAnnotation in lAnnotationList)
                {
                    AnnotationMarkup lAnnotationMarkup = lAnnotation as AnnotationMarkup;
                    if (lAnnotationMarkup != null && lAnnotationMarkup.SupportsDepth)
                    {
                        lAnnotationMarkup.Edit();
                        lAnnotationMarkup.Depth = pDepth;
                        // The depth unit chain is built by the markup's own measure from the first
                        // unit of pUnit.
                        lAnnotationMarkup.DepthUnit = lAnnotationMarkup.Measure.CreateNumberFormatChain(pUnit.FirstMeasureUnit.Conversion, pUnit.FirstMeasureUnit.Unit, 100);

                        lAnnotationMarkup.ReformatMeasure(false);

                        lAnnotationMarkup.Rebuild();
                    }
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(lDocumentContext.Document);
            }

            // The canvas is refreshed after the batch ends.
            lDocumentContext.DocumentCanvas.Refresh();
            return true;
        }

        public MeasureUnitManager MeasureUnitManager
        {
            get { return m_oMeasureUnitManager; }
        }

        /// <summary>
        /// A unit whose first part is fractional gets the fraction precisions; a null unit or any
        /// other unit gets the decimal list.
        /// </summary>
        public APrecision[] GetPrecisionItems(MeasureUnit pUnit)
        {
            if (pUnit != null && pUnit.FirstMeasureUnit.Fraction)
                return MeasureUnitManager.PrecisionsFraction.ToArray();
            
            return MeasureUnitManager.PrecisionsDecimal.ToArray();
        }

        /// <summary>
        /// With a page scale, the edit is stored in the page; otherwise the caller's action updates
        /// the current scale item. No scale-changed event is raised here.
        /// </summary>
        public void DoScaleEdited(Action pSetCurrentScaleItem, APrecision pPrecision, MeasureUnit pBaseUnit, MeasureUnit pTargetUnit, string pBaseScale, string pTargetScale)
        {
            if (PageScale != null)
            {
                StoreScaleInPage(pBaseUnit, pTargetUnit, pBaseScale, pTargetScale, pPrecision);
            }
            else
            {
                pSetCurrentScaleItem();
            }
        }

        /// <summary>
        /// Fallback scale used when the active page has no scale of its own; saved and loaded as
        /// user settings.
        /// </summary>
        public string CurrentBaseScale { get; set; }
        public string CurrentTargetScale { get; set; }

        public MeasureUnit CurrentBaseUnit { get; set; }
        public MeasureUnit CurrentTargetUnit { get; set; }

        /// <summary>
        /// Raised by both UpdateScale overloads after the scale is stored.
        /// </summary>
        public event Mirilix.PDF.Handler OnScaleChanged;
        private void DoScaleChanged()
        {
            if (OnScaleChanged != null)
                OnScaleChanged();
        }

        #region IUserSettings implementation

        /// <summary>
        /// The unit manager loads first, so the unit lookups below can use what it loaded.
        /// Attributes may come in any order, and unknown names are ignored. Malformed bool, float
        /// or int text throws from Parse.
        /// </summary>
        public void LoadUserSettings(XElement pXmlNode)
        {
            m_oMeasureUnitManager.LoadUserSettings(pXmlNode);

            // Depth and DepthUnit go through their setters, so the constructor defaults end up in
            // PreviousDepth and PreviousDepthUnit.
            foreach (XAttribute lAttribute in pXmlNode.Attributes())
            {
                if (lAttribute.Name.LocalName == "baseScale")
                    CurrentBaseScale = lAttribute.Value;

                else if (lAttribute.Name.LocalName == "targetScale")
                    CurrentTargetScale = lAttribute.Value;

                else if (lAttribute.Name.LocalName == "baseUnits")
                    CurrentBaseUnit = m_oMeasureUnitManager.LookupBase(lAttribute.Value);

                else if (lAttribute.Name.LocalName == "targetUnits")
                    CurrentTargetUnit = m_oMeasureUnitManager.LookupTarget(lAttribute.Value);

                else if (lAttribute.Name.LocalName == "snap")
                    SnapOrthogonal = bool.Parse(lAttribute.Value);

                else if (lAttribute.Name.LocalName == "makeAnnotation")
                    m_oMakeAnnotation = bool.Parse(lAttribute.Value);

				else if (lAttribute.Name.LocalName == "depth")
					Depth = float.Parse(lAttribute.Value);

				else if (lAttribute.Name.LocalName == "depthUnit")
					DepthUnit = m_oMeasureUnitManager.LookupTarget(lAttribute.Value);

                else if (lAttribute.Name.LocalName == "selectedAnnotation")
                {
                    // Codes 0, 1, 2, 5, 6 and 7 map to measure modes; any other number falls into
                    // default and becomes MeasureLength.
                    switch (int.Parse(lAttribute.Value))
                    {
                        default:
                        case 0:
                            LastMeasureType = "MeasureLength";
                            break;
                        case 1:
                            LastMeasureType = "MeasureArea";
                            break;
                        case 2:
                            LastMeasureType = "MeasurePerimeter";
                            break;
                        case 5:
                            LastMeasureType = "MeasureRadius";
                            break;
                        case 6:
                            LastMeasureType = "MeasureVolume";
                            break;
                        case 7:
                            LastMeasureType = "MeasureCount";
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same attribute names that LoadUserSettings reads; units are written
        /// culture-invariant so lookups match on load.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteAttributeString("baseScale", CurrentBaseScale);
            pXmlTextWriter.WriteAttributeString("targetScale", CurrentTargetScale);
            pXmlTextWriter.WriteAttributeString("baseUnits", CurrentBaseUnit.ToStringCultureInvariant());
            pXmlTextWriter.WriteAttributeString("targetUnits", CurrentTargetUnit.ToStringCultureInvariant());
            pXmlTextWriter.WriteAttributeString("snap", SnapOrthogonal.ToString());
            pXmlTextWriter.WriteAttributeString("makeAnnotation", m_oMakeAnnotation.ToString());
            pXmlTextWriter.WriteAttributeString("depth", Depth.ToString());
            pXmlTextWriter.WriteAttributeString("depthUnit", DepthUnit.ToStringCultureInvariant());
            
            // Codes match LoadUserSettings; a null or unknown LastMeasureType is saved as 0, which
            // loads back as MeasureLength.
            int lSelectedAnnot = 0;
            switch (LastMeasureType)
            {
                case "MeasureLength":
                    lSelectedAnnot = 0;
                    break;
                case "MeasureArea":
                    lSelectedAnnot = 1;
                    break;
                case "MeasurePerimeter":
                    lSelectedAnnot = 2;
                    break;
                case "MeasureRadius":
                    lSelectedAnnot = 5;
                    break;
                case "MeasureVolume":
                    lSelectedAnnot = 6;
                    break;
                case "MeasureCount":
                    lSelectedAnnot = 7;
                    break;
            }
            pXmlTextWriter.WriteAttributeString("selectedAnnotation", lSelectedAnnot.ToString());

            // The unit manager writes last, after this manager's attributes.
            m_oMeasureUnitManager.SaveUserSettings(pXmlTextWriter);
        }

        #endregion
        

        /// <summary>
        /// Only non-empty Subject and Label override the annotation's values; empty or null ones
        /// leave them as they are.
        /// </summary>
        public void SetMeasurementSubjectAndLabel(AnnotationMarkup pAnnotation)
        {
            if(!string.IsNullOrEmpty(Subject))
            {
                pAnnotation.Subject = Subject;
            }
            if(!string.IsNullOrEmpty(Label))
            {
                pAnnotation.Label = Label;
            }
        }
    }
}
