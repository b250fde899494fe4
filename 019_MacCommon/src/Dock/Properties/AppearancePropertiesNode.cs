/*
 * Chooses the properties panel the dock shows for the current annotation selection. Bind reads the
 * selection from the application core, and so does its GetPanelNode overload. A multi-selection is
 * wrapped in a MultiSelectPanelNode built from each annotation's own panel view model. A single
 * annotation is mapped by its type and sub-type to one panel class. Get<T> creates panels lazily
 * and caches them per type, so rebinding reuses the same instances. The multi-select node is kept
 * and rebuilt only when HasSameViewmodels reports that the selection changed.
 */
using System;
using System.Collections.Generic;
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.Annotations;
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    public class AppearancePropertiesNode : ParentNode, IAppearancePropertiesNode
    {
        // Properties
        private Dictionary<Type, IPropertiesPanelNode> m_oPanelNodes;
        /// <summary>
        /// Last multi-select panel built, kept so that an unchanged multi-selection reuses it
        /// instead of building a new one.
        /// </summary>
        private MultiSelectPanelNode m_oMultiSelectPanelNode;
        public MultiSelectPanelNode MultiSelectPanelNode
        {
            get
            {
                return m_oMultiSelectPanelNode;
            }
        }

        // Constructors
        public AppearancePropertiesNode ()
        {
            Label = Resources.StrAppearance;
        }

        #region Methods

        /// <summary>
        /// When ShouldBind returns false, Child is left as it was rather than being replaced.
        /// </summary>
        public override void Bind ()
        {
            if (ShouldBind()) {
                this.Child = this.GetPanelNode();
            }
        }

        /// <summary>
        /// Routes the given annotation straight to its panel, skipping both ShouldBind and the
        /// current selection.
        /// </summary>
        public override void Bind (Annotation pAnnotation)
        {
            this.Child = this.GetPanelNode (pAnnotation);
        }

        IPropertiesPanelNode GetPanelNode ()
        {
            var selectedAnnotations = AApplicationBase.Core.AnnotationPropertyProvider.ActiveAnnotations;
            var setAnnotation = AApplicationBase.Core.AnnotationPropertyProvider.ActiveAnnotation;

            // An active count measure bypasses the multi-select panel. For example, with three
            // annotations selected and the active one an AnnotationMeasureCount, the count panel
            // is returned.
            if (selectedAnnotations.Count > 1 && !(setAnnotation is AnnotationMeasureCount))
            {
                bool areNodesSame = false;

                if (m_oMultiSelectPanelNode != null)
                {
                    areNodesSame = m_oMultiSelectPanelNode.HasSameViewmodels(selectedAnnotations);
                }
                
                if (!areNodesSame)
                {
                    List<AppearancePropertiesViewModel> viewModels = new List<AppearancePropertiesViewModel>();
                    foreach(var ann in selectedAnnotations)
                    {
                        // Each view model comes from that annotation's cached panel, so two
                        // annotations of the same type draw on the same panel instance. The `as`
                        // cast adds null for a view model that is not an
                        // AppearancePropertiesViewModel.
                        viewModels.Add(this.GetPanelNode(ann).ViewModel as AppearancePropertiesViewModel);
                    }
                    m_oMultiSelectPanelNode = new MultiSelectPanelNode(viewModels);
                    m_oMultiSelectPanelNode.SetViewModels(viewModels, selectedAnnotations);
                }
                return m_oMultiSelectPanelNode;
            }
            // With one or no annotations selected, the active annotation is routed alone; a null
            // one reaches the default panel.
            return GetPanelNode(setAnnotation);
        }

        internal IPropertiesPanelNode GetPanelNode (Annotation pAnnotation)
        {
            if (pAnnotation != null) {
                // The type checks run in order and the first match wins, so an annotation matching
                // several checks gets the earliest check's panel.
                if (pAnnotation is AnnotationMeasureArea) {
                    AnnotationMeasureArea annotation = pAnnotation as AnnotationMeasureArea;
                    // Intents other than Area and Volume leave the switch and fall through to the
                    // default panel at the end.
                    switch (annotation.MeasureIntent) {
                        case PolygonMeasureIntentEnum.Area: return this.Get<AnnotationAreaMeasurePanelNode>();
                        case PolygonMeasureIntentEnum.Volume: return this.Get<AnnotationVolumePanelNode>();
                    }
                } else if (pAnnotation is AnnotationMeasureCount) {
                    return this.Get<AnnotationCountPanelNode>();
                } else if (pAnnotation is AnnotationMeasurePerimeter) {
                    return this.Get<AnnotationPerimeterMeasurePanelNode>();
                } else if (pAnnotation is AnnotationMeasureRadius) {
                    return this.Get<AnnotationRadiusPanelNode>();
                } else if (pAnnotation is AnnotationMeasureDiameter) {
                    return this.Get<AnnotationDiameterPanelNode>();
                } else if (pAnnotation is AnnotationMeasureAngle) {
                    return this.Get<AnnotationAnglePanelNode>();
                } else if (pAnnotation is AnnotationBBImage) {
                    return this.Get<AnnotationBBImagePanelNode>();
                } else if (pAnnotation is AnnotationSquare) {
                    return this.Get<AnnotationRectanglePanelNode>();
                } else if (pAnnotation is AnnotationCircle) {
                    return this.Get<AnnotationCirclePanelNode>();
                } else if (pAnnotation is AnnotationArc) {
                    return this.Get<AnnotationArcPanelNode>();
                } else if (pAnnotation is AnnotationPolygon) {
                    AnnotationPolygon annotation = pAnnotation as AnnotationPolygon;
                    switch (annotation.PolygonType) {
                        case AnnotationPolygon.PolygonTypeEnum.Cloud: return this.Get<AnnotationCloudPlusCloudPanelNode>();
                        default: return this.Get<AnnotationPolygonPanelNode>();
                    }
                } else if (pAnnotation is AnnotationLine) {
                    AnnotationLine annotation = pAnnotation as AnnotationLine;
                    // Line types not listed here drop to the default panel.
                    switch (annotation.LineType) {
                        case AnnotationLine.LineTypeEnum.Line:
                            // A plain line flagged IsMeasure gets the length panel; otherwise it
                            // gets the dimension panel.
                            return annotation.IsMeasure ? this.Get<AnnotationLengthPanelNode>() : this.Get<AnnotationDimensionPanelNode>();
                        case AnnotationLine.LineTypeEnum.Arrow: return this.Get<AnnotationArrowPanelNode>();
                        case AnnotationLine.LineTypeEnum.Freehand: return this.Get<AnnotationLinePanelNode>();
                    }
                } else if (pAnnotation is AnnotationText) {
                    return this.Get<AnnotationNotePanelNode>();
                } else if (pAnnotation is AnnotationFreeText) {
                    AnnotationFreeText annotation = pAnnotation as AnnotationFreeText;
                    // TypeWriter and Typewriter share one panel, as do Call_out and Callout. Any
                    // FreeTextType not listed falls through to the default panel.
                    switch (annotation.FreeTextType) {
                        case AnnotationFreeText.FreeTextTypeEnu.TypeWriter:
                        case AnnotationFreeText.FreeTextTypeEnu.Typewriter:
                            return this.Get<AnnotationTypeWriterPanelNode>();
                        case AnnotationFreeText.FreeTextTypeEnu.CloudPlusCallout:
                            return this.Get<AnnotationCloudPlusCalloutPanelNode>();
                        case AnnotationFreeText.FreeTextTypeEnu.Call_out:
                        case AnnotationFreeText.FreeTextTypeEnu.Callout:
                            return this.Get<AnnotationCalloutPanelNode>();
                        // TextBox and Variable share one panel, with the plain FreeText the text box tool makes.
                        case AnnotationFreeText.FreeTextTypeEnu.FreeText:
                        case AnnotationFreeText.FreeTextTypeEnu.TextBox:
                        case AnnotationFreeText.FreeTextTypeEnu.Variable:
                            return this.Get<AnnotationTextBoxPanelNode>();
                    }
                } else if (pAnnotation is AnnotationInk) {
                    AnnotationInk annotation = pAnnotation as AnnotationInk;
                    // Ink is split by its Highlight flag: highlighter strokes get their own panel,
                    // all other ink gets the pen panel.
                    if (annotation.Highlight) {
                        return this.Get<AnnotationHighlightPanelNode>();
                    }
                    else {
                        return this.Get<AnnotationPenPanelNode>();
                    }
                } else if (pAnnotation is AnnotationPolyline) {
                    return this.Get<AnnotationPolylinePanelNode>();
                } else if (pAnnotation is AnnotationHighlight) {
                    return this.Get<AnnotationTextHighlightPanelNode>();
                } else if (pAnnotation is AnnotationUnderline) {
                    return this.Get<AnnotationTextUnderlinePanelNode>();
                } else if (pAnnotation is AnnotationStrikeOut) {
                    return this.Get<AnnotationStrikeOutPanelNode>();
                } else if (pAnnotation is AnnotationCaret) {
                    return this.Get<AnnotationCaretPanelNode>();
                } else if (pAnnotation is AnnotationHyperlink) {
                    return this.Get<AnnotationHyperlinkPanelNode>();
                } else if (pAnnotation is AnnotationFileAttachment) {
                    return this.Get<AnnotationFileAttachmentPanelNode>();
                } else if (pAnnotation is AnnotationBRXStamp) {
                    return this.Get<AnnotationBRXStampPanelNode>();
                }
            }
            // Fallback for a null annotation, an unmatched type, and sub-type values that no
            // switch handles.
            return this.Get<AppearancePropertiesPanelNode>();
        }

        /// <summary>
        /// Returns the cached panel for T, creating it on first request. Creation needs a public
        /// parameterless constructor because it uses Activator.CreateInstance&lt;T&gt;.
        /// </summary>
        IPropertiesPanelNode Get<T>() where T : IPropertiesPanelNode
        {
            if (m_oPanelNodes == null) {
                m_oPanelNodes = new Dictionary<Type, IPropertiesPanelNode>();
            }

            IPropertiesPanelNode e;

            if (!m_oPanelNodes.TryGetValue (typeof(T), out e)) {
                e = Activator.CreateInstance<T>();
                // SetupBindings runs only once per instance, at creation, and only for panels
                // deriving from AppearancePropertiesPanelNode.
                if (e is AppearancePropertiesPanelNode) {
                    ((AppearancePropertiesPanelNode)e).SetupBindings();
                }
                m_oPanelNodes.Add (typeof(T), e);
            }

            return e;
        }

        /// <summary>
        /// Reads the document context's active annotations, or the temporary annotations when none
        /// are active. Binding is refused only when that set has exactly two entries and
        /// ContainsCloudPlus returns true for it. This source differs from the
        /// AnnotationPropertyProvider used by GetPanelNode.
        /// </summary>
        bool ShouldBind()
        {
            var overlayAnnotations = AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations.Count > 0 ? AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations : Mirilix.Framework.Redline.Core.TempAnnotations;
            return !(overlayAnnotations.Count == 2 && EditCloudPlus.ContainsCloudPlus(overlayAnnotations));
        }

        #endregion
    }
}
