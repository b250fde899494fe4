/*
 * Turns view-model components into AppKit views for a properties toolbar and ties each view to its
 * component through data bindings. CreateControl is the single entry point. It dispatches on the
 * component's runtime type to a private builder and recurses for composite components. It returns
 * null for an unmatched type or when a builder throws. Most builders first ask the injected cache
 * for a view already made for the component, create and cache one only on a miss, and then add
 * fresh bindings on every call. Every binding goes into one static list, which grows with each
 * build until DisposeBindings empties it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AppKit;
using CoreGraphics;
using Foundation;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.PDF.Annotations;
using Mirilix.Core.Utilities;
using Mirilix.Foundation.Core.Features;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Util;
using Mirilix.Framework.Views;
using ElriLio.PDF.Adapter;
using ElriLio.UIControls;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Util;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Enums.Annotations;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Tabs.Properties;
using Mirilix.Types.Core.Enums;
using SelleTro;
using Mac.Common.Application;
using Mac.Common.Converters;
using Mac.Common.User;
using Mac.Common.UI.DockTabs.Properties.Panels.Controls;
using Mac.Common.UI.DynamicPropertiesToolbar.Cache;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.AttachmentIcon;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Count;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.DrawingInfo;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.HatchPattern;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Hyperlink;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Image;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.FileAccess;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Flyout;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStyle;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Measurements;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.MultiSelect;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.NumericUpDown;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Note;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.ProjectInfo;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Shape;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Studio;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.TypeDescriptionLayer;
using PlatformCommon;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using BBRevuPDFUtil = Mirilix.PDF.Util.PDFUtil;

namespace Mac.Common
{
    /// <summary>
    /// Holds the collaborators the builders need: the view cache, the feature lookup, the batch
    /// annotation manager and the active-document getter. The cache keeps the views, while the
    /// static list keeps the bindings this class creates.
    /// </summary>
    public class DynamicPropertiesToolbarControlFactory
    {
        /// <summary>
        /// A 21 by 21 size given to the square icon buttons the builders create, so these buttons
        /// line up no matter which builder produced them.
        /// </summary>
        public static readonly CGSize DPT_BUTTON_SIZE = new CGSize(21, 21);

        /// <summary>
        /// Lookup of previously built views keyed by component. Builders call
        /// TryGetViewForComponent first and AddToCache only when it fails, so one-time setup such
        /// as icons, click handlers and fixed formatter options runs once per cached entry.
        /// Bindings are added again on every build.
        /// </summary>
        private readonly IDynamicPropertiesToolbarControlCache _controlCache;
        /// <summary>
        /// Looked up by string key, such as "Document.Security" or "Markup.AddToToolchest", to
        /// reach the features whose Execute methods and commands the buttons and flyouts trigger.
        /// It is also handed to the view controllers, menus and view models that are constructed
        /// with it.
        /// </summary>
        private readonly IFeatureManager _featureManager;
        /// <summary>
        /// Used in only one place: it is passed to the hyperlink style view when that view is first
        /// created.
        /// </summary>
        private readonly IBatchAnnotationManager _batchAnnotationManager;
        /// <summary>
        /// Kept as a delegate and passed, uncalled, to the hyperlink style view. This class itself
        /// never invokes it.
        /// </summary>
        private readonly Func<IDocumentContext> _activeDocumentContextGetter;

        /// <summary>
        /// Static, so every instance of the factory adds to the same list and disposes the same
        /// list. It holds every binding the builders return, including bindings made later on the
        /// main thread by the hatch-pattern data source callback.
        /// </summary>
        private static List<Binding> _bindings;

         #region Constructor

        /// <summary>
        /// Stores the collaborators as given, with no null checks. A null collaborator only shows
        /// up later inside a builder, where CreateControl's catch reports the exception and returns
        /// null for that component.
        /// </summary>
        public DynamicPropertiesToolbarControlFactory(
            IDynamicPropertiesToolbarControlCache pControlCache,
            IFeatureManager pFeatureManager,
            IBatchAnnotationManager pBatchAnnotationManager,
            Func<IDocumentContext> pActiveDocumentContextGetter)
        {
            _controlCache = pControlCache;
            _featureManager = pFeatureManager;
            _batchAnnotationManager = pBatchAnnotationManager;
            _activeDocumentContextGetter = pActiveDocumentContextGetter;

            // Because the field is static, this assignment gives all instances a new, empty list.
            // From then on, DisposeBindings on any instance works on this list.
            _bindings = new List<Binding>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Disposes every binding recorded since the list was last cleared, then empties the list.
        /// Cached views are not touched. The next build of the same component adds new bindings to
        /// those views. Calling this between builds therefore keeps the list limited to the
        /// bindings of the current build.
        /// </summary>
        public void DisposeBindings()
        {
            foreach (var binding in _bindings)
            {
                binding.Dispose();
            }
            // The list is cleared after the loop rather than inside it, because changing the list
            // while foreach walks it would throw.
            _bindings.Clear();
        }

        /// <summary>
        /// Leaves the cached views in place and only asks the cache to reset its in-use
        /// bookkeeping. What that state controls is up to the cache implementation.
        /// </summary>
        public void ResetCache()
        {
            _controlCache.ResetViewInUseState();
        }

        /// <summary>
        /// Builds a Native View from a DPT Component.
        /// </summary>
        /// <returns>The control.</returns>
        /// <param name="pComponent">P component.</param>
        public NSView CreateControl(BaseDynamicPropertiesToolbarComponent pComponent)
        {
            // Any exception from a builder is caught below, including one from a failed cast or an
            // unresolved feature. A single bad component then yields a null view instead of
            // aborting the build of its parent composite.
            try
            {
                // Cases are tested from top to bottom and the first matching type wins. A case for
                // a more specific component type must stay above any case for a type it derives
                // from. If it moved below, the compiler would reject it as unreachable, or the
                // component would be sent to the wrong builder.
                switch (pComponent)
                {
                    // Blend-mode composites get no view. Returning null here, before the general
                    // composite case can match, makes a parent composite leave them out.
                    case CompositeBlendModeDynamicPropertiesToolbarComponent _:
                        return null;
                    // Composite components recurse back into CreateControl once for each child.
                    // Nesting depth therefore follows the component tree.
                    case BaseCompositeDynamicPropertiesToolbarComponent composite:
                        return BuildCompositeControl(composite);
                    case CheckBoxDynamicPropertiesToolbarComponent checkbox:
                        return BuildCheckboxControl(checkbox);
                    case FontSizeDynamicToolbarComponent fontSize:
                        return BuildFontSizeControl(fontSize);
                    case DocumentAttachmentsDynamicPropertiesToolbarComponent attachments:
                        return BuildDocumentAttachmentsControl(attachments);
                    case SeparatorDynamicPropertiesToolbarComponent _:
                        return BuildSeparatorControl();
                    case StudioProjectDocumentInfoDynamicPropertiesToolbarComponent studioDocInfoComponent:
                        return BuildStudioDocumentInfoControl(studioDocInfoComponent);
                    case StudioProjectDrawingInfoDynamicPropertiesToolbarComponent studioDrawingInfoComponent:
                        return BuildStudioDrawingInfoControl(studioDrawingInfoComponent);
                    case LocalOrNetworkPDFDocumentInfoComponent documentInfoComponent:
                        return BuildLocalOrNetworkPDFDocumentInfoControl(documentInfoComponent);
                    case LabeledTextDynamicPropertiesToolbarComponent labeledComponent:
                        return BuildLabeledTextControl(labeledComponent);
                    case DocumentSecurityDynamicPropertiesToolbarComponent documentSecurityComponent:
                        return BuildDocumentSecurityControl(documentSecurityComponent);
                    case TextDynamicPropertiesToolbarComponent textComponent:
                        return BuildTextControl(textComponent);
                    case ColorPickerDynamicPropertiesToolbarComponent colorPickerComponent:
                        return BuildColorPickerControl(colorPickerComponent);
                    case OpacityDynamicPropertiesToolbarComponent opacityComponent:
                        return BuildOpacityControl(opacityComponent);
                    case ImageMaskToleranceDynamicPropertiesToolbarComponent imageMaskComponent:
                        return BuildImageMaskToleranceControl(imageMaskComponent);
                    case NumUpDownDynamicPropertiesToolbarComponent numUpDownComponent:
                        return BuildNumUpDownControl(numUpDownComponent);
                    case LineStyleDynamicPropertiesToolbarComponent lineStyleComponent:
                        return BuildLineStyleControl(lineStyleComponent);
                    case HatchPatternDynamicPropertiesToolbarComponent hatchPatternComponent:
                        return BuildHatchPatternStyleControl(hatchPatternComponent);
                    case HighlightDynamicPropertiesToolbarComponent highlightComponent:
                        return BuildHighlightControl(highlightComponent);
                    case LineEndingsDynamicPropertiesToolbarComponent lineEndingComponent:
                        return BuildLineEndingControl(lineEndingComponent);
                    case LineEndingStyleDynamicPropertiesToolbarComponent lineEndingStyleComponent:
                        return BuildLineEndingStyleControl(lineEndingStyleComponent);
                    case LineEndingScaleDynamicPropertiesToolbarComponent lineEndingScaleComponent:
                        return BuildLineEndingScaleControl(lineEndingScaleComponent);
                    case SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent subjectLabelLayerComponent:
                        return BuildSubjectLabelLayerFlyoutControl(subjectLabelLayerComponent);
                    case SubjectLayerFlyoutDynamicPropertiesToolbarComponent subjectLayerComponent:
                        return BuildSubjectLayerFlyoutControl(subjectLayerComponent);
                    case MultiSelectInfoDynamicPropertiesToolbarComponent multiSelectInfoComponent:
                        return BuildMultiSelectSubjectInfoControl(multiSelectInfoComponent);
                    case FontPickerDynamicPropertiesToolbarComponent fontPickerComponent:
                        return BuildFontPickerControl(fontPickerComponent);
                    case CaptionFlyoutDynamicPropertiesToolbarComponent captionComponent:
                        return BuildCaptionFlyoutControl(captionComponent);
                    case ShowSegmentsDynamicPropertiesToolbarComponent showSegmentsComponent:
                        return BuildShowSegmentsControl(showSegmentsComponent);
                    case ComplexFontStyleDynamicPropertiesToolbarComponent complexFontComponent:
                        return BuildComplexFontStyleControl(complexFontComponent);
                    case SimpleFontStyleDynamicPropertiesToolbarComponent fontComponent:
                        return BuildSimpleFontStyleControl(fontComponent);
                    case FileAccessDynamicPropertiesToolbarComponent fileAccessComponent:
                        return BuildFileAccessControl(fileAccessComponent);
                    case TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent typeDescriptionComponent:
                        return BuildTypeDescriptionLayerControl(typeDescriptionComponent);
                    case HyperlinkStyleDynamicPropertiesToolbarComponent hyperlinkStyleComponent:
                        return BuildHyperlinkStyleControl(hyperlinkStyleComponent);
                    case InsertBlankPageComponent insertBlankPageComponent:
                        return BuildInsertBlankPageControl(insertBlankPageComponent);
                    case ShapeDynamicPropertiesToolbarComponent shapeComponent:
                        return BuildShapeControl(shapeComponent);
                    case CountStyleDynamicPropertiesToolbarComponent countComponent:
                        return BuildCountStyleControl(countComponent);
                    case AutoSizeTextDynamicPropertiesToolbarComponent autoSizeComponent:
                        return BuildAutoSizeControl(autoSizeComponent);
                    case AutoSizeTextBoxDynamicPropertiesToolbarComponent autoSizeTextBoxComponent:
                        return BuildAutoSizeTextBoxControl(autoSizeTextBoxComponent);
                    case ImageDynamicPropertiesToolbarComponent imageComponent:
                        return BuildImageComponent(imageComponent);
                    case NoteIconDynamicPropertiesToolbarComponent noteComponent:
                        return BuildNoteIconControl(noteComponent);
                    case StudioProjectDocumentStatusDynamicPropertiesToolbarComponent documentStatusComponent:
                        return BuildStudioProjectDocumentStatusControl(documentStatusComponent);
                    case StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent projectInfoComponent:
                        return BuildStudioProjectDashboardInfoFlyoutControl(projectInfoComponent);
                    case StudioProjectDrawingVersionsDynamicPropertiesToolbarComponent drawingVersionsComponent:
                        return BuildStudioProjectDrawingVersionsControl(drawingVersionsComponent);
                    case StudioProjectActivityDynamicPropertiesToolbarComponent activityComponent:
                        return BuildStudioProjectActivityControl(activityComponent);
                    case AttachmentIconDynamicPropertiesToolbarComponent attachmentIconComponent:
                        return BuildAttachmentIconControl(attachmentIconComponent);
                    case MeasurementTotalsFlyoutDynamicPropertiesToolbarComponent totalsComponent:
                        return BuildMeasurementTotalsControl(totalsComponent);
                }
            }
            catch (Exception e)
            {
                // The message includes the component's ToString output so the report shows which
                // component failed. After reporting, execution falls through to the null return
                // below.
                var message = $"Exception thrown creating DPT control for {pComponent}";
                BBRevuPDFUtil.Report.Err(e, message);
            }
            
            // Reached for any component type that no case handles, and after a caught exception.
            // Callers must accept null; the composite builder skips it.
            return null;
        }

        #endregion

        #region Control Builders

        /// <summary>
        /// Wraps a plain styled button in a flyout whose content controller is made from the
        /// component's MeasurementTotals. Unlike most builders it skips the cache, so each call
        /// creates a new button and a new flyout.
        /// </summary>
        private NSView BuildMeasurementTotalsControl(MeasurementTotalsFlyoutDynamicPropertiesToolbarComponent totalsComponent)
        {
            BBStyledButton totalsButton = new BBStyledButton();
            // The title is read from HeaderText on the MeasurementTotals object, not on the
            // component. A converter given a single space sits between that value and the Title.
            totalsButton.SetOneWayBinding("Title", "HeaderText", totalsComponent.MeasurementTotals, new Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters.EmptyStringConverter(" "));
            totalsButton.SetOneWayBinding(nameof(NSView.ToolTip), nameof(totalsComponent.ToolTipText), totalsComponent);
            FlyoutControl totalsFlyout = new FlyoutControl(totalsButton);
            // The delegate captures the component, so the controller it creates works on the same
            // totals object the button title is bound to.
            Func<NSViewController> totalsControllerFunc = () => new MeasurementTotalsViewController(totalsComponent.MeasurementTotals);
            totalsFlyout.AddFlyoutToControl(totalsControllerFunc);
            return totalsFlyout.BaseControl;
        }

        /// <summary>
        /// Creates a new stack view on every call; only the child views may come from the cache. A
        /// child whose CreateControl result is null, whether unsupported, blend-mode or failed, is
        /// left out entirely rather than leaving a gap.
        /// </summary>
        private NSView BuildCompositeControl(BaseCompositeDynamicPropertiesToolbarComponent pCompositeComponent)
        {
            var stackView = CreateToolbarStackView();

            foreach (var subComponent in pCompositeComponent.Components)
            {
                var control = CreateControl(subComponent);
                if (control != null)
                {
                    stackView.AddArrangedSubview(control);
                }
            }

            // Only the font-style composite can hide itself. Hidden is bound to the negated
            // visibility flag, so true shows the stack and false hides it. Without a visibility
            // path the stack always stays visible.
            if (pCompositeComponent is CompositeFontStyleDynamicPropertiesToolbarComponent fontStyleComponent &&
                fontStyleComponent.IsVisiblePath != null)
            {
                _bindings.Add(
                    stackView.SetBinding(
                        nameof(NSView.Hidden),
                        fontStyleComponent.IsVisiblePath,
                        fontStyleComponent.SourceObject,
                        null,
                        default(BindingMode),
                        new BoolNegationConverter(),
                        null));
            }

            // Lays out the stack after all children are added, so its size reflects them before
            // the caller places it.
            stackView.LayoutSubtreeIfNeeded();

            return stackView;
        }

        /// <summary>
        /// Creates a flyout button with a themed SVG icon on the first call for this component and
        /// reuses it afterwards. The flyout content and the enabled-state binding are attached on
        /// every call, so a cached button always works with the component passed in now.
        /// </summary>
        private NSView BuildStudioDocumentInfoControl(StudioProjectDocumentInfoDynamicPropertiesToolbarComponent pStudioDocInfoComponent)
        {
            FlyoutControl control;
            if (!_controlCache.TryGetViewForComponent(pStudioDocInfoComponent, out control))
            {
                control = new FlyoutControl(new InvertibleIconButton(new VectorThemedIcon("Resources/Studio/studio_file_pdf<theme>.svg"))
                {
                    ButtonSize = DPT_BUTTON_SIZE,
                    ShowsLayerBorder = true
                });
                _controlCache.AddToCache(pStudioDocInfoComponent, control);
            }

            // The controller factory captures both the component and the feature manager. The
            // flyout receives the delegate rather than a finished controller.
            Func<NSViewController> controllerFunc = () => new StudioProjectDocumentInfoViewController(pStudioDocInfoComponent, _featureManager);

            control.AddFlyoutToControl(controllerFunc);
            _bindings.Add(CreateIsEditableBinding(control.BaseControl, pStudioDocInfoComponent));

            return control.BaseControl;
        }

        /// <summary>
        /// Same reuse pattern as the document-info flyout, but with the drawings icon. No
        /// enabled-state binding is added here, so this button's Enabled is not tied to the
        /// component's edit flag.
        /// </summary>
        private NSView BuildStudioDrawingInfoControl(StudioProjectDrawingInfoDynamicPropertiesToolbarComponent pStudioDrawingInfoComponent)
        {
            FlyoutControl control;
            if (!_controlCache.TryGetViewForComponent(pStudioDrawingInfoComponent, out control))
            {
                control = new FlyoutControl(new InvertibleIconButton(new VectorThemedIcon("Resources/Studio/studio_drawings<theme>.svg"))
                {
                    ButtonSize = DPT_BUTTON_SIZE,
                    ShowsLayerBorder = true
                });
                _controlCache.AddToCache(pStudioDrawingInfoComponent, control);
            }

            Func<NSViewController> controllerFunc = () => new StudioProjectDrawingInfoViewController(pStudioDrawingInfoComponent);

            control.AddFlyoutToControl(controllerFunc);

            return control.BaseControl;
        }

        /// <summary>
        /// Reuses one label and text pair per component. The label text comes from the localization
        /// source through LabelBindingPath. The value text, and the optional hidden state, come
        /// from SourceObject through BindingPath.
        /// </summary>
        private NSView BuildLabeledTextControl(LabeledTextDynamicPropertiesToolbarComponent labeledComponent)
        {
            LabeledTextControl labelControl;
            if (!_controlCache.TryGetViewForComponent(labeledComponent, out labelControl))
            {
                labelControl = new LabeledTextControl();
                _controlCache.AddToCache(labeledComponent, labelControl);
            }

            var labelView = labelControl.LabelView;
            var textView = labelControl.TextView;

            // When requested, the whole control hides while the bound text is null or empty. For
            // example, an empty string sets Hidden to true, and a later non-empty value sets it
            // back to false.
            if (labeledComponent.HideIfTextIsEmpty)
            {
                var controlHiddenConverter = new ViewHiddenConverter<string>(value => string.IsNullOrEmpty(value));
                _bindings.Add(labelControl.SetOneWayBinding(nameof(NSView.Hidden), labeledComponent.BindingPath, 
                    labeledComponent.SourceObject, converter: controlHiddenConverter));
            }

            // The label binding's source is LocalizationSource rather than SourceObject, so label
            // and value can come from different objects.
            _bindings.Add(labelView.SetOneWayBinding(nameof(NSTextField.StringValue),
                              labeledComponent.LabelBindingPath,
                              labeledComponent.LocalizationSource));

            _bindings.Add(textView.SetOneWayBinding(nameof(NSTextField.StringValue),
                              labeledComponent.BindingPath,
                              labeledComponent.SourceObject));

            return labelControl;
        }

        /// <summary>
        /// A separator has no state or bindings, so a new vertical one is made on every call
        /// instead of going through the cache.
        /// </summary>
        private NSView BuildSeparatorControl()
        {
            return new BBStyledSeparator(Orientation.Vertical);
        }

        /// <summary>
        /// The icon, border, size and tooltip are set only when the button is first created. A
        /// later build served from the cache keeps the tooltip taken from the first component. The
        /// flyout content and the enabled binding are renewed on every call.
        /// </summary>
        private NSView BuildLocalOrNetworkPDFDocumentInfoControl(LocalOrNetworkPDFDocumentInfoComponent pDocumentInfoComponent)
        {
            FlyoutControl control;
            if (!_controlCache.TryGetViewForComponent(pDocumentInfoComponent, out control))
            {
                control = new FlyoutControl(new InvertibleIconButton(new ThemedIcon(ResourcesMac.IconPDFFile_Dark, ResourcesMac.IconPDFFile_Light))
                {
                    ShowsLayerBorder = true,
                    ShowsSelection = false,
                    ToolTip = pDocumentInfoComponent.ToolTipText,
                    ButtonSize = DPT_BUTTON_SIZE
                });
                _controlCache.AddToCache(pDocumentInfoComponent, control);
            }
            Func<NSViewController> controllerFunc = () => new LocalOrNetworkDocumentInfoViewController(pDocumentInfoComponent);
            control.AddFlyoutToControl(controllerFunc);
            _bindings.Add(CreateIsEditableBinding(control.BaseControl, pDocumentInfoComponent));
            return control.BaseControl;
        }

        /// <summary>
        /// The icon, tooltip and size are applied only on a cache miss, and only the enabled-state
        /// binding is renewed on each call. No click handler is attached in this builder.
        /// </summary>
        private InvertibleIconButton BuildDocumentAttachmentsControl(DocumentAttachmentsDynamicPropertiesToolbarComponent pDocumentAttachmentComponent)
        {
            InvertibleIconButton attachmentsButton;
            if (!_controlCache.TryGetViewForComponent(pDocumentAttachmentComponent, out attachmentsButton))
            {
                attachmentsButton = new InvertibleIconButton(new ThemedIcon(ResourcesMac.IconAttachment_Dark, 
                    ResourcesMac.IconAttachment_Light));
                attachmentsButton.ShowsLayerBorder = true;
                attachmentsButton.ShowsSelection = false;
                attachmentsButton.ToolTip = pDocumentAttachmentComponent.ToolTipText;
                attachmentsButton.ButtonSize = DPT_BUTTON_SIZE;
                _controlCache.AddToCache(pDocumentAttachmentComponent, attachmentsButton);
            }
            _bindings.Add(CreateIsEditableBinding(attachmentsButton, pDocumentAttachmentComponent));

            return attachmentsButton;
        }

        /// <summary>
        /// Builds a lock icon button that runs the document security feature. Its visibility
        /// follows whether the document has security, and its enabled state follows the component's
        /// edit flag.
        /// </summary>
        private InvertibleIconButton BuildDocumentSecurityControl(DocumentSecurityDynamicPropertiesToolbarComponent pDocumentSecurityComponent)
        {
            InvertibleIconButton securityButton;
            if (!_controlCache.TryGetViewForComponent(pDocumentSecurityComponent, out securityButton))
            {
                securityButton = new InvertibleIconButton(new ThemedIcon(ResourcesMac.IconLock_Dark, ResourcesMac.IconLock_Light));
                securityButton.ShowsLayerBorder = true;
                securityButton.ShowsSelection = false;
                // The handler is attached only when the button is created, so reusing a cached
                // button does not stack extra handlers. Each click looks up the
                // "Document.Security" feature at that moment and executes it.
                securityButton.Activated += (sender, e) => _featureManager["Document.Security"].Execute(sender, e);
                securityButton.ToolTip = pDocumentSecurityComponent.ToolTipText;
                securityButton.ButtonSize = DPT_BUTTON_SIZE;
                _controlCache.AddToCache(pDocumentSecurityComponent, securityButton);
            }
            // The button shows only when the document has security, because Hidden is the negation
            // of the value at HasSecurityPath. For example, false at that path hides the button.
            _bindings.Add(securityButton.SetOneWayBinding(nameof(NSView.Hidden), pDocumentSecurityComponent.HasSecurityPath, 
                pDocumentSecurityComponent.SourceObject, converter: new BoolNegationConverter()));
            _bindings.Add(CreateIsEditableBinding(securityButton, pDocumentSecurityComponent));

            return securityButton;
        }

        /// <summary>
        /// A plain label whose string follows BindingPath on SourceObject. The binding is one-way,
        /// so the label never writes back to the model.
        /// </summary>
        private BBStyledTextLabel BuildTextControl(TextDynamicPropertiesToolbarComponent pTextComponent)
        {
            BBStyledTextLabel textLabel;
            if (!_controlCache.TryGetViewForComponent(pTextComponent, out textLabel))
            {
                textLabel = new BBStyledTextLabel();
                _controlCache.AddToCache(pTextComponent, textLabel);
            }
            _bindings.Add(textLabel.SetOneWayBinding(nameof(NSTextField.StringValue), pTextComponent.BindingPath, pTextComponent.SourceObject));
            return textLabel;
        }

        /// <summary>
        /// Reuses one colour picker button per component. The palette, the starting colour and all
        /// bindings are refreshed on every call from the current component.
        /// </summary>
        private BBStyledColorPickerButton BuildColorPickerControl(ColorPickerDynamicPropertiesToolbarComponent pColorPickerComponent)
        {
            BBStyledColorPickerButton colorPickerButton;
            if (!_controlCache.TryGetViewForComponent(pColorPickerComponent, out colorPickerButton))
            {
                colorPickerButton = new BBStyledColorPickerButton();
                colorPickerButton.ToolTip = pColorPickerComponent.ToolTipText;
                colorPickerButton.SelectedColor = DefaultColors.Singleton.Clear;
                colorPickerButton.ButtonSize = DPT_BUTTON_SIZE;
                _controlCache.AddToCache(pColorPickerComponent, colorPickerButton);
            }

            // The palette is rebuilt on every call, even for a cached button, because
            // AllowTransparent is read from the current component. That flag decides whether the
            // palette includes a transparent entry.
            colorPickerButton.ItemsSource = new BBStyledColorPickerColors(pColorPickerComponent.AllowTransparent);
            // Gives the button a starting colour before the binding supplies the model's value. It
            // is Clear when transparency is allowed, and otherwise the last entry of the palette
            // just built.
            colorPickerButton.SelectedColor = pColorPickerComponent.AllowTransparent
                ? DefaultColors.Singleton.Clear
                : colorPickerButton.ItemsSource.Last();
            
            // Two-way binding: the model colour is converted for display, and the ColorSelected
            // event sends the user's pick back through the same converter to BindingPath.
            _bindings.Add(colorPickerButton.SetTwoWayBinding(nameof(colorPickerButton.SelectedColor), pColorPickerComponent.BindingPath, 
                pColorPickerComponent.SourceObject, "ColorSelected", converter: new ColorConverter()));
           
            // Enabled comes from CanEditPath on CanEditSource rather than SourceObject, so the
            // colour value and its edit permission can live on different objects.
            _bindings.Add(CreateIsEditableBinding(
                              colorPickerButton,
                              pColorPickerComponent.CanEditPath,
                              pColorPickerComponent.CanEditSource));
            return colorPickerButton;
        }

        /// <summary>
        /// Opacity uses a percent formatter configured once per cached view. On later calls only
        /// the limits, step, wrap, tooltip and bindings are refreshed from the component.
        /// </summary>
        private NSStackView BuildOpacityControl(OpacityDynamicPropertiesToolbarComponent pOpacityComponent)
        {
            NumericUpDownView numericUpDownView;
            if (!_controlCache.TryGetViewForComponent(pOpacityComponent, out numericUpDownView))
            {
                numericUpDownView = new NumericUpDownView();
                // With the percent style and a multiplier of 100, a stored 0.5 is shown as 50% in
                // the text field, and typed text is read back through the same scaling.
                numericUpDownView.Formatter.NumberStyle = NSNumberFormatterStyle.Percent;
                numericUpDownView.Formatter.Multiplier = 100;
                _controlCache.AddToCache(pOpacityComponent, numericUpDownView);
            }

            // Update common properties stepper/formatter
            numericUpDownView.Formatter.Minimum = pOpacityComponent.MinimumValue; 
            // The formatter keeps the limits in the component's decimal type, while the stepper
            // gets the same bounds as doubles. Typing and stepping therefore share one range.
            numericUpDownView.Formatter.Maximum = pOpacityComponent.MaximumValue;
            numericUpDownView.Stepper.MinValue = (double)pOpacityComponent.MinimumValue;
            numericUpDownView.Stepper.MaxValue = (double)pOpacityComponent.MaximumValue;
            numericUpDownView.Stepper.Increment = pOpacityComponent.Increment;
            numericUpDownView.Stepper.ValueWraps = pOpacityComponent.ValueWraps;
            numericUpDownView.ToolTip = pOpacityComponent.ToolTipText;

            // The stepper and the text field are bound to the same path. The stepper pushes its
            // FloatValue on Activated with no converter. The text field pushes parsed text on
            // EditingEnded through the formatter.
            _bindings.Add(numericUpDownView.Stepper.SetTwoWayBinding(nameof(NSStepper.FloatValue),
                pOpacityComponent.BindingPath,
                pOpacityComponent.SourceObject,
                nameof(NSStepper.Activated)));
            _bindings.Add(CreateIsEditableBinding(numericUpDownView.Stepper, pOpacityComponent));

            // The text binding goes through the view's formatter, so the percent scaling applies
            // both when the value is shown and when typed text is read back.
            _bindings.Add(numericUpDownView.TextField.SetTwoWayBinding(nameof(NSTextField.StringValue),
                pOpacityComponent.BindingPath,
                pOpacityComponent.SourceObject,
                nameof(NSTextField.EditingEnded),
                new NullableDecimalAndFloatConverter(numericUpDownView.Formatter)));
            _bindings.Add(CreateIsEditableBinding(numericUpDownView.TextField, pOpacityComponent));

            return numericUpDownView;
        }

        /// <summary>
        /// Places a tolerance label in front of a numeric up-down made by the generic builder, then
        /// hides the whole row when there is no usable colour. The stack view is new on each call;
        /// the up-down inside it comes from the cache.
        /// </summary>
        private NSView BuildImageMaskToleranceControl(ImageMaskToleranceDynamicPropertiesToolbarComponent pComponent)
        {
            var stackView = new DynamicStackView();

            var labelControl = new BBStyledTextLabel(CoreLocBind.Strings.StrToleranceColon);
            stackView.AddArrangedSubview(labelControl);

            var numericUpDownView = BuildNumUpDownControl(pComponent);
            stackView.AddArrangedSubview(numericUpDownView);

            // Hidden is true when the value at ColorPath is not a BBColor, including null, or when
            // it equals BBColor.Transparent. For example, a transparent colour hides the row and
            // any other BBColor shows it. The back conversion throws, and this binding is one-way.
            var colorConverter = new GenericValueConverter(
                colorObj => !(colorObj is BBColor) || colorObj.Equals(BBColor.Transparent),
                obj => throw new NotSupportedException());
            _bindings.Add(stackView.SetOneWayBinding(nameof(NSView.Hidden), 
                pComponent.ColorPath, pComponent.SourceObject, converter: colorConverter));
            
            return stackView;
        }

        /// <summary>
        /// Generic numeric up-down. It scales the component's values by Factor, builds a new
        /// formatter on every call, and binds both the stepper and the text field to one path
        /// through that formatter. The hyperlink and image-mask builders reuse it.
        /// </summary>
        private NumericUpDownView BuildNumUpDownControl(NumUpDownDynamicPropertiesToolbarComponent pNumUpDownComponent)
        {
            NumericUpDownView numericUpDownView;
            if (!_controlCache.TryGetViewForComponent(pNumUpDownComponent, out numericUpDownView))
            {
                numericUpDownView = new NumericUpDownView();
                _controlCache.AddToCache(pNumUpDownComponent, numericUpDownView);
            }

            var stepper = numericUpDownView.Stepper;
            var textField = numericUpDownView.TextField;

            // The step is divided by Factor because the formatter below multiplies by Factor for
            // display. For example, Factor 100 and Increment 5 give a stepper step of 0.05, which
            // the text shows as a change of 5.
            stepper.Increment = pNumUpDownComponent.Increment / pNumUpDownComponent.Factor;
            stepper.ValueWraps = pNumUpDownComponent.ValueWraps;

            // Update shared formatter
            var formatter = new NSNumberFormatter
            {
                PartialStringValidationEnabled = false,
                MaximumFractionDigits = pNumUpDownComponent.Precision,
                MinimumFractionDigits = pNumUpDownComponent.Precision,
                Multiplier = pNumUpDownComponent.Factor
            };
            // Any single-digit placeholder such as {0} in StringFormat is replaced by the
            // formatter's own default positive pattern, so "{0} pt" becomes that pattern followed
            // by " pt". A format with no placeholder is copied unchanged, so its literal text
            // becomes the whole pattern.
            formatter.PositiveFormat = Regex.Replace(pNumUpDownComponent.StringFormat, @"{\d}", formatter.PositiveFormat);

            // The limits are divided by Factor in the same way as the step. For example, a maximum
            // of 100 with Factor 100 becomes 1.0 internally and is shown as 100. The cast to float
            // happens before the division, so these bounds are single precision.
            var min = (float)pNumUpDownComponent.MinimumValue / pNumUpDownComponent.Factor;
            var max = (float)pNumUpDownComponent.MaximumValue / pNumUpDownComponent.Factor;

            formatter.Minimum = (NSNumber)min;
            formatter.Maximum = (NSNumber)max;

            // Update Stepper
            stepper.MinValue = (double)min;
            stepper.MaxValue = (double)max;

            // The view's formatter is replaced only after it is fully configured. Anything that
            // reads numericUpDownView.Formatter later sees these limits and this scaling.
            numericUpDownView.Formatter = formatter;

            // Here the stepper is bound through its StringValue and the formatter-based converter,
            // not through FloatValue as in the opacity control. Stepping therefore goes through
            // the same Factor scaling as the text.
            _bindings.Add(stepper.SetTwoWayBinding(nameof(stepper.StringValue),
                pNumUpDownComponent.BindingPath,
                pNumUpDownComponent.SourceObject,
                nameof(stepper.Activated),
                new NullableDecimalAndFloatConverter(formatter)));
            _bindings.Add(CreateIsEditableBinding(stepper, pNumUpDownComponent));
            
            textField.FloatValue = stepper.FloatValue; // No idea why this is required but OK

            _bindings.Add(textField.SetTwoWayBinding(nameof(textField.StringValue),
                pNumUpDownComponent.BindingPath,
                pNumUpDownComponent.SourceObject,
                nameof(textField.EditingEnded),
                new NullableDecimalAndFloatConverter(formatter)));
            _bindings.Add(CreateIsEditableBinding(textField, pNumUpDownComponent));
            
            numericUpDownView.ToolTip = pNumUpDownComponent.ToolTipText;


            return numericUpDownView;
        }

        /// <summary>
        /// Reuses one line-style view per component. Each call attaches the options flyout, fills
        /// the dropdown from a new data source, and binds the dropdown's value, the options
        /// button's visibility and both enabled states.
        /// </summary>
        private NSStackView BuildLineStyleControl(LineStyleDynamicPropertiesToolbarComponent pLineStyleComponent)
        {
            LineStyleView lineStyleView;
            if (!_controlCache.TryGetViewForComponent(pLineStyleComponent, out lineStyleView))
            {
                lineStyleView = new LineStyleView();
                _controlCache.AddToCache(pLineStyleComponent, lineStyleView);
            }

            var lineStyleOptionsButton = lineStyleView.LineStyleOptions.BaseControl;

            // Add Flyout Line Style Options button
            Func<NSViewController> lineStyleOptionsControllerFunc =
                () => new LineStyleOptionsViewController(pLineStyleComponent);
            lineStyleView.LineStyleOptions.AddFlyoutToControl(lineStyleOptionsControllerFunc);


            // Setup Line Styles Dropdown
            var lineStyleDropdown = lineStyleView.LineStyleDropdown;

            // A new data source is built on each call from the application's appearance utility.
            // It supplies the dropdown items and, as the converter argument, maps between those
            // items and the model's value.
            var lineStyleDropdownDataSource = new LineStyleDropdownDataSource(AApplicationMac.Core.GetFactory().GetAppearanceUtility());
            lineStyleDropdown.ItemsSource = lineStyleDropdownDataSource.LineStyles;

            _bindings.Add(lineStyleDropdown.SetTwoWayBinding(nameof(lineStyleDropdown.SelectedObject),
                pLineStyleComponent.BindingPath,
                pLineStyleComponent.SourceObject,
                nameof(lineStyleDropdown.Activated),
                lineStyleDropdownDataSource));
            _bindings.Add(CreateIsEditableBinding(lineStyleDropdown, pLineStyleComponent));
            // Whether the options button shows is decided by the view's
            // LineStyleOptionsVisibilityConverter, applied to the value at LineStyleOptionsPath on
            // SourceObject.
            _bindings.Add(lineStyleOptionsButton.SetOneWayBinding(nameof(lineStyleOptionsButton.Hidden),
                               pLineStyleComponent.LineStyleOptionsPath,
                               pLineStyleComponent.SourceObject,
                               converter: lineStyleView.LineStyleOptionsVisibilityConverter));
            _bindings.Add(CreateIsEditableBinding(lineStyleOptionsButton, pLineStyleComponent));

            return lineStyleView;
        }

        /// <summary>
        /// Reuses one hatch-pattern view per component. The dropdown's item and selection bindings
        /// wait for the data source's callback, while the colour picker's bindings are added right
        /// away.
        /// </summary>
        private NSStackView BuildHatchPatternStyleControl(HatchPatternDynamicPropertiesToolbarComponent pHatchPatternComponent)
        {
            HatchPatternStyleView hatchPatternStyleView;
            if (!_controlCache.TryGetViewForComponent(pHatchPatternComponent, out hatchPatternStyleView))
            {
                hatchPatternStyleView = new HatchPatternStyleView();
                _controlCache.AddToCache(pHatchPatternComponent, hatchPatternStyleView);
            }

            // Setup Hatch Pattern Dropdown
            var hatchPatternDropdown = hatchPatternStyleView.HatchPatternStyleDropdown;
            var hatchColorPicker = hatchPatternStyleView.HatchPatternColorPicker;

            var hatchColorVisibilityConverter = new HatchPatternColorVisibiltyConverter(hatchPatternDropdown);
            // The data source reports back through this callback. Only then are the item,
            // selection and colour-visibility bindings created, and that work is sent to the main
            // thread because it touches AppKit views.
            var hatchPatternDropdownDataSource = new HatchPatternDropdownDataSource(AApplicationMac.Core.HatchSetManager, (dataSource) =>
            {
                MainThreadInvoker.ExecuteInvokeOnMainThread(() => 
                {
                    _bindings.Add(hatchPatternDropdown.SetOneWayBinding(nameof(hatchPatternDropdown.ItemsSource), 
                        nameof(dataSource.HatchPatterns), dataSource));
                    _bindings.Add(hatchPatternDropdown.SetTwoWayBinding(nameof(hatchPatternDropdown.SelectedObject),
                        pHatchPatternComponent.BindingPath,
                        pHatchPatternComponent.SourceObject,
                        nameof(hatchPatternDropdown.Activated),
                        dataSource));
                    // Sets the picker's hidden state once from the converter, so it is correct
                    // right away. It then binds Hidden to the selected item's Name on the
                    // dropdown, so later selections update it.
                    hatchColorPicker.Hidden = hatchColorVisibilityConverter.ColorHidden();
                    _bindings.Add(hatchColorPicker.SetOneWayBinding(nameof(hatchColorPicker.Hidden),
                        $"{nameof(hatchPatternDropdown.SelectedObject)}.{nameof(HatchPatternItem.Name)}",
                        hatchPatternDropdown,
                        converter: hatchColorVisibilityConverter));
                });
            });
            hatchPatternDropdown.DataSource = hatchPatternDropdownDataSource;


            // Starts the picker on red, so it shows a colour until the two-way binding to
            // ColorPath supplies the model's value.
            hatchColorPicker.SelectedColor = DefaultColors.Singleton.Red;
            _bindings.Add(CreateIsEditableBinding(hatchPatternDropdown, pHatchPatternComponent));
            _bindings.Add(hatchColorPicker.SetTwoWayBinding(nameof(hatchColorPicker.SelectedColor),
                pHatchPatternComponent.ColorPath,
                pHatchPatternComponent.SourceObject,
                nameof(hatchColorPicker.ColorSelected),
                new ColorConverter()));
            _bindings.Add(CreateIsEditableBinding(hatchColorPicker, pHatchPatternComponent));


            return hatchPatternStyleView;
        }

        /// <summary>
        /// A toggle button: ShowsSelection is on and State is bound two-way through a nullable-bool
        /// converter. The button reflects the model, and a click writes the new state back on
        /// Activated.
        /// </summary>
        private BBStyledIconButton BuildHighlightControl(HighlightDynamicPropertiesToolbarComponent pHighlightComponent)
        {
            InvertibleIconButton highlightButton;
            if (!_controlCache.TryGetViewForComponent(pHighlightComponent, out highlightButton))
            {
                highlightButton = new InvertibleIconButton(new ThemedIcon(ResourcesMac.IconHighlighter_Dark, ResourcesMac.IconHighlighter_Light));
                highlightButton.ShowsSelection = true;
                highlightButton.ShowsLayerBorder = true;
                highlightButton.ToolTip = pHighlightComponent.ToolTipText;
                highlightButton.ButtonSize = DPT_BUTTON_SIZE;
                _controlCache.AddToCache(pHighlightComponent, highlightButton);
            }

            _bindings.Add(highlightButton.SetTwoWayBinding(nameof(highlightButton.State),
                pHighlightComponent.BindingPath,
                pHighlightComponent.SourceObject,
                nameof(highlightButton.Activated),
                new NullableBoolCellStateConverter()));
            _bindings.Add(CreateIsEditableBinding(highlightButton, pHighlightComponent));

            return highlightButton;
        }

        /// <summary>
        /// Reuses one line-endings view per component. It binds the end style and scale, plus the
        /// start style and scale when ShowStart is set, and a fill colour whose visibility depends
        /// on the selected styles.
        /// </summary>
        private NSView BuildLineEndingControl(LineEndingsDynamicPropertiesToolbarComponent pLineEndingsComponent)
        {
            LineEndingsView lineEndingsView;
            if (!_controlCache.TryGetViewForComponent(pLineEndingsComponent, out lineEndingsView))
            {
                lineEndingsView = new LineEndingsView();
                _controlCache.AddToCache(pLineEndingsComponent, lineEndingsView);
            }

            // The start controls are shown or hidden up front from ShowStart. Their bindings are
            // added only when ShowStart is true, so a hidden start section gets no bindings at
            // all.
            lineEndingsView.ToggleStartLineEndingVisibility(pLineEndingsComponent.ShowStart);

            if (pLineEndingsComponent.ShowStart)
            {
                LineStartEndStyleDropdownButton lineStartStyleDropdown = lineEndingsView.LineStartStyleDropdown;
                BindToLineEndingStylesDropdownButton(lineStartStyleDropdown, true, pLineEndingsComponent.StartStyleTypePath,
                    pLineEndingsComponent.SourceObject);
                _bindings.Add(CreateIsEditableBinding(lineStartStyleDropdown, pLineEndingsComponent));

                var lineStartScaleDropdown = lineEndingsView.LineStartScaleDropdown;
                BindToLineEndingScaleDropdownButton(lineStartScaleDropdown, pLineEndingsComponent.StartStyleScalePath,
                    pLineEndingsComponent.StartStyleTypePath, pLineEndingsComponent.ItemsSource, pLineEndingsComponent.SourceObject);
                _bindings.Add(CreateIsEditableBinding(lineStartScaleDropdown, pLineEndingsComponent));
            }

            var lineEndStyleDropdown = lineEndingsView.LineEndStyleDropdown;
            BindToLineEndingStylesDropdownButton(lineEndStyleDropdown, false, pLineEndingsComponent.EndStyleTypePath,
                pLineEndingsComponent.SourceObject);
            _bindings.Add(CreateIsEditableBinding(lineEndStyleDropdown, pLineEndingsComponent));

            var lineEndScaleDropdown = lineEndingsView.LineEndScaleDropdown;
            BindToLineEndingScaleDropdownButton(lineEndScaleDropdown, pLineEndingsComponent.EndStyleScalePath,
                pLineEndingsComponent.EndStyleTypePath, pLineEndingsComponent.ItemsSource, pLineEndingsComponent.SourceObject);
            _bindings.Add(CreateIsEditableBinding(lineEndScaleDropdown, pLineEndingsComponent));

            // The fill picker starts at Clear before its two-way binding to FillColorPath takes
            // over.
            var fillColorPickerButton = lineEndingsView.FillColorPickerButton;
            fillColorPickerButton.SelectedColor = DefaultColors.Singleton.Clear;
            _bindings.Add(fillColorPickerButton.SetTwoWayBinding(nameof(fillColorPickerButton.SelectedColor),
                pLineEndingsComponent.FillColorPath,
                pLineEndingsComponent.SourceObject,
                nameof(fillColorPickerButton.ColorSelected),
                new ColorConverter()));
            _bindings.Add(CreateIsEditableBinding(fillColorPickerButton, pLineEndingsComponent));

            // Bind to Line Endings Hidden
            if (pLineEndingsComponent.ShowStart)
            {
                var lineStartStyleDropdown = lineEndingsView.LineStartStyleDropdown;
                // The fill colour's visibility is bound to the HasFill of the selected start style
                // here, and again below to the HasFill of the selected end style, both through the
                // view's FillColorVisibilityConverter. When ShowStart is false, only the end-style
                // binding exists.
                _bindings.Add(fillColorPickerButton.SetOneWayBinding(nameof(fillColorPickerButton.Hidden),
                    $"{nameof(lineStartStyleDropdown.SelectedObject)}.{nameof(Dock.Properties.LineStartEndStyleDropdownListItem.HasFill)}",
                    lineStartStyleDropdown,
                    converter: lineEndingsView.FillColorVisibilityConverter));
            }

            _bindings.Add(fillColorPickerButton.SetOneWayBinding(nameof(fillColorPickerButton.Hidden),
                $"{nameof(lineEndStyleDropdown.SelectedObject)}.{nameof(Dock.Properties.LineStartEndStyleDropdownListItem.HasFill)}",
                lineEndStyleDropdown,
                converter: lineEndingsView.FillColorVisibilityConverter));

            return lineEndingsView;
        }

        /// <summary>
        /// Stand-alone style dropdown for one line end. IsStart decides whether it lists start or
        /// end styles.
        /// </summary>
        private LineStartEndStyleDropdownButton BuildLineEndingStyleControl(LineEndingStyleDynamicPropertiesToolbarComponent pLineEndingStyleComponent)
        {
            LineStartEndStyleDropdownButton lineEndingStyleDropdown;
            if (!_controlCache.TryGetViewForComponent(pLineEndingStyleComponent, out lineEndingStyleDropdown))
            {
                lineEndingStyleDropdown = new LineStartEndStyleDropdownButton();
                _controlCache.AddToCache(pLineEndingStyleComponent, lineEndingStyleDropdown);
            }
            BindToLineEndingStylesDropdownButton(lineEndingStyleDropdown, pLineEndingStyleComponent.IsStart, pLineEndingStyleComponent.BindingPath, 
                pLineEndingStyleComponent.SourceObject);
            lineEndingStyleDropdown.ToolTip = pLineEndingStyleComponent.ToolTipText;
            _bindings.Add(CreateIsEditableBinding(lineEndingStyleDropdown, pLineEndingStyleComponent));
            return lineEndingStyleDropdown;
        }

        /// <summary>
        /// Stand-alone scale dropdown. It is hidden whenever the ending type at EndingTypePath is
        /// Default or missing.
        /// </summary>
        private BBStyledDropdownButtonDefault BuildLineEndingScaleControl(LineEndingScaleDynamicPropertiesToolbarComponent pLineEndingScaleComponent)
        {
            BBStyledDropdownButtonDefault button;
            if (!_controlCache.TryGetViewForComponent(pLineEndingScaleComponent, out button))
            {
                button = new BBStyledDropdownButtonDefault();
                _controlCache.AddToCache(pLineEndingScaleComponent, button);
            }
            BindToLineEndingScaleDropdownButton(button, pLineEndingScaleComponent.BindingPath,
                pLineEndingScaleComponent.EndingTypePath, pLineEndingScaleComponent.ItemsSource, pLineEndingScaleComponent.SourceObject);
            button.ToolTip = pLineEndingScaleComponent.ToolTipText;
            _bindings.Add(CreateIsEditableBinding(button, pLineEndingScaleComponent));

            return button;
        }

        /// <summary>
        /// Each call creates its own data source with the start/end flag. It binds the dropdown's
        /// items to that source's LineEndingStyles and uses the source as the converter for the
        /// two-way selection, so the start and end dropdowns never share a source.
        /// </summary>
        private void BindToLineEndingStylesDropdownButton(LineStartEndStyleDropdownButton pDropdownButton,
            bool pIsStart, string pBindingPath, object pSourceObject)
        {
            var dropdownButton = pDropdownButton;
            var dataSource =
                new LineStartEndStyleDropdownDataSource(AApplicationMac.Core.GetFactory().GetAppearanceUtility(), pIsStart);

            _bindings.Add(dropdownButton.SetOneWayBinding(nameof(dropdownButton.ItemsSource),
                nameof(dataSource.LineEndingStyles), dataSource));

            _bindings.Add(dropdownButton.SetTwoWayBinding(nameof(dropdownButton.SelectedObject),
                pBindingPath, pSourceObject,
                nameof(dropdownButton.Activated), dataSource));
        }

        /// <summary>
        /// Fills a scale dropdown from a list of doubles, binds its selection two-way to
        /// pBindingPath, and ties its visibility to the ending type at pEndingTypePath.
        /// </summary>
        private void BindToLineEndingScaleDropdownButton(BBStyledDropdownButtonDefault plineEndingScaleDropdown,
            string pBindingPath, string pEndingTypePath, List<double> pItemsSource, object pSourceObject)
        {
            // Returns true, meaning hidden, when the ending type is null or LineEndEnum.Default.
            // For example, a Default ending hides the scale dropdown and any other ending shows
            // it. The back conversion throws, and the binding that uses it is one-way.
            var visibilityConverter = new GenericValueConverter((lineEndEnuValue) =>
            {
                return lineEndEnuValue == null
                    ? true
                    : (LineEndEnum)lineEndEnuValue == LineEndEnum.Default;
            }, val => throw new NotSupportedException());

            var lineEndingScaleDropdown = plineEndingScaleDropdown;
            // Scale values are converted to display strings with the same converter type that the
            // selection binding uses, so list entries and the bound selection share one text form.
            lineEndingScaleDropdown.ItemsSource = pItemsSource.ConvertAll(LineEndingScaleConverter.ConvertScaleToString);
            _bindings.Add(lineEndingScaleDropdown.SetTwoWayBinding(nameof(lineEndingScaleDropdown.SelectedObject),
                pBindingPath,
                pSourceObject,
                nameof(lineEndingScaleDropdown.Activated),
                new LineEndingScaleConverter()));
            _bindings.Add(lineEndingScaleDropdown.SetOneWayBinding(
                nameof(lineEndingScaleDropdown.Hidden),
                pEndingTypePath,
                pSourceObject,
                converter: visibilityConverter));
        }

        /// <summary>
        /// Reuses a flyout button titled with the localized style string. The flyout content and
        /// the edit binding are attached on every call, and a visibility binding is added when the
        /// component has a path for it.
        /// </summary>
        private NSView BuildSimpleFontStyleControl(SimpleFontStyleDynamicPropertiesToolbarComponent pFontComponent)
        {
            FlyoutControl flyoutFontControl;
            if (!_controlCache.TryGetViewForComponent(pFontComponent, out flyoutFontControl))
            {
                flyoutFontControl = new FlyoutControl(
                    new BBStyledButton
                    { 
                        Title = CoreLocBind.Strings.StrStyle, 
                        ToolTip = pFontComponent.ToolTipText
                    });
                _controlCache.AddToCache(pFontComponent, flyoutFontControl);
            }
            Func<NSViewController> controllerFunc = () => new FontStyleViewController(pFontComponent);

            flyoutFontControl.AddFlyoutToControl(controllerFunc);
            _bindings.Add(CreateIsEditableBinding(flyoutFontControl.BaseControl, pFontComponent.CanEditPath, 
                                pFontComponent.CanEditSource));

            // If we have a binding path for Hidden then use it
            if (pFontComponent.IsVisiblePath != null)
            {
                // The negated flag drives Hidden, so a visible value of false hides the button.
                _bindings.Add(
                    flyoutFontControl.BaseControl.SetBinding(
                        nameof(NSView.Hidden),
                        pFontComponent.IsVisiblePath,
                        pFontComponent.SourceObject,
                        null,
                        default(BindingMode),
                        new BoolNegationConverter()));
            }

            return flyoutFontControl.BaseControl;
        }

        /// <summary>
        /// Same pattern as the simple style button, but with the complex controller and without a
        /// visibility binding. The title and tooltip are fixed when the button is created.
        /// </summary>
        private NSView BuildComplexFontStyleControl(ComplexFontStyleDynamicPropertiesToolbarComponent pFontComponent)
        {
            FlyoutControl flyoutFontControl;
            if (!_controlCache.TryGetViewForComponent(pFontComponent, out flyoutFontControl))
            {
                flyoutFontControl = new FlyoutControl(
                    new BBStyledButton 
                    { 
                        Title = CoreLocBind.Strings.StrStyle, 
                        ToolTip = pFontComponent.ToolTipText
                    });
                _controlCache.AddToCache(pFontComponent, flyoutFontControl);
            }

            Func<NSViewController> controllerFunc = () => new ComplexFontStyleViewController(pFontComponent);

            flyoutFontControl.AddFlyoutToControl(controllerFunc);
            _bindings.Add(CreateIsEditableBinding(flyoutFontControl.BaseControl, pFontComponent.CanEditPath,
                                pFontComponent.CanEditSource));

            return flyoutFontControl.BaseControl;
        }

        /// <summary>
        /// Builds a self-contained view with its own view model, made from the feature manager and
        /// the application's Studio view model. No bindings are added here, so a cached view is
        /// returned as it is.
        /// </summary>
        private NSView BuildFileAccessControl(FileAccessDynamicPropertiesToolbarComponent pFileAccessComponent)
        {
            NSView fileAccessView;
            if (!_controlCache.TryGetViewForComponent(pFileAccessComponent, out fileAccessView))
            {
                fileAccessView = new FileAccessDynamicPropertiesToolbarView(
                    new FileAccessDynamicPropertiesToolbarViewModel(_featureManager, AApplicationMac.Core.StudioViewModel));
                _controlCache.AddToCache(pFileAccessComponent, fileAccessView);
            }

            return fileAccessView;
        }

        /// <summary>
        /// Reuses a flyout icon button per component. Each call re-fetches the toolchest data
        /// source and the two markup features for the flyout, and then sets the icon and tooltip
        /// from either a binding or fixed values.
        /// </summary>
        private NSView BuildSubjectLayerFlyoutControl(SubjectLayerFlyoutDynamicPropertiesToolbarComponent pSubjectLayerComponent)
        {
            // The image is computed on every call, even when the button comes from the cache, so
            // the non-highlighter branch can reset the icon to the current component's image type.
            var primaryImage = SubjectLayerFlyoutIconManager.GetFlyoutImage(pSubjectLayerComponent.ImageType);

            FlyoutControl subjectLayerControl;
            if (!_controlCache.TryGetViewForComponent(pSubjectLayerComponent, out subjectLayerControl))
            {
                subjectLayerControl = new FlyoutControl(new InvertibleIconButton(primaryImage)
                {
                    ShowsLayerBorder = true,
                    ShowsSelection = false,
                    ButtonSize = DPT_BUTTON_SIZE,
                });
                _controlCache.AddToCache(pSubjectLayerComponent, subjectLayerControl);
            }

            var layerButton = subjectLayerControl.BaseControl as InvertibleIconButton;

            // The toolchest data source and both features are fetched on each call and captured by
            // the controller delegate. The delegate reads their commands when it builds the
            // controller.
            var addToToolchestDataSource = new AddToToolchestDataSource(AApplicationMac.Core.ToolChest.ToolSets);

            var setAsDefaultFeature = _featureManager["Markup.SetAsDefault"] as MarkupSetAsDefaultFeature;
            var addToToolchestFeature = _featureManager["Markup.AddToToolchest"] as MarkupAddToToolchestFeature;

            Func<NSViewController> controllerFunc = () =>
                new SubjectLayerViewController(pSubjectLayerComponent, addToToolchestDataSource,
                    addToToolchestFeature.AddToToolchestCommand, setAsDefaultFeature.SetAsDefaultCommand);

            subjectLayerControl.AddFlyoutToControl(controllerFunc);

            // We need to bind to the SubjectSource here specifically for highlighter
            if (pSubjectLayerComponent.ImageType == SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Highlighter)
            {
                // For the highlighter, both the icon and the tooltip follow the "Highlight"
                // property on SourceObject through one AnnotationInkConverter instance. That
                // converter decides what each target receives.
                var converter = new AnnotationInkConverter();

                _bindings.Add(layerButton.SetOneWayBinding(nameof(layerButton.Icon), "Highlight",
                    pSubjectLayerComponent.SourceObject, converter: converter));
                _bindings.Add(layerButton.SetOneWayBinding(nameof(NSView.ToolTip), "Highlight",
                    pSubjectLayerComponent.SourceObject, converter: converter));
            }
            else
            {
                // Other image types get a fixed icon and tooltip, which overwrite whatever a
                // cached button showed before.
                layerButton.Icon = primaryImage;
                layerButton.ToolTip = pSubjectLayerComponent.ToolTipText;
            }

            _bindings.Add(CreateIsEditableBinding(subjectLayerControl.BaseControl, pSubjectLayerComponent));

            return subjectLayerControl.BaseControl;
        }

        /// <summary>
        /// Reuses a multi-select icon button with a flyout. The flyout controller and the edit
        /// binding are renewed on every call.
        /// </summary>
        private NSView BuildMultiSelectSubjectInfoControl(MultiSelectInfoDynamicPropertiesToolbarComponent pMultiSelectInfoComponent)
        {
            FlyoutControl multiSelectInfoControl;
            if (!_controlCache.TryGetViewForComponent(pMultiSelectInfoComponent, out multiSelectInfoControl))
            {
                var multiSelectButton = new InvertibleIconButton(new ThemedIcon(ResourcesMac.IconMultiSelect_Dark, ResourcesMac.IconMultiSelect_Light))
                {
                    ShowsLayerBorder = true,
                    ShowsSelection = false,
                    ButtonSize = DPT_BUTTON_SIZE,
                };

                multiSelectInfoControl = new FlyoutControl(multiSelectButton);
                _controlCache.AddToCache(pMultiSelectInfoComponent, multiSelectInfoControl);
            }

            Func<NSViewController> controllerFunc = () => new MultiSelectInfoViewController(pMultiSelectInfoComponent);
            multiSelectInfoControl.AddFlyoutToControl(controllerFunc);

            _bindings.Add(CreateIsEditableBinding(multiSelectInfoControl.BaseControl, pMultiSelectInfoComponent));

            return multiSelectInfoControl.BaseControl;
        }

        /// <summary>
        /// Like the subject layer flyout but without the highlighter branch. The icon is reset to
        /// the current image type on every call; the tooltip is not set in this builder.
        /// </summary>
        private NSView BuildSubjectLabelLayerFlyoutControl(SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent pSubjectLabelLayerComponent)
        {
            var primaryImage = SubjectLayerFlyoutIconManager.GetFlyoutImage(pSubjectLabelLayerComponent.ImageType);
            
            FlyoutControl subjectMeasurementLayerControl;
            if (!_controlCache.TryGetViewForComponent(pSubjectLabelLayerComponent, out subjectMeasurementLayerControl))
            {
                var subjectMeasurementLayerButton = new InvertibleIconButton(primaryImage)
                {
                    ShowsLayerBorder = true,
                    ShowsSelection = false,
                    ButtonSize = DPT_BUTTON_SIZE
                };

                subjectMeasurementLayerControl = new FlyoutControl(subjectMeasurementLayerButton);
                _controlCache.AddToCache(pSubjectLabelLayerComponent, subjectMeasurementLayerControl);
            }

            var subjectMeasurementButton = subjectMeasurementLayerControl.BaseControl as InvertibleIconButton;

            subjectMeasurementButton.Icon = primaryImage;

            var addToToolchestDataSource = new AddToToolchestDataSource(AApplicationMac.Core.ToolChest.ToolSets);

            var addToToolchestFeature = _featureManager["Markup.AddToToolchest"] as MarkupAddToToolchestFeature;
            var setAsDefaultFeature = _featureManager["Markup.SetAsDefault"] as MarkupSetAsDefaultFeature;

            Func<NSViewController> controllerFunc = () => new SubjectLabelLayerViewController(pSubjectLabelLayerComponent, addToToolchestDataSource,
                        addToToolchestFeature.AddToToolchestCommand, setAsDefaultFeature.SetAsDefaultCommand);

            subjectMeasurementLayerControl.AddFlyoutToControl(controllerFunc);

            _bindings.Add(CreateIsEditableBinding(subjectMeasurementLayerControl.BaseControl, pSubjectLabelLayerComponent));

            return subjectMeasurementLayerControl.BaseControl;
        }

        /// <summary>
        /// Same structure as the subject label flyout, with the type-description controller
        /// receiving the same toolchest source and commands.
        /// </summary>
        private NSView BuildTypeDescriptionLayerControl(TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent pComponent)
        {
            var primaryImage = SubjectLayerFlyoutIconManager.GetFlyoutImage(pComponent.ImageType);

            FlyoutControl typeDescriptionLayerControl;
            if (!_controlCache.TryGetViewForComponent(pComponent, out typeDescriptionLayerControl))
            {
                typeDescriptionLayerControl = new FlyoutControl(new InvertibleIconButton(primaryImage)
                {
                    ShowsLayerBorder = true,
                    ShowsSelection = false,
                    ButtonSize = DPT_BUTTON_SIZE
                });
                _controlCache.AddToCache(pComponent, typeDescriptionLayerControl);
            }

            var addToToolchestDataSource = new AddToToolchestDataSource(AApplicationMac.Core.ToolChest.ToolSets);

            var addToToolchestFeature = _featureManager["Markup.AddToToolchest"] as MarkupAddToToolchestFeature;
            var setAsDefaultFeature = _featureManager["Markup.SetAsDefault"] as MarkupSetAsDefaultFeature;

            Func<NSViewController> controllerFunc = () => new TypeDescriptionLayerViewController(pComponent, addToToolchestDataSource,
                addToToolchestFeature.AddToToolchestCommand, setAsDefaultFeature.SetAsDefaultCommand);

            typeDescriptionLayerControl.AddFlyoutToControl(controllerFunc);

            _bindings.Add(CreateIsEditableBinding(typeDescriptionLayerControl.BaseControl, pComponent));

            return typeDescriptionLayerControl.BaseControl;
        }

        /// <summary>
        /// Reuses one checkbox per component. It binds the checked state two-way, binds the title
        /// one-way, and binds the enabled state to the edit flag.
        /// </summary>
        private BBStyledCheckbox BuildCheckboxControl(CheckBoxDynamicPropertiesToolbarComponent pCheckboxComponent)
        {
            BBStyledCheckbox checkbox;
            if (!_controlCache.TryGetViewForComponent(pCheckboxComponent, out checkbox))
            {
                checkbox = new BBStyledCheckbox();
                _controlCache.AddToCache(pCheckboxComponent, checkbox);
            }
            // CheckBoxConverter maps between the model's value at BindingPath and the checkbox
            // State. A click pushes the new state back on Activated.
            _bindings.Add(checkbox.SetTwoWayBinding(nameof(checkbox.State), pCheckboxComponent.BindingPath, 
                pCheckboxComponent.SourceObject, nameof(checkbox.Activated), converter: new CheckBoxConverter()));
            // The title follows DisplayText on the component itself, not on SourceObject.
            _bindings.Add(checkbox.SetOneWayBinding(nameof(checkbox.Title), nameof(pCheckboxComponent.DisplayText), 
                pCheckboxComponent));

            // A null tooltip leaves in place whatever tooltip a cached checkbox already had.
            if(pCheckboxComponent.ToolTipText != null)
            {
                checkbox.ToolTip = pCheckboxComponent.ToolTipText;
            }

            _bindings.Add(CreateIsEditableBinding(checkbox, pCheckboxComponent));

            return checkbox;
        }

        /// <summary>
        /// A toggle icon button like the highlighter. Its State is bound two-way through a
        /// nullable-bool converter, and the tooltip is refreshed on every call.
        /// </summary>
        private InvertibleIconButton BuildShowSegmentsControl(ShowSegmentsDynamicPropertiesToolbarComponent pShowSegmentsComponent)
        {
            InvertibleIconButton showSegmentsButton;
            if (!_controlCache.TryGetViewForComponent(pShowSegmentsComponent, out showSegmentsButton))
            {
                showSegmentsButton = new InvertibleIconButton(new ThemedIcon(ResourcesMac.IconMeasureShowSegments_Dark, 
                    ResourcesMac.IconMeasureShowSegments_Light));
                showSegmentsButton.ShowsSelection = true;
                showSegmentsButton.ShowsLayerBorder = true;
                showSegmentsButton.ButtonSize = DPT_BUTTON_SIZE;
                _controlCache.AddToCache(pShowSegmentsComponent, showSegmentsButton);
            }
            _bindings.Add(showSegmentsButton.SetTwoWayBinding(nameof(showSegmentsButton.State),
                pShowSegmentsComponent.BindingPath,
                pShowSegmentsComponent.SourceObject,
                nameof(showSegmentsButton.Activated),
                new NullableBoolCellStateConverter()));

            showSegmentsButton.ToolTip = pShowSegmentsComponent.ToolTipText;
            _bindings.Add(CreateIsEditableBinding(showSegmentsButton, pShowSegmentsComponent));

            return showSegmentsButton;
        }

        /// <summary>
        /// Reuses a font-size dropdown. Its selection is bound two-way through the dropdown's own
        /// number formatter, and its enabled state depends either on auto-size and edit permission
        /// together or on edit permission alone.
        /// </summary>
        private NSPopUpButton BuildFontSizeControl(FontSizeDynamicToolbarComponent pFontSizeComponent)
        {
            FontSizeDropdownButton fontDropdownButton;
            if (!_controlCache.TryGetViewForComponent(pFontSizeComponent, out fontDropdownButton))
            {
                fontDropdownButton = new FontSizeDropdownButton();
                // The size list is converted to strings only when the dropdown is created. A
                // cached dropdown keeps the list from the first component it was built for.
                fontDropdownButton.ItemsSource = pFontSizeComponent.ItemsSource.ConvertAll(f => f.ToString());
                _controlCache.AddToCache(pFontSizeComponent, fontDropdownButton);
            }
            var formatter = fontDropdownButton.NumberFormatter;

            // The selected string and the model's number are converted through the dropdown's
            // NumberFormatter, so the displayed sizes and the stored values share its formatting.
            _bindings.Add(fontDropdownButton.SetTwoWayBinding(nameof(fontDropdownButton.SelectedObject), pFontSizeComponent.BindingPath,
                pFontSizeComponent.SourceObject,
                nameof(fontDropdownButton.Activated), new NullableDecimalAndFloatConverter(formatter)));

            // When an auto-size source and path both exist, Enabled depends on two properties that
            // may live on different objects. Enabled is therefore bound twice, once per source,
            // with one converter that holds both checks, so a change on either source gives the
            // converter a chance to recompute.
            if (pFontSizeComponent.AutoSizeSource != null && pFontSizeComponent.IsAutoSizePath != null)
            {
                // Reads the auto-size flag by reflection from the property named by
                // IsAutoSizePath. It returns true when that property is missing, its value is
                // null, or its value is false; for example, auto-size switched on gives false.
                Func<bool> lambdaIsAutoSize = () =>
                {
                    object lambdaIsAutoValueObj = pFontSizeComponent.AutoSizeSource.GetType()
                                                                    .GetProperty(pFontSizeComponent.IsAutoSizePath)?.GetValue(pFontSizeComponent.AutoSizeSource);
                    return lambdaIsAutoValueObj == null ||
                           !((bool) lambdaIsAutoValueObj);
                };

                // Reads the edit permission by reflection from the property named by CanEditPath
                // on CanEditSource and casts the result straight to bool.
                Func<bool> lambdaCanEditCommentCommand = () =>
                {
                    var canEditCommand = (bool)(pFontSizeComponent.CanEditSource.GetType()
                        .GetProperty(pFontSizeComponent.CanEditPath)?.GetValue(pFontSizeComponent.CanEditSource));
                    return canEditCommand;
                };
                var converter =
                    new MultiBooleanAndConverter(lambdaIsAutoSize, lambdaCanEditCommentCommand);

                _bindings.Add(fontDropdownButton.SetOneWayBinding(
                    nameof(fontDropdownButton.Enabled), pFontSizeComponent.IsAutoSizePath,
                    pFontSizeComponent.AutoSizeSource, converter: converter));
                _bindings.Add(fontDropdownButton.SetOneWayBinding(
                    nameof(fontDropdownButton.Enabled), pFontSizeComponent.CanEditPath,
                    pFontSizeComponent.CanEditSource, converter: converter));
            }
            else
            {
                // Without auto-size information, only the edit permission drives Enabled.
                _bindings.Add(CreateIsEditableBinding(fontDropdownButton, pFontSizeComponent.CanEditPath,
                    pFontSizeComponent.CanEditSource));
            }
            
            fontDropdownButton.ToolTip = pFontSizeComponent.ToolTipText;

            return fontDropdownButton;
        }

        /// <summary>
        /// Reuses a font dropdown whose font list is loaded from the appearance utility only on
        /// creation. The dropdown itself is passed as the converter for its selection binding,
        /// mapping between its items and the model's value.
        /// </summary>
        private NSPopUpButton BuildFontPickerControl(FontPickerDynamicPropertiesToolbarComponent pFontPickerComponent)
        {
            BBRenderedFontDropdown fontDropdownButton;
            if (!_controlCache.TryGetViewForComponent(pFontPickerComponent, out fontDropdownButton))
            {
                var appearanceUtil = AApplicationMac.Core.GetFactory().GetAppearanceUtility();
                fontDropdownButton = new BBRenderedFontDropdown();
                var dataSource = new FontPickerDataSource(appearanceUtil);
                fontDropdownButton.ItemsSource = dataSource.Fonts;

                _controlCache.AddToCache(pFontPickerComponent, fontDropdownButton);
            }

            _bindings.Add(fontDropdownButton.SetTwoWayBinding(nameof(fontDropdownButton.SelectedObject), pFontPickerComponent.BindingPath, 
                pFontPickerComponent.SourceObject,
                nameof(fontDropdownButton.Activated), fontDropdownButton));

            _bindings.Add(CreateIsEditableBinding(fontDropdownButton, pFontPickerComponent.CanEditPath, 
                pFontPickerComponent.CanEditSource));
            return fontDropdownButton;
        }

        /// <summary>
        /// Reuses a caption icon button with a flyout. The controller, the tooltip and the edit
        /// binding are refreshed from the current component on every call.
        /// </summary>
        private NSView BuildCaptionFlyoutControl(CaptionFlyoutDynamicPropertiesToolbarComponent pCaptionComponent)
        {
            FlyoutControl captionDropdown;
            if (!_controlCache.TryGetViewForComponent(pCaptionComponent, out captionDropdown))
            {
                captionDropdown = new FlyoutControl(new InvertibleIconButton(new ThemedIcon(ResourcesMac.IconMeasureCaption_Dark, 
                    ResourcesMac.IconMeasureCaption_Light))
                {
                    ShowsLayerBorder = true,
                    ShowsSelection = false,
                    ButtonSize = DPT_BUTTON_SIZE,
                });
                _controlCache.AddToCache(pCaptionComponent, captionDropdown);
            }

            Func<NSViewController> controllerFunc = () => new CaptionOptionsViewController(pCaptionComponent);
            captionDropdown.AddFlyoutToControl(controllerFunc);
            // The tooltip is set on the flyout wrapper on every call, using the current
            // component's text.
            captionDropdown.ToolTip = pCaptionComponent.ToolTipText;
            _bindings.Add(CreateIsEditableBinding(captionDropdown.BaseControl, pCaptionComponent));
            return captionDropdown.BaseControl;
        }

        /// <summary>
        /// Builds a composite hyperlink style view once per component, including a line-weight
        /// up-down made by the generic numeric builder. On each call it then refreshes the style
        /// items and binds style, colour, colour visibility and line thickness to SourceObject.
        /// </summary>
        private NSView BuildHyperlinkStyleControl(HyperlinkStyleDynamicPropertiesToolbarComponent pComponent)
        {
            HyperlinkStyleView hyperlinkView;
            if (!_controlCache.TryGetViewForComponent(pComponent, out hyperlinkView))
            {
                // The up-down gets its own component aimed at LineWeightPath on the same source.
                // In the language's decimal constructor, new decimal(1, 0, 0, false, 2) is 1
                // scaled by two decimal places, that is 0.01. The bindings made inside this call
                // are recorded only when the view is first created.
                var lineWeightUpDown = BuildNumUpDownControl(new NumUpDownDynamicPropertiesToolbarComponent(pComponent.SourceObject,
                    pComponent.LineWeightPath, CoreLocBind.Strings.StrLineWeight, pComponent.CanEditPath,
                    new decimal(1, 0, 0, false, 2), new decimal(12), 0.25, false, 2,
                    pComponent.TransactionManager, "{0} pt", 1));
                hyperlinkView = new HyperlinkStyleView(lineWeightUpDown, _batchAnnotationManager, _activeDocumentContextGetter);
                _controlCache.AddToCache(pComponent, hyperlinkView);
            }

            var hyperlinkStyleDropdown = hyperlinkView.HyperlinkStyleDropdown;
            // Each enum value in Items is turned into its display string by the view's converter
            // in the current UI culture. The same converter serves the two-way selection binding,
            // so the items and the selection match.
            hyperlinkStyleDropdown.ItemsSource = pComponent.Items.Select(enu => hyperlinkView.HyperlinkStyleConverter.Convert(enu, typeof(string), null, CultureInfo.CurrentUICulture));
            _bindings.Add(hyperlinkStyleDropdown.SetTwoWayBinding(nameof(hyperlinkStyleDropdown.SelectedObject),
                pComponent.StylePath,
                pComponent.SourceObject,
                nameof(hyperlinkStyleDropdown.Activated),
                hyperlinkView.HyperlinkStyleConverter));

            var hyperlinkColorPicker = hyperlinkView.HyperlinkColorPicker;

            _bindings.Add(hyperlinkColorPicker.SetTwoWayBinding(nameof(hyperlinkColorPicker.SelectedColor),
                pComponent.ColorPath,
                pComponent.SourceObject,
                nameof(hyperlinkColorPicker.ColorSelected),
                new ColorConverter()));
            
            
            // The colour picker is hidden only when the style at StylePath is Invisible.
            var converter = new ViewHiddenConverter<HyperlinkStyleEnum>(enu => enu == HyperlinkStyleEnum.Invisible );
            _bindings.Add(hyperlinkColorPicker.SetOneWayBinding(nameof(hyperlinkColorPicker.Hidden),
                pComponent.StylePath,
                pComponent.SourceObject,
                converter: converter));

            #region Line Thickness
            // One converter built from the thickness view's formatter is shared by the text-field
            // binding and the stepper binding, so both format and parse LineWeightPath the same
            // way.
            var lineThicknessUpDown = hyperlinkView.HyperlinkLineThicknessUpDown;
            var lineThicknessConverter = new NullableDecimalAndFloatConverter(lineThicknessUpDown.Formatter);

            // Whether the thickness control shows is decided by the view's
            // LineThicknessHiddenConverter, applied to the same style value.
            _bindings.Add(lineThicknessUpDown.SetOneWayBinding(nameof(lineThicknessUpDown.Hidden),
                pComponent.StylePath,
                pComponent.SourceObject,
                converter: hyperlinkView.LineThicknessHiddenConverter));

            _bindings.Add(lineThicknessUpDown.TextField.SetTwoWayBinding(nameof(lineThicknessUpDown.TextField.StringValue),
                pComponent.LineWeightPath,
                pComponent.SourceObject,
                nameof(lineThicknessUpDown.TextField.EditingEnded),
                lineThicknessConverter));

            _bindings.Add(lineThicknessUpDown.Stepper.SetTwoWayBinding(nameof(lineThicknessUpDown.Stepper.StringValue),
                pComponent.LineWeightPath,
                pComponent.SourceObject,
                nameof(lineThicknessUpDown.Stepper.Activated),
                lineThicknessConverter));
            #endregion

            // A null tooltip becomes an empty string before it is assigned.
            hyperlinkView.ToolTip = pComponent.ToolTipText ?? string.Empty;
            return hyperlinkView;
        }

        /// <summary>
        /// Builds a static image view that is new on every call, with no cache entry and no
        /// bindings.
        /// </summary>
        private NSImageView BuildImageComponent(ImageDynamicPropertiesToolbarComponent pComponent)
        {
            var image = GetImageControlImage(pComponent.Type);
            return new DPTImageView(image);
        }

        /// <summary>
        /// Maps the image type to its dark and light icon pair. Any other type yields null, which
        /// is passed on to the image view as it is.
        /// </summary>
        private ThemedIcon GetImageControlImage(ImageDynamicPropertiesToolbarComponent.ImageType pImageType)
        {
            switch (pImageType)
            {
                case ImageDynamicPropertiesToolbarComponent.ImageType.Callout:
                    return new ThemedIcon(ResourcesMac.IconCallout_Dark, ResourcesMac.IconCallout_Light);
                case ImageDynamicPropertiesToolbarComponent.ImageType.Cloud:
                    return new ThemedIcon(ResourcesMac.IconCloud_Dark, ResourcesMac.IconCloud_Light);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates the button and wires it to the blank-page feature only on a cache miss. The
        /// tooltip is a fixed localized string rather than the component's text, and only the edit
        /// binding is renewed on each call.
        /// </summary>
        private NSButton BuildInsertBlankPageControl(InsertBlankPageComponent pInsertPageComponent)
        {
            InvertibleIconButton button;
            if (!_controlCache.TryGetViewForComponent(pInsertPageComponent, out button))
            {
                button = new InvertibleIconButton(new ThemedIcon(ResourcesMac.DocumentInsertBlankPageDark, ResourcesMac.DocumentInsertBlankPageLight));
                var feature = _featureManager["Document.InsertBlankPageNoDialog"];
                // The feature's Execute method is attached directly as the handler, so the feature
                // instance found at creation stays wired to this cached button.
                button.Activated += feature.Execute;
                button.ShowsLayerBorder = true;
                button.ShowsSelection = false;
                button.ButtonSize = DPT_BUTTON_SIZE;
                button.ToolTip = CoreLocBind.Strings.StrInsertBlankPage;

                _controlCache.AddToCache(pInsertPageComponent, button);
            }
            _bindings.Add(CreateIsEditableBinding(button, pInsertPageComponent));

            return button;
        }

        private NSButton BuildShapeControl(ShapeDynamicPropertiesToolbarComponent pShapeComponent)
        {
            FreeTextShapeDropdownButton shapeDropdown;
            if (!_controlCache.TryGetViewForComponent(pShapeComponent, out shapeDropdown))
            {
                shapeDropdown = new FreeTextShapeDropdownButton();
                _controlCache.AddToCache(pShapeComponent, shapeDropdown);
            }

            // A new data source over the component's Items is built on every call. It provides the
            // dropdown items and also converts the selection for the two-way binding.
            var dataSource = new FreeTextShapeDropdownDataSource(pShapeComponent.Items);
            shapeDropdown.ItemsSource = dataSource.Items;

            _bindings.Add(shapeDropdown.SetTwoWayBinding(
                nameof(shapeDropdown.SelectedObject),
                pShapeComponent.BindingPath,
                pShapeComponent.SourceObject,
                nameof(shapeDropdown.Activated),
                dataSource));

            shapeDropdown.ToolTip = pShapeComponent.ToolTipText;
            _bindings.Add(CreateIsEditableBinding(shapeDropdown, pShapeComponent));

            return shapeDropdown;
        }

        /// <summary>
        /// Reuses a count-style view holding a style dropdown and a colour picker. Each call
        /// rebinds the style, the colour, the colour's visibility and the edit state.
        /// </summary>
        private NSView BuildCountStyleControl(CountStyleDynamicPropertiesToolbarComponent pCountComponent)
        {
            CountStyleView countStyleView;
            if (!_controlCache.TryGetViewForComponent(pCountComponent, out countStyleView))
            {
                // The view receives a callback that asks the active document's canvas to refresh.
                // If the canvas is not an IDocumentCanvas, the refresh is skipped.
                countStyleView = new CountStyleView(() =>
                {
                    (AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas)?.RefreshFromInteraction();
                });
                _controlCache.AddToCache(pCountComponent, countStyleView);
            }

            var countStyleDropdown = countStyleView.CountTypeDropdownButton;
            var countStyleDropdownDataSource = new CountTypeDropdownDataSource();
            countStyleDropdown.ItemsSource = countStyleDropdownDataSource.Items;

            _bindings.Add(countStyleDropdown.SetTwoWayBinding(nameof(countStyleDropdown.SelectedObject),
                pCountComponent.StylePath,
                pCountComponent.SourceObject,
                nameof(countStyleDropdown.Activated),
                countStyleDropdownDataSource));

            countStyleView.ToolTip = pCountComponent.ToolTipText;
            _bindings.Add(CreateIsEditableBinding(countStyleDropdown, pCountComponent));

            // The converter yields true only for a non-null Custom count style. No back conversion
            // is supplied, and the converter is used only in a one-way binding.
            var countColorConverter = new GenericValueConverter(obj => obj != null && 
                        (MeasureCountStyleEnum)obj == MeasureCountStyleEnum.Custom, null);

            var countColorPicker = countStyleView.CountColorPicker;

            _bindings.Add(countColorPicker.SetTwoWayBinding(nameof(countColorPicker.SelectedColor), pCountComponent.ColorPath,
                pCountComponent.SourceObject, nameof(countColorPicker.ColorSelected), new ColorConverter()));
            // The picker's Hidden follows StylePath through that converter.
            _bindings.Add(countColorPicker.SetOneWayBinding(nameof(countColorPicker.Hidden), pCountComponent.StylePath,
                pCountComponent.SourceObject, converter: countColorConverter));
            _bindings.Add(CreateIsEditableBinding(countColorPicker, pCountComponent));

            return countStyleView;
        }

        /// <summary>
        /// A toggle icon button for auto-sizing text. Its State is bound two-way through a
        /// nullable-bool converter, and the tooltip and edit binding are renewed on every call.
        /// </summary>
        private InvertibleIconButton BuildAutoSizeControl(AutoSizeTextDynamicPropertiesToolbarComponent pAutoSizeComponent)
        {
            InvertibleIconButton autoSizeButton;
            if (!_controlCache.TryGetViewForComponent(pAutoSizeComponent, out autoSizeButton))
            {
                autoSizeButton = new InvertibleIconButton(new ThemedIcon(ResourcesMac.IconAutoSizeText_Dark, 
                    ResourcesMac.IconAutoSizeText_Light));
                autoSizeButton.ShowsLayerBorder = true;
                autoSizeButton.ShowsSelection = true;
                autoSizeButton.ButtonSize = DPT_BUTTON_SIZE;
                _controlCache.AddToCache(pAutoSizeComponent, autoSizeButton);
            }
            _bindings.Add(autoSizeButton.SetTwoWayBinding(
                nameof(autoSizeButton.State),
                pAutoSizeComponent.BindingPath,
                pAutoSizeComponent.SourceObject,
                nameof(autoSizeButton.Activated),
                new NullableBoolCellStateConverter()));

            autoSizeButton.ToolTip = pAutoSizeComponent.ToolTipText;
            _bindings.Add(CreateIsEditableBinding(autoSizeButton, pAutoSizeComponent));

            return autoSizeButton;
        }

        /// <summary>
        /// Unlike the auto-size text toggle, this button has no selection state. It runs the
        /// component's "AutoSizeCommand" through a command binding.
        /// </summary>
        private InvertibleIconButton BuildAutoSizeTextBoxControl(AutoSizeTextBoxDynamicPropertiesToolbarComponent pAutoSizeTextBoxComponent)
        {
            InvertibleIconButton autoSizeButton;
            if (!_controlCache.TryGetViewForComponent(pAutoSizeTextBoxComponent, out autoSizeButton))
            {
                autoSizeButton = new InvertibleIconButton(new VectorThemedIcon("Resources/Edit/autosize_text_box<theme>.svg"));
                autoSizeButton.ShowsLayerBorder = true;
                autoSizeButton.ShowsSelection = false;
                autoSizeButton.ButtonSize = DPT_BUTTON_SIZE;
                _controlCache.AddToCache(pAutoSizeTextBoxComponent, autoSizeButton);
            }

            _bindings.Add(autoSizeButton.BindToCommand(pAutoSizeTextBoxComponent, "AutoSizeCommand"));

            autoSizeButton.ToolTip = pAutoSizeTextBoxComponent.ToolTipText;
            _bindings.Add(CreateIsEditableBinding(autoSizeButton, pAutoSizeTextBoxComponent));

            return autoSizeButton;
        }

        #region Studio Controls Creation
        /// <summary>
        /// The cached button gets a status menu built once with the feature manager. Its icon and
        /// tooltip then follow StatusPath on every call through one status converter.
        /// </summary>
        private NSView BuildStudioProjectDocumentStatusControl(StudioProjectDocumentStatusDynamicPropertiesToolbarComponent pDocStatusComponent)
        {
            FlyoutControl docStatusControl;
            if (!_controlCache.TryGetViewForComponent(pDocStatusComponent, out docStatusControl))
            {
                // We just need a placeholder initially since the binding will set the right image. If we don't put an image down
                // the button will be squashed.
                var localDocMenu = new InvertibleIconButton(new ThemedIcon(ResourcesMac.MarkupListDelete,
                                                                           ResourcesMac.MarkupListDelete))
                                             {
                                                 ShowsLayerBorder = true,
                                                 ShowsSelection = false,
                                                 ButtonSize = DPT_BUTTON_SIZE,
                                             };

                docStatusControl = new FlyoutControl(localDocMenu);

                var statusMenu = new StudioProjectDocumentStatusMenu(_featureManager);
                docStatusControl.AddMenuToControl(statusMenu);

                _controlCache.AddToCache(pDocStatusComponent, docStatusControl);
            }

            var control = docStatusControl.BaseControl as InvertibleIconButton;
            var converter = new StudioProjectDocumentStatusConverter();

            _bindings.Add(control.SetOneWayBinding(nameof(control.Icon), pDocStatusComponent.StatusPath, pDocStatusComponent.SourceObject,
                                                   converter: converter));

            _bindings.Add(control.SetOneWayBinding(nameof(NSView.ToolTip), pDocStatusComponent.StatusPath, pDocStatusComponent.SourceObject,
                                                   converter: converter));
            return control;
        }

        /// <summary>
        /// Adds a new dashboard menu built from the current component on every call, even when the
        /// button comes from the cache.
        /// </summary>
        private NSView BuildStudioProjectDashboardInfoFlyoutControl(StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent pFlyoutInfoComponent)
        {
            FlyoutControl projectInfoControl;
            if (!_controlCache.TryGetViewForComponent(pFlyoutInfoComponent, out projectInfoControl))
            {
                projectInfoControl = new FlyoutControl(new InvertibleIconButton(new VectorThemedIcon("Resources/Studio/studio_project<theme>.svg"))
                {
                    ShowsLayerBorder = true,
                    ShowsSelection = false,
                    ButtonSize = DPT_BUTTON_SIZE
                });
                _controlCache.AddToCache(pFlyoutInfoComponent, projectInfoControl);
            }

            var dashboardMenu = new StudioProjectDashboardInfoMenu(pFlyoutInfoComponent);

            projectInfoControl.AddMenuToControl(dashboardMenu);

            return projectInfoControl.BaseControl;
        }

        /// <summary>
        /// Builds a new button and flyout on every call without checking the cache first, then
        /// registers them for the component. The icon is always set, and the title appears only
        /// when OpenedVersion has a value.
        /// </summary>
        private NSView BuildStudioProjectDrawingVersionsControl(StudioProjectDrawingVersionsDynamicPropertiesToolbarComponent pComponent)
        {
            FlyoutControl control;
            var menuSender = new BBStyledButton();

            //set image then title if we can
            menuSender.Image = (new VectorThemedIcon("Resources/Studio/studio_versions<theme>.svg").GetBBImage() as BBImageMac)?.ToNSImage();
            // OpenedVersion is nullable, so it is cast to int for GetDisplayString only after the
            // null check.
            if (pComponent.OpenedVersion != null) {
                menuSender.Cell.Title = pComponent.GetDisplayString((int) pComponent.OpenedVersion);
            } 
            menuSender.ImagePosition = NSCellImagePosition.ImageLeft;
            control = new FlyoutControl(menuSender);
            
            _controlCache.AddToCache(pComponent, control);

            var drawingVersionsControl = new StudioProjectDrawingVersionsMenu(pComponent);

            control.AddMenuToControl(drawingVersionsControl);

            return control.BaseControl;
        }

        /// <summary>
        /// Built fresh on every call rather than cached. A new data source supplies the icon items
        /// and converts the selection, and the dropdown is given the local function below to call.
        /// </summary>
        private NSButton BuildNoteIconControl(NoteIconDynamicPropertiesToolbarComponent pNoteIconComponent)
        {
            var noteDataSource = new NoteIconDataSource();
            var noteIconDropdown = new NoteIconDropdownButton(ButtonActivatedCallback);
            noteIconDropdown.ItemsSource = noteDataSource.Items;
            _bindings.Add(noteIconDropdown.SetTwoWayBinding(nameof(noteIconDropdown.SelectedObject), pNoteIconComponent.BindingPath,
                pNoteIconComponent.SourceObject, nameof(noteIconDropdown.Activated), noteDataSource));

            _bindings.Add(CreateIsEditableBinding(noteIconDropdown, pNoteIconComponent));

            noteIconDropdown.ToolTip = pNoteIconComponent.ToolTipText;

            return noteIconDropdown;

            // A local function passed to the dropdown. It looks up the active document context
            // each time it runs and refreshes that canvas when it is an IDocumentCanvas.
            void ButtonActivatedCallback()
            {
                (AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas)?.RefreshFromInteraction();
            }
        }

        /// <summary>
        /// Reuses a text button titled with the localized upload-status string. The activity flyout
        /// controller is attached on every call, and no bindings are added.
        /// </summary>
        private NSView BuildStudioProjectActivityControl(StudioProjectActivityDynamicPropertiesToolbarComponent pActivityComponent)
        {
            FlyoutControl flyoutControl;
            if (!_controlCache.TryGetViewForComponent(pActivityComponent, out flyoutControl))
            {
                flyoutControl = new FlyoutControl(new BBStyledButton { Title = CoreLocBind.Strings.StrUploadStatus });
                _controlCache.AddToCache(pActivityComponent, flyoutControl);
            }

            Func<NSViewController> controllerFunc = () =>
                new StudioProjectActivityViewController(pActivityComponent);

            flyoutControl.AddFlyoutToControl(controllerFunc);

            return flyoutControl.BaseControl;
        }

        /// <summary>
        /// Reuses one attachment icon view per component. It binds the icon style dropdown, an icon
        /// colour picker that starts at Clear, and an opacity up-down, each with its own edit
        /// binding.
        /// </summary>
        private NSView BuildAttachmentIconControl(AttachmentIconDynamicPropertiesToolbarComponent pAttachmentIconComponent)
        {
            AttachmentIconView attachmentIconView;
            if (!_controlCache.TryGetViewForComponent(pAttachmentIconComponent, out attachmentIconView))
            {
                attachmentIconView = new AttachmentIconView();
                _controlCache.AddToCache(pAttachmentIconComponent, attachmentIconView);
            }
            
            var attachmentIconStyleDropdown = attachmentIconView.IconStyleDropdown;
            BindToIconStyleDropdownButton(attachmentIconStyleDropdown, pAttachmentIconComponent.IconPath, pAttachmentIconComponent.SourceObject);
            _bindings.Add(CreateIsEditableBinding(attachmentIconStyleDropdown, pAttachmentIconComponent));

            var attachmentColorPickerButton = attachmentIconView.IconColorPickerButton;
            attachmentColorPickerButton.SelectedColor = DefaultColors.Singleton.Clear;
            _bindings.Add(attachmentColorPickerButton.SetTwoWayBinding(nameof(attachmentColorPickerButton.SelectedColor),
                pAttachmentIconComponent.IconColorPath, pAttachmentIconComponent.SourceObject, nameof(attachmentColorPickerButton.ColorSelected), new ColorConverter()));
            _bindings.Add(CreateIsEditableBinding(attachmentColorPickerButton, pAttachmentIconComponent));

            var attachmentOpacityNumUpDown = attachmentIconView.IconOpacityUpDown;
            // The stepper is bound by FloatValue with no converter, while the text field goes
            // through the view's formatter, both against IconOpacityPath. This is the same split
            // the opacity control uses.
            _bindings.Add(attachmentOpacityNumUpDown.Stepper.SetTwoWayBinding(nameof(attachmentOpacityNumUpDown.Stepper.FloatValue), pAttachmentIconComponent.IconOpacityPath,
                pAttachmentIconComponent.SourceObject, nameof(attachmentOpacityNumUpDown.Stepper.Activated)));
            _bindings.Add(CreateIsEditableBinding(attachmentOpacityNumUpDown.Stepper, pAttachmentIconComponent));
            _bindings.Add(attachmentOpacityNumUpDown.TextField.SetTwoWayBinding(nameof(attachmentOpacityNumUpDown.TextField.StringValue), pAttachmentIconComponent.IconOpacityPath,
                pAttachmentIconComponent.SourceObject, nameof(attachmentOpacityNumUpDown.TextField.EditingEnded),
                new NullableDecimalAndFloatConverter(attachmentOpacityNumUpDown.Formatter)));
            _bindings.Add(CreateIsEditableBinding(attachmentOpacityNumUpDown.TextField, pAttachmentIconComponent));

            return attachmentIconView;
        }

        /// <summary>
        /// Creates a new style data source per call, binds the dropdown's items to its
        /// AttachmentIconStyles, and uses the same source as the converter for the two-way
        /// selection.
        /// </summary>
        private void BindToIconStyleDropdownButton(AttachmentIconStyleDropdownButton pDropdownButton, string pBindingPath, object pSourceObject)
        {
            var dropdownButton = pDropdownButton;
            var dataSource =
                new AttachmentIconStyleDropdownDataSource();

            _bindings.Add(dropdownButton.SetOneWayBinding(nameof(dropdownButton.ItemsSource),
                nameof(dataSource.AttachmentIconStyles), dataSource));

            _bindings.Add(dropdownButton.SetTwoWayBinding(nameof(dropdownButton.SelectedObject),
                pBindingPath, pSourceObject,
                nameof(dropdownButton.Activated), dataSource));
        }

        #endregion

        #endregion

        #region Helper Methods

        /// <summary>
        /// Shortcut that reads CanEditPath and SourceObject from the component, so Enabled follows
        /// the edit flag on the same object the control's value comes from.
        /// </summary>
        private static Binding CreateIsEditableBinding(NSControl pControl, BaseDynamicPropertiesToolbarComponent pBaseComponent)
        {
            return CreateIsEditableBinding(pControl, pBaseComponent.CanEditPath, pBaseComponent.SourceObject);
        }

        /// <summary>
        /// One-way and without a converter, so the value at pCanEditPath is applied to Enabled
        /// unchanged. Every caller adds the returned binding to the shared list.
        /// </summary>
        private static Binding CreateIsEditableBinding(NSControl pControl, string pCanEditPath, object pCanEditSource)
        {
            return pControl.SetOneWayBinding(nameof(pControl.Enabled), pCanEditPath, pCanEditSource);
        }

        /// <summary>
        /// Every composite row is created through this method, so changing the stack view type here
        /// changes all composites at once.
        /// </summary>
        private static NSStackView CreateToolbarStackView()
        {
            return new DynamicStackView();
        }

        #endregion
    }
}
