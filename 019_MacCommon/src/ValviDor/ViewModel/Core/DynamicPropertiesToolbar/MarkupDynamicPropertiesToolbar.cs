using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mac.Common.Dock.Properties;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using Mirilix.IOS.Common.MarkupMode;
using Mirilix.IOS.Common.SelectionItems;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Line;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.Tabs.Properties;
using Mirilix.Types.Core.Enums;
using Platform.Common.Dock.Properties;
using ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using ValviDor.ViewModel.Core.Measurements.Captions;
using ValviDor.ViewModel.Core.Layers;
using CoreLocBind = Mirilix.Core.Localization.CoreLocBind;
using LineStyleDropdownItem = Mac.Common.LineStyleDropdownItem;
using FlyoutImage = ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components.SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar
{
    /// <summary>
    /// The toolbar for the selected markups, read and written through the annotation property
    /// provider. One markup: the subject and layer flyout where its kind has a picture, then a
    /// control for each property that its kind's Properties panel supports. Several: the
    /// multi-select flyout, then the controls for the properties all of their kinds support. With
    /// no primary markup it has no controls.
    /// </summary>
    public class MarkupDynamicPropertiesToolbar : IDynamicPropertiesToolbar, ITextStyleExtendedModel
    {
        private readonly List<BaseDynamicPropertiesToolbarComponent> _components = new List<BaseDynamicPropertiesToolbarComponent>();

        /// <summary>
        /// The Properties tab's choice of panel for a markup's kind; its view model names the
        /// properties the kind has.
        /// </summary>
        private static AppearancePropertiesNode s_oPanels;

        private readonly Annotation _primary;

        public MarkupDynamicPropertiesToolbar(IAnnotationPropertyProvider pPropertyProvider, Annotation pPrimary, bool pCanEdit)
        {
            CanEdit = pCanEdit;
            if (pPrimary == null)
            {
                return;
            }
            // the components read through this toolbar, which says whether the markups may be changed
            PropertyProvider = pPropertyProvider;
            _primary = pPrimary;
            List<Annotation> selected = pPropertyProvider.ActiveAnnotations?.Where(a => a != null).ToList() ?? new List<Annotation>();
            HashSet<string> supported = SupportedProperties(pPrimary);
            foreach (Annotation annotation in selected)
            {
                supported.IntersectWith(SupportedProperties(annotation));
            }
            Count = selected.Count;
            HasLabel = selected.All(a => (a as AnnotationMarkup)?.IsMeasure == true);

            FlyoutImage? imageType = ImageTypeOf(pPrimary);
            var layers = new LayersDataSource(DocumentLayer.ListLayers(pPrimary.Document));
            if (Count > 1)
            {
                _components.Add(new MultiSelectInfoDynamicPropertiesToolbarComponent
                {
                    SourceObject = this,
                    SubjectPath = Path(nameof(IAnnotationPropertyProvider.Subject)),
                    LayerPath = Path(nameof(IAnnotationPropertyProvider.Layer)),
                    LayersDataSource = layers,
                    HasLabelPath = nameof(HasLabel),
                    LabelPath = Path(nameof(IAnnotationPropertyProvider.Label)),
                    TotalCountPath = nameof(Count),
                    CanEditPath = nameof(CanEdit),
                    CreateLayerCommand = new RelayCommand(pArgs => CreateNewLayer(pPrimary.Document, layers))
                });
            }
            else if (imageType.HasValue)
            {
                // a measurement's flyout also has its label
                _components.Add((pPrimary as AnnotationMarkup)?.IsMeasure != true ? new SubjectLayerFlyoutDynamicPropertiesToolbarComponent() : new SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent
                {
                    LabelPath = Path(nameof(IAnnotationPropertyProvider.Label))
                });
                var flyout = (SubjectLayerFlyoutDynamicPropertiesToolbarComponent)_components.Last();
                flyout.SourceObject = this;
                flyout.SubjectPath = Path(nameof(IAnnotationPropertyProvider.Subject));
                flyout.LayerPath = Path(nameof(IAnnotationPropertyProvider.Layer));
                flyout.LayersDataSourceObject = layers;
                flyout.ImageType = imageType.Value;
                flyout.CanEditPath = nameof(CanEdit);
                flyout.CreateNewLayerCommand = new RelayCommand(pArgs => CreateNewLayer(pPrimary.Document, layers));
            }
            AddPropertyComponents(supported);
        }

        /// <summary>
        /// The flyout's 'create new layer': the layer named in its dialog is added to the document
        /// and the markups are put on it.
        /// </summary>
        private void CreateNewLayer(Document pDocument, LayersDataSource pLayers)
        {
            var dialog = new CreateNewLayerDialogViewModel(string.Empty);
            dialog.DialogService.ShowModal(dialog, pClosed =>
            {
                if (pClosed.Result == BBDialogResult.OK && !string.IsNullOrWhiteSpace(dialog.LayerName))
                {
                    var layer = new DocumentLayer(pDocument, new LayerModel(dialog.LayerName, pDocument, null).Layer.OCGroup);
                    // the flyout's list, still shown, lists the new layer before the markups are put on it, and shows it picked
                    pLayers.Reload(DocumentLayer.ListLayers(pDocument));
                    PropertyProvider.Layer = layer;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PropertyProvider)));
                }
            });
        }

        /// <summary>
        /// The selected markups changed anywhere (the Properties tab, Undo) or were locked: the controls show their values
        /// and whether they may be changed, as after a click on them.
        /// </summary>
        public void Refresh(bool pCanEdit)
        {
            // another selection gets a toolbar of its own
            if (PropertyProvider?.ActiveAnnotation != _primary)
                return;
            CanEdit = pCanEdit;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        /// <summary>
        /// The properties the markup's kind has, as its Properties panel's view model lists them
        /// (none for a kind whose panel lists none).
        /// </summary>
        private static HashSet<string> SupportedProperties(Annotation pAnnotation)
        {
            if (s_oPanels == null)
            {
                s_oPanels = new AppearancePropertiesNode();
            }
            var viewModel = s_oPanels.GetPanelNode(pAnnotation).ViewModel as AppearancePropertiesViewModel;
            return new HashSet<string>(viewModel?.SupportedProperties ?? Enumerable.Empty<string>(), StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// A path from this toolbar to the provider's property.
        /// </summary>
        private static string Path(string pProperty)
        {
            return nameof(PropertyProvider) + "." + pProperty;
        }

        /// <summary>
        /// One entry a property name, in the order the controls stand: a control is added when the
        /// selection's kinds support its property (a property name as the Properties view models
        /// give it to SupportProperty).
        /// </summary>
        private void AddPropertyComponents(HashSet<string> pSupported)
        {
            var components = new List<KeyValuePair<string, Func<BaseDynamicPropertiesToolbarComponent>>>
            {
                Entry("Color", () => new ColorPickerDynamicPropertiesToolbarComponent
                {
                    BindingPath = Path(nameof(IAnnotationPropertyProvider.Color)),
                    // a text box's border may have no colour
                    AllowTransparent = true,
                }),
                Entry("FillColor", () => new ColorPickerDynamicPropertiesToolbarComponent
                {
                    BindingPath = Path(nameof(IAnnotationPropertyProvider.ColorFill)),
                    AllowTransparent = true,
                    ToolTipText = CoreLocBind.Strings.StrFillColor
                }),
                Entry("Highlight", () => new HighlightDynamicPropertiesToolbarComponent
                {
                    BindingPath = Path(nameof(IAnnotationPropertyProvider.BlendMode))
                }),
                Entry("Opacity", () => new OpacityDynamicPropertiesToolbarComponent
                {
                    BindingPath = Path(nameof(IAnnotationPropertyProvider.Opacity)),
                    MinimumValue = 0, MaximumValue = 1, Increment = 0.05,
                    ToolTipText = CoreLocBind.Strings.StrOpacity
                }),
                Entry("Style", () => new LineStyleDynamicPropertiesToolbarComponent
                {
                    BindingPath = nameof(LineStyle),
                    // the style has no cloud options of its own (no ILineStyleOptions): their button stays hidden
                    LineStyleOptionsPath = nameof(LineStyle),
                    ToolTipText = CoreLocBind.Strings.StrStyle
                }),
                Entry("LineWidth", () => new NumUpDownDynamicPropertiesToolbarComponent(this, Path(nameof(IAnnotationPropertyProvider.LineWidth)),
                    CoreLocBind.Strings.StrLineWeight, nameof(CanEdit), 0, 12, 0.5, false, 2, null, "{0} pt", 1)),
                Entry("LineEnd", () => new LineEndingsDynamicPropertiesToolbarComponent
                {
                    ShowStart = pSupported.Contains("LineStart"),
                    StartStyleTypePath = nameof(LineStart),
                    StartStyleScalePath = Path(nameof(IAnnotationPropertyProvider.LineStartScale)),
                    EndStyleTypePath = nameof(LineEnd),
                    EndStyleScalePath = Path(nameof(IAnnotationPropertyProvider.LineEndScale)),
                    FillColorPath = Path(nameof(IAnnotationPropertyProvider.LineEndFillColor)),
                    ItemsSource = AnnotationPropertyManager.LINE_START_END_SCALES.Select(LineEndingScale).ToList()
                }),
                Entry("Font", () => new FontPickerDynamicPropertiesToolbarComponent
                {
                    BindingPath = Path(nameof(IAnnotationPropertyProvider.FontItem)),
                }),
                Entry("FontSize", () => new FontSizeDynamicToolbarComponent
                {
                    BindingPath = nameof(FontSize),
                    // a text box that sizes its font to fit has no size to pick
                    AutoSizeSource = pSupported.Contains("AutoFontSize") ? PropertyProvider : null,
                    IsAutoSizePath = pSupported.Contains("AutoFontSize") ? nameof(IAnnotationPropertyProvider.AutoSizeFont) : null,
                    ItemsSource = Platform.Common.Constants.SUPPORTED_FONT_SIZES.Select(double.Parse).ToList(),
                }),
                Entry("FontStyle", () =>
                {
                    // a text box's style flyout also aligns its text and sets its script, line spacing and margins
                    SimpleFontStyleDynamicPropertiesToolbarComponent style = !pSupported.Contains("HorizontalAlignment")
                        ? new SimpleFontStyleDynamicPropertiesToolbarComponent()
                        : new ComplexFontStyleDynamicPropertiesToolbarComponent
                        {
                            EnableVerticalAlignment = pSupported.Contains("VerticalAlignment"),
                            EnableLineSpacingAndMargins = pSupported.Contains("LineSpace") && pSupported.Contains("Margin"),
                            IsSuperScriptPath = Path(nameof(IAnnotationPropertyProvider.FontSuperscript)),
                            IsSubScriptPath = Path(nameof(IAnnotationPropertyProvider.FontSubscript)),
                            LineSpacingPath = Path(nameof(IAnnotationPropertyProvider.LineSpace)),
                            MarginPath = Path(nameof(IAnnotationPropertyProvider.Margin))
                        };
                    style.IsBoldPath = Path(nameof(IAnnotationPropertyProvider.Bold));
                    style.IsItalicPath = Path(nameof(IAnnotationPropertyProvider.Italic));
                    style.IsUnderlinedPath = Path(nameof(IAnnotationPropertyProvider.FontUnderline));
                    style.IsStrikeThroughPath = Path(nameof(IAnnotationPropertyProvider.FontStrikeThrough));
                    style.ToolTipText = CoreLocBind.Strings.StrStyle;
                    return style;
                }),
                Entry("Shape", () => new ShapeDynamicPropertiesToolbarComponent
                {
                    BindingPath = nameof(TextShape),
                    Items = Enum.GetValues(typeof(FreeTextShapeEnu)).Cast<FreeTextShapeEnu>().ToList()
                }),
                Entry("AutoFontSize", () => new AutoSizeTextDynamicPropertiesToolbarComponent
                {
                    BindingPath = Path(nameof(IAnnotationPropertyProvider.AutoSizeFont))
                }),
                Entry("Symbol", () => new CountStyleDynamicPropertiesToolbarComponent
                {
                    StylePath = Path(nameof(IAnnotationPropertyProvider.CountStyle)),
                    ColorPath = Path(nameof(IAnnotationPropertyProvider.Color))
                }),
                Entry("Icon", () => new NoteIconDynamicPropertiesToolbarComponent
                {
                    BindingPath = Path(nameof(IAnnotationPropertyProvider.NoteIcon))
                }),
                // a measurement's caption (a dimension's is ShowCaption, with no measurements to list)
                Entry(pSupported.Contains("EditAndShowCaption") ? "EditAndShowCaption" : "ShowCaption", () =>
                {
                    // the measurements the caption may list, as the Properties tab lists them (none for several markups)
                    IToggledMultiSelectList captions = pSupported.Contains("EditAndShowCaption")
                        ? new MeasurementListFactory(PropertyProvider.ActiveAnnotations ?? new List<Annotation>()).CreateMeasurementList()
                        : new ToggledMultiSelectList { Items = new List<IMultiSelectListItem>() };
                    return new CaptionFlyoutDynamicPropertiesToolbarComponent
                    {
                        ShowCaptionPath = Path(nameof(IAnnotationPropertyProvider.ShowCaption)),
                        CaptionDataSource = new CaptionDataSource(captions.Items.Select(i => new MeasurementCaptionOption(i, captions, PropertyProvider)))
                    };
                })
            };
            foreach (var entry in components.Where(e => pSupported.Contains(e.Key)))
            {
                BaseDynamicPropertiesToolbarComponent component = entry.Value();
                component.SourceObject = this;
                component.CanEditPath = nameof(CanEdit);
                // the colour, font and font style controls read whether they may edit from CanEditSource
                switch (component)
                {
                    case ColorPickerDynamicPropertiesToolbarComponent colour: colour.CanEditSource = this; break;
                    case FontPickerDynamicPropertiesToolbarComponent font: font.CanEditSource = this; break;
                    case FontSizeDynamicToolbarComponent size: size.CanEditSource = this; break;
                    case SimpleFontStyleDynamicPropertiesToolbarComponent style: style.CanEditSource = this; break;
                }
                _components.Add(component);
            }
        }

        private static KeyValuePair<string, Func<BaseDynamicPropertiesToolbarComponent>> Entry(string pProperty, Func<BaseDynamicPropertiesToolbarComponent> pComponent)
        {
            return new KeyValuePair<string, Func<BaseDynamicPropertiesToolbarComponent>>(pProperty, pComponent);
        }

        /// <summary>
        /// A line ending's scale as the Properties panel lists it ("Auto" is 0, "50%" is 0.5).
        /// </summary>
        private static double LineEndingScale(string pScale)
        {
            return pScale == "Auto" ? 0 : double.Parse(pScale.TrimEnd('%')) / 100;
        }

        /// <summary>
        /// The picture of the subject and layer flyout's button for the markup's kind, the kinds
        /// told apart as the Properties tab tells them apart for its panels; a kind without one
        /// gets no flyout.
        /// </summary>
        private static FlyoutImage? ImageTypeOf(Annotation pAnnotation)
        {
            switch (pAnnotation)
            {
                case AnnotationMeasureArea area:
                    return area.MeasureIntent == PolygonMeasureIntentEnum.Volume ? FlyoutImage.volume : FlyoutImage.area;
                case AnnotationMeasureCount _: return FlyoutImage.count;
                case AnnotationMeasurePerimeter _: return FlyoutImage.perimeter;
                case AnnotationMeasureDiameter _: return FlyoutImage.diameter;
                case AnnotationMeasureRadius _: return FlyoutImage.radius;
                case AnnotationMeasureAngle _: return FlyoutImage.angle;
                case AnnotationBBImage _: return FlyoutImage.image;
                case AnnotationSquare _: return FlyoutImage.rectangle;
                case AnnotationCircle _: return FlyoutImage.ellipse;
                case AnnotationArc _: return FlyoutImage.arc;
                case AnnotationPolygon polygon:
                    return polygon.PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud ? FlyoutImage.cloud : FlyoutImage.polygon;
                case AnnotationLine line:
                    switch (line.LineType)
                    {
                        case AnnotationLine.LineTypeEnum.Arrow: return FlyoutImage.arrow;
                        case AnnotationLine.LineTypeEnum.Freehand: return FlyoutImage.line;
                        default: return line.IsMeasure ? FlyoutImage.length : FlyoutImage.dimension;
                    }
                case AnnotationText _: return FlyoutImage.note;
                case AnnotationFreeText text:
                    switch (text.FreeTextType)
                    {
                        case AnnotationFreeText.FreeTextTypeEnu.TypeWriter:
                        case AnnotationFreeText.FreeTextTypeEnu.Typewriter: return FlyoutImage.typewriter;
                        case AnnotationFreeText.FreeTextTypeEnu.CloudPlusCallout: return FlyoutImage.cloudPlus;
                        case AnnotationFreeText.FreeTextTypeEnu.Call_out:
                        case AnnotationFreeText.FreeTextTypeEnu.Callout: return FlyoutImage.callout;
                        default: return FlyoutImage.textBox;
                    }
                case AnnotationInk ink: return ink.Highlight ? FlyoutImage.highlight : FlyoutImage.ink;
                case AnnotationPolyline _: return FlyoutImage.polyline;
                case AnnotationHighlight _: return FlyoutImage.textHighlight;
                case AnnotationHyperlink _: return FlyoutImage.hyperlink;
                case AnnotationFileAttachment _: return FlyoutImage.pinnedAttachment;
                default: return null;
            }
        }

        /// <summary>
        /// Whether the selection may be changed (comments allowed, nothing locked).
        /// </summary>
        public bool CanEdit { get; private set; }

        /// <summary>
        /// How many markups are selected.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Whether the markups are measurements, which have a label.
        /// </summary>
        public bool HasLabel { get; private set; }

        /// <summary>
        /// The markups' line style, as the line style list gives it (by its title); one picked from the list is set
        /// unless it is the one they have.
        /// </summary>
        public ILineStyleModel LineStyle
        {
            get
            {
                var style = PropertyProvider.LineStyle as LineStyleItem;
                return style == null ? null : new LineStyleDropdownItem(style.Title, style.Title, null, style);
            }
            set
            {
                if (value != null && value.Name != LineStyle?.Name)
                    PropertyProvider.LineStyle = value.Data as ALineStyle;
            }
        }

        /// <summary>
        /// The markups' font size, as the size list shows and gives it (a number that may have a fraction).
        /// </summary>
        public float? FontSize
        {
            get { return PropertyProvider.FontSize; }
            set { if (value.HasValue) PropertyProvider.FontSize = (int)value.Value; }
        }

        /// <summary>
        /// The text box's shape, as the shape list gives it: FTS_X is the provider's shape X of that name; a
        /// shape the list lacks shows as the rectangle, as the Properties tab names it. One picked is set
        /// unless it is the one shown.
        /// </summary>
        public FreeTextShapeEnu TextShape
        {
            get
            {
                FreeTextShapeEnu shape;
                return Enum.TryParse("FTS_" + PropertyProvider.TextShape, true, out shape) ? shape : FreeTextShapeEnu.FTS_RECTANGLE;
            }
            set
            {
                if (value != TextShape)
                    PropertyProvider.TextShape = (AnnotationFreeText.FreeTextShapeEnu)Enum.Parse(typeof(AnnotationFreeText.FreeTextShapeEnu), value.ToString().Substring("FTS_".Length), true);
            }
        }

        /// <summary>
        /// The markups' line start, as the line ending lists give it (they list the same endings
        /// in the same order).
        /// </summary>
        public LineEndEnum LineStart
        {
            get { return (LineEndEnum)(int)PropertyProvider.LineStart; }
            set { PropertyProvider.LineStart = (Annotation.LineEndEnum)(int)value; }
        }

        /// <summary>
        /// The markups' line end, as the line ending lists give it.
        /// </summary>
        public LineEndEnum LineEnd
        {
            get { return (LineEndEnum)(int)PropertyProvider.LineEnd; }
            set { PropertyProvider.LineEnd = (Annotation.LineEndEnum)(int)value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The text's alignment, as the style flyout's buttons give it (the same alignments in the same order).
        /// </summary>
        public HorizontalAlignmentEnum? Justification
        {
            get { return (HorizontalAlignmentEnum)(int)PropertyProvider.FontAlignment; }
            set
            {
                if (!value.HasValue || value == Justification)
                    return;
                PropertyProvider.FontAlignment = (Annotation.JustificationEnu)(int)value.Value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Justification)));
            }
        }

        /// <summary>
        /// The text's vertical alignment, as the style flyout's buttons give it.
        /// </summary>
        public VerticalAlignmentEnum? VerticalAlignment
        {
            get { return (VerticalAlignmentEnum)(int)PropertyProvider.FontVAlignment; }
            set
            {
                if (!value.HasValue || value == VerticalAlignment)
                    return;
                PropertyProvider.FontVAlignment = (PDFRichText.VJustificationEnu)(int)value.Value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(VerticalAlignment)));
            }
        }

        /// <summary>
        /// The provider the components read and write the markups' values through.
        /// </summary>
        public IAnnotationPropertyProvider PropertyProvider { get; private set; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components
        {
            get { return _components; }
        }
    }
}
