/*
 * Drives the appearance properties panel for the selected annotations, with the annotation
 * property provider holding nearly all of the real state. SupportProperty registers which property
 * names the panel shows, and it must be called before Load, because Load builds a drop-down only
 * for names already registered. For each drop-down, Load fetches its item list from the appearance
 * utility and sets the selected index from the annotation's current value. It then binds the
 * list's SelectedIndex to one of the index properties here. Those setters map the index back
 * through the property manager's tables, write the result into the provider and raise a panel
 * change. Plain values pass straight through to the provider, and the rich-text buttons are
 * commands that set or toggle provider flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.DIContainer;
using static Mirilix.Framework.Redline;
using Mirilix.IOS.Common.MarkupMode;
using Mirilix.IOS.Common.SelectionItems;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.PDFGraphics.Line;
using VeldaTix;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties
{
    /// <summary>
    /// Apart from the list objects, the cached selected indices and LeaderFillColor, every property
    /// reads and writes the annotation property provider, so a value set here takes effect on the
    /// provider at once.
    /// </summary>
    public class AppearancePropertiesViewModel : PanelViewModel, IAppearancePropertiesViewModel
    {
        #region Labels
        /// <summary>
        /// Matched against reflected property names in IsHidden to find the two cloud-only
        /// properties.
        /// </summary>
        private const string SizeLabel = "Size";
        private const string InvertLabel = "Invert";
        #endregion

        #region Member Variables
        /// <summary>
        /// Names the panel should show, compared case-insensitively under the current culture, so
        /// "style" and "Style" count as one entry.
        /// </summary>
        private HashSet<string> m_oSupportedProperties;
        private IAnnotationPropertyProvider m_oAnnotationPropertyProvider;

        //Bindings
        private List<IDisposable> m_oBindings;

        /// <summary>
        /// The list objects behind the drop-down properties; their setters use
        /// RaiseAndSetIfChanged, so replacing a list raises change notification.
        /// </summary>
        private IDropDownList m_oStyle;
        private IToggledMultiSelectList m_oEditAndShowCaption;
        private List<IMultiSelectListItem> m_oMeasurementItems;
        private IDropDownList m_oShape;
        private IDropDownList m_oLineStart;
        private IDropDownList m_oLineStartScale;
        private IDropDownList m_oLineEnd;
        private IDropDownList m_oLineEndScale;
        /// <summary>
        /// Held only in this field: unlike the other colors, LeaderFillColor is never written to or
        /// read from the provider.
        /// </summary>
        private BBColor m_oLeaderFillColor;
        private IDropDownList m_oFont;
        private IDropDownList m_oFontSize;
        private IHorizontalAlignment m_oHorizontalAlignment;
        private IVerticalAlignment m_oVerticalAlignment;
        private IFontStyleSubPanel m_oFontStyle;
        private IFontScriptSubPanel m_oScriptStyle;
        private ICountSymbolSubPanel m_oSymbol;
        /// <summary>
        /// The icon index that the Icon property returns; Load seeds it from the provider's icon
        /// name, and the Icon setter turns it back into a name.
        /// </summary>
        private int m_iSelectedIconIndex;
        /// <summary>
        /// The cached selected indices that the Selected* getters return. They are seeded in Load
        /// from the matching list's SelectedIndex and may be -1 when the annotation's value matched
        /// no table entry.
        /// </summary>
        private int m_iSelectedStyle = 0;
        private int m_iSelectedLineStart = 0;
        private int m_iSelectedLineStartScale = 0;
        private int m_iSelectedLineEndScale = 0;
        private int m_iSelectedLineEnd = 0;
        private int m_iSelectedFontSize = 0;
        private int m_iSelectedFont = 0;
        private int m_iSelectedShape = 0;
        /// <summary>
        /// Backs UnderlineStyle; like the other list fields it is replaced through
        /// RaiseAndSetIfChanged.
        /// </summary>
        public IDropDownList m_oUnderlineStyle = null;
        private int m_iSelectedUnderlineStyle = 0;
        private IDropDownList m_oHyperlinkStyle = null;
        private int m_iSelectedHyperlinkStyle = 0;
        #endregion

        /// <summary>
        /// Builds nothing for display: the drop-downs and commands come into existence only in
        /// Load, after the supported names have been registered.
        /// </summary>
        public AppearancePropertiesViewModel(IAnnotationPropertyProvider pPropertyProvider)
        {
            Model = new AppearancePropertiesModel();
            this.m_oAnnotationPropertyProvider = pPropertyProvider;

            // StringComparer.CurrentCultureIgnoreCase makes IsPropertySupported insensitive to
            // case for every caller.
            m_oSupportedProperties = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

            // Holds every binding made by Load so that the next Load can dispose them before
            // binding the new lists.
            m_oBindings = new List<IDisposable>();
        }

        #region Properties
        /// <summary>
        /// The as cast yields null if Model is ever replaced by an object of another type, and
        /// every ThisModel use in Load would then fail.
        /// </summary>
        public IAppearancePropertiesModel ThisModel { get { return Model as IAppearancePropertiesModel; } }

        protected IAnnotationPropertyProvider PropertyProvider { get { return m_oAnnotationPropertyProvider; } }

        /// <summary>
        /// Adding a name that is already present leaves the set unchanged, so repeated registration
        /// is harmless.
        /// </summary>
        public void SupportProperty(string pPropertyName)
        {
            m_oSupportedProperties.Add(pPropertyName);
        }

        public HashSet<string> SupportedProperties { get { return m_oSupportedProperties; } }
        #endregion

        #region Bindings
        /// <summary>
        /// Disposes each stored binding and then empties the list, so a second call in a row does
        /// nothing and the list can be refilled.
        /// </summary>
        private void DisposeBindings()
        {
            foreach (IDisposable binding in m_oBindings)
            {
                binding.Dispose();
            }
            m_oBindings.Clear();
        }

        public override void Load()
        {
            // Base loading runs first; everything after it rebuilds this panel's own lists,
            // bindings and commands.
            base.Load();

            //Make sure we cleanup existing bindings before re-binding.
            DisposeBindings();

            //Actual mark-up properties
            IAppearanceUtility oProvider = Factory.GetAppearanceUtility();

            // With no appearance utility, no drop-down is built or bound, but the plain values
            // below are still copied and the commands are still created.
            if (oProvider != null)
            {
                if (IsPropertySupported("Style"))
                {
                    ThisModel.Style = oProvider.GetStyles();
                    // GetLineStyleIndex gives 0 for a missing annotation or a plain border, and
                    // otherwise the position found by MatchStyleItem.
                    ThisModel.Style.SelectedIndex = GetLineStyleIndex(m_oAnnotationPropertyProvider.ActiveAnnotation);
                    // The cache is seeded before binding so that SelectedStyle already agrees with
                    // the list when the binding first reads it.
                    m_iSelectedStyle = ThisModel.Style.SelectedIndex;

                    // Ties the list's SelectedIndex to SelectedStyle; the binding is kept in
                    // m_oBindings so the next Load can dispose it.
                    BindDropDown(ThisModel.Style, l => l.SelectedIndex, vm => vm.SelectedStyle);
                }

                if (IsPropertySupported("LineStart"))
                {
                    // The provider's current line-start type is looked up in LINE_START_ITEMS;
                    // with no matching entry the index is -1.
                    Annotation.LineEndEnum pType = m_oAnnotationPropertyProvider.LineStart;
                    ThisModel.LineStart = oProvider.GetLineStartEnd(AnnotationPropertyEnu.Line_Start);
                    ThisModel.LineStart.SelectedIndex = GetLineStartEndIndex(AnnotationPropertyManager.LINE_START_ITEMS, pType);
                    m_iSelectedLineStart = ThisModel.LineStart.SelectedIndex;
                    BindDropDown(ThisModel.LineStart, l => l.SelectedIndex, vm => vm.SelectedLineStart);
                }

                if (IsPropertySupported("LineEnd"))
                {
                    // Same as the line-start case, but read from LINE_END_ITEMS and bound to
                    // SelectedLineEnd.
                    Annotation.LineEndEnum pType = m_oAnnotationPropertyProvider.LineEnd;
                    ThisModel.LineEnd = oProvider.GetLineStartEnd(AnnotationPropertyEnu.Line_End);
                    ThisModel.LineEnd.SelectedIndex = GetLineStartEndIndex(AnnotationPropertyManager.LINE_END_ITEMS, pType);
                    m_iSelectedLineEnd = ThisModel.LineEnd.SelectedIndex;
                    BindDropDown(ThisModel.LineEnd, l => l.SelectedIndex, vm => vm.SelectedLineEnd);
                }

                if (IsPropertySupported("LineStartScale"))
                {
                    // The scale is matched by parsing each LINE_START_END_SCALES entry and
                    // comparing it as a float, so a scale with no matching entry yields -1.
                    float pScale = m_oAnnotationPropertyProvider.LineStartScale;
                    ThisModel.LineStartScale = oProvider.GetLineStyleScales(AnnotationPropertyEnu.Line_Start);
                    ThisModel.LineStartScale.SelectedIndex = GetScaleIndex(pScale);
                    m_iSelectedLineStartScale = ThisModel.LineStartScale.SelectedIndex;
                    BindDropDown(ThisModel.LineStartScale, l => l.SelectedIndex, vm => vm.SelectedLineStartScale);
                }

                if (IsPropertySupported("LineEndScale"))
                {
                    float pScale = m_oAnnotationPropertyProvider.LineEndScale;
                    ThisModel.LineEndScale = oProvider.GetLineStyleScales(AnnotationPropertyEnu.Line_End);
                    ThisModel.LineEndScale.SelectedIndex = GetScaleIndex(pScale);
                    m_iSelectedLineEndScale = ThisModel.LineEndScale.SelectedIndex;
                    BindDropDown(ThisModel.LineEndScale, l => l.SelectedIndex, vm => vm.SelectedLineEndScale);
                }

                if (IsPropertySupported("FontSize"))
                {
                    ThisModel.FontSize = oProvider.GetFontSizes();
                    // Gives -1 when the active annotations disagree on default font size, or when
                    // none of them carries a rich text font size.
                    ThisModel.FontSize.SelectedIndex = GetFontSizeIndex(m_oAnnotationPropertyProvider.ActiveAnnotation);
                    m_iSelectedFontSize = ThisModel.FontSize.SelectedIndex;
                    BindDropDown(ThisModel.FontSize, l => l.SelectedIndex, vm => vm.SelectedFontSize);
                }

                if (IsPropertySupported("Font"))
                {
                    ThisModel.Font = oProvider.GetFonts();
                    // Gives -1 when the provider has no font item or when no font in FONTS has the
                    // same family name.
                    ThisModel.Font.SelectedIndex = GetFontIndex(m_oAnnotationPropertyProvider.FontItem);
                    m_iSelectedFont = ThisModel.Font.SelectedIndex;
                    BindDropDown(ThisModel.Font, l => l.SelectedIndex, vm => vm.SelectedFont);
                }

                if (IsPropertySupported("Shape"))
                {
                    ThisModel.Shape = oProvider.GetTextBoxShapes();
                    // The shape index comes from MatchTextShape, which always assigns it through
                    // its out parameter.
                    AnnotationFreeText.FreeTextShapeEnu textShape = m_oAnnotationPropertyProvider.TextShape;
                    ThisModel.Shape.SelectedIndex = GetTextBoxShapeIndex(textShape);
                    m_iSelectedShape = ThisModel.Shape.SelectedIndex;
                    BindDropDown(ThisModel.Shape, l => l.SelectedIndex, vm => vm.SelectedShape);
                }

                if (IsPropertySupported("UnderlineStyle"))
                {
                    ThisModel.UnderlineStyle = oProvider.GetUnderlineStyles();
                    // Gives -1 when no entry in UNDERLINE_STYLES has the provider's mode.
                    AnnotationUnderline.UnderlineModeEnum pMode = m_oAnnotationPropertyProvider.UnderlineStyle;
                    ThisModel.UnderlineStyle.SelectedIndex = GetSelectedUnderlineStyle(pMode);
                    m_iSelectedUnderlineStyle = ThisModel.UnderlineStyle.SelectedIndex;
                    BindDropDown(ThisModel.UnderlineStyle, l => l.SelectedIndex, vm => vm.SelectedUnderlineStyle);
                }

                if (IsPropertySupported("Icon"))
                {
                    ThisModel.Icon = oProvider.GetNoteIcons();
                    string pName = m_oAnnotationPropertyProvider.Icon;
                    // The provider's icon name is mapped back to a key and then located in
                    // NOTE_ICONS.
                    ThisModel.Icon.SelectedIndex = GetSelectedIconIndex(pName);
                    m_iSelectedIconIndex = ThisModel.Icon.SelectedIndex;
                    // Unlike the other lists, the icon list binds to Icon, whose setter converts
                    // the index into an icon name.
                    BindDropDown(ThisModel.Icon, l => l.SelectedIndex, vm => vm.Icon);
                }

                if (IsPropertySupported("HyperlinkStyle"))
                {
                    ThisModel.HyperlinkStyle = oProvider.GetHyperlinkStyles();
                    // The hyperlink style is matched against HYPERLINK_STYLE_ITEMS, the same table
                    // SelectedHyperlinkStyle indexes.
                    ThisModel.HyperlinkStyle.SelectedIndex = GetSelectedHyperlinkStyleIndex(m_oAnnotationPropertyProvider.ActiveAnnotation);
                    m_iSelectedHyperlinkStyle = ThisModel.HyperlinkStyle.SelectedIndex;
                    BindDropDown(ThisModel.HyperlinkStyle, l => l.SelectedIndex, vm => vm.SelectedHyperlinkStyle);
                }

                if (IsPropertySupported("EditAndShowCaption"))
                {
                    ThisModel.EditAndShowCaption = oProvider.GetMeasurementList();
                    ThisModel.EditAndShowCaption.Items = ThisModel.EditAndShowCaption.Items;
                    // Set through the plain setter, which raises no change notification.
                    EditAndShowCaption = ThisModel.EditAndShowCaption;

                    // The caption list is enabled only while captions are shown, and the second
                    // binding below keeps the two in step.
                    ThisModel.EditAndShowCaption.Enabled = ShowCaption;
                    // Seeds MeasurementItems directly through its field, so UpdateMeasurementTypes
                    // does not run during Load.
                    m_oMeasurementItems = ThisModel.EditAndShowCaption.Items;
                    // Makes two bindings, one from the items to MeasurementItems and one from
                    // Enabled to ShowCaption.
                    BindToggledMultiSelectList(ThisModel.EditAndShowCaption, l => l.Items, vm => vm.MeasurementItems, l => l.Enabled, vm => vm.ShowCaption);
                }
             }

            // These plain values are copied once from the provider through the pass-through
            // properties; nothing binds them here, so the model shows their values as of this
            // Load.
            ThisModel.Visible = Visible;
            ThisModel.Color = Color;
            ThisModel.FillColor = FillColor;
            ThisModel.Opacity = Opacity;
            ThisModel.AutoFontSize = AutoFontSize;
            ThisModel.FillOpacity = FillOpacity;
            ThisModel.Highlight = Highlight;
            ThisModel.Invert = Invert;
            // LeaderFillColor comes from the local field, not from the provider, unlike the colors
            // above it.
            ThisModel.LeaderFillColor = LeaderFillColor;
            ThisModel.LineSpace = LineSpace;
            ThisModel.LineWidth = LineWidth;
            ThisModel.Margin = Margin;
            // Scale is copied as a percentage, because the Scale getter multiplies the provider's
            // CountScale by 100.
            ThisModel.Scale = Scale;
            ThisModel.ShowAllMeasurements = ShowAllMeasurements;
            ThisModel.ShowCaption = ShowCaption;
            ThisModel.ShowCaptionLeaderLine = ShowCaptionLeaderLine;
            ThisModel.ShowCentroid = ShowCentroid;
            ThisModel.Size = Size;
            ThisModel.TextColor = TextColor;
            ThisModel.LineEndFillColor = LineEndFillColor;

            // Create the commands for the RichText properties.
            ThisModel.FontStyle = new FontStyle();
            // Each command's can-execute test always returns true; the second delegate performs
            // the action and the third reports whether the state is on.
            ThisModel.FontStyle.Bold = ReactorCommand.Create(o => { return true; }, Bold, IsBold);
            ThisModel.FontStyle.Italic = ReactorCommand.Create(o => { return true; }, Italic, IsItalic);
            ThisModel.FontStyle.Underline = ReactorCommand.Create(o => { return true; }, Underline, IsUnderline);
            ThisModel.FontStyle.StrikeThrough = ReactorCommand.Create(o => { return true; }, Strikeout, IsStrikeout);

            ThisModel.ScriptStyle = new FontScriptStyle();
            // Subscript and superscript are separate toggles; neither command clears the other.
            ThisModel.ScriptStyle.SubScript = ReactorCommand.Create(o => { return true; }, Subscript, IsSubscript);
            ThisModel.ScriptStyle.SuperScript = ReactorCommand.Create(o => { return true; }, Superscript, IsSuperscript);

            ThisModel.HorizontalAlignment = new HorizontalAlignment();
            // Each alignment command sets one value, so at most one of Left, Center and Right
            // reports true at a time; the vertical group works the same way.
            ThisModel.HorizontalAlignment.Left = ReactorCommand.Create(o => { return true; }, AlignLeft, IsAlignLeft);
            ThisModel.HorizontalAlignment.Center = ReactorCommand.Create(o => { return true; }, AlignCenter, IsAlignCenter);
            ThisModel.HorizontalAlignment.Right = ReactorCommand.Create(o => { return true; }, AlignRight, IsAlignRight);

            ThisModel.VerticalAlignment = new VerticalAlignment();
            ThisModel.VerticalAlignment.Top = ReactorCommand.Create(o => { return true; }, AlignTop, IsAlignTop);
            ThisModel.VerticalAlignment.Center = ReactorCommand.Create(o => { return true; }, AlignMiddle, IsAlignMiddle);
            ThisModel.VerticalAlignment.Bottom = ReactorCommand.Create(o => { return true; }, AlignBottom, IsAlignBottom);
        }

        /// <summary>
        /// Both active-annotation properties pass through to the provider, so they always reflect
        /// its current selection.
        /// </summary>
        public override Annotation ActiveAnnotation { get { return PropertyProvider.ActiveAnnotation; } }

        public override List<Annotation> ActiveAnnotations { get { return PropertyProvider.ActiveAnnotations; } }

        /// <summary>
        /// Binds a list's integer property to an integer property here; a null result from Bind is
        /// not stored, and each stored binding lives until the next Load disposes it.
        /// </summary>
        private void BindDropDown(IDropDownList pDropDown, Expression<Func<IDropDownList, int>> pModelProp, Expression<Func<AppearancePropertiesViewModel, int>> pViewModelProp)
        {
            IDisposable oBinding = this.Bind(pDropDown, this, pModelProp, pViewModelProp);
            if (oBinding != null)
            {
                m_oBindings.Add(oBinding);
            }
        }

        /// <summary>
        /// Makes two independent bindings on the same list, one for the items and one for the
        /// enabled flag; either may be null and is then skipped.
        /// </summary>
        private void BindToggledMultiSelectList(IToggledMultiSelectList pList, Expression<Func<IToggledMultiSelectList, List<IMultiSelectListItem>>> pModelItems, Expression<Func<AppearancePropertiesViewModel, List<IMultiSelectListItem>>> pViewModelItems, Expression<Func<IToggledMultiSelectList, bool>> pModelEnabled, Expression<Func<AppearancePropertiesViewModel, bool>> pViewModelEnabled)
        {
            IDisposable oListBinding = this.Bind(pList, this, pModelItems, pViewModelItems);
            if (oListBinding != null)
            {
                m_oBindings.Add(oListBinding);
            }

            IDisposable oEnabledBinding = this.Bind(pList, this, pModelEnabled, pViewModelEnabled);
            if (oEnabledBinding != null)
            {
                m_oBindings.Add(oEnabledBinding);
            }
        }
        #endregion

        #region Bound Properties
        /// <summary>
        /// The pass-through properties in this region raise no change notification themselves; any
        /// notification has to come from the provider or the bindings.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return m_oAnnotationPropertyProvider.Visible;
            }
            set
            {
                m_oAnnotationPropertyProvider.Visible = value;
            }
        }

        public virtual BBColor? Color
        {
            get
            {
                return m_oAnnotationPropertyProvider.Color;
            }
            set
            {
                m_oAnnotationPropertyProvider.Color = value;
            }
        }

        public virtual BBColor? FillColor
        {
            get
            {
                return m_oAnnotationPropertyProvider.ColorFill;
            }
            set
            {
                m_oAnnotationPropertyProvider.ColorFill = value;
            }
        }

        public virtual BBColor? LineEndFillColor
        {
            get
            {
                return m_oAnnotationPropertyProvider.LineEndFillColor;
            }
            set
            {
                m_oAnnotationPropertyProvider.LineEndFillColor = value;
            }
        }

        /// <summary>
        /// Highlight is stored in the provider's BlendMode flag.
        /// </summary>
        public virtual bool Highlight
        {
            get
            {
                return m_oAnnotationPropertyProvider.BlendMode;
            }
            set
            {
                m_oAnnotationPropertyProvider.BlendMode = value;
            }
        }

        public virtual float Opacity
        {
            get
            {
                // A null opacity from the provider reads as 0, so "no value" and "fully
                // transparent" look the same here.
                return m_oAnnotationPropertyProvider.Opacity ?? 0.0f;
            }
            set
            {
                m_oAnnotationPropertyProvider.Opacity = value;
            }
        }

        public virtual float FillOpacity
        {
            get
            {
                // As with Opacity, a null fill opacity reads as 0.
                return m_oAnnotationPropertyProvider.OpacityFill ?? 0.0f;
            }
            set
            {
                m_oAnnotationPropertyProvider.OpacityFill = value;
            }
        }

        public virtual float LineWidth
        {
            get
            {
                // A null line width reads as 0.
                return m_oAnnotationPropertyProvider.LineWidth ?? 0.0f;
            }
            set
            {
                m_oAnnotationPropertyProvider.LineWidth = value;
            }
        }

        public virtual IDropDownList Style
        {
            get
            {
                return m_oStyle;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oStyle, value);
            }
        }

        /// <summary>
        /// Maps to the provider's cloud size, and a null value reads as 0. IsHidden hides this
        /// property unless the current line style is a cloud style.
        /// </summary>
        public virtual float Size
        {
            get
            {
                return m_oAnnotationPropertyProvider.LineStyleCloudSize ?? 0.0f;
            }
            set
            {
                m_oAnnotationPropertyProvider.LineStyleCloudSize = value;
            }
        }

        /// <summary>
        /// Maps to the provider's cloud-invert flag and is hidden under the same cloud-style rule
        /// as Size.
        /// </summary>
        public virtual bool Invert
        {
            get
            {
                return m_oAnnotationPropertyProvider.InvertCloud;
            }
            set
            {
                m_oAnnotationPropertyProvider.InvertCloud = value;
            }

        }

        public virtual bool ShowCaption
        {
            get
            {
                return m_oAnnotationPropertyProvider.ShowCaption;
            }
            set
            {
                m_oAnnotationPropertyProvider.ShowCaption = value;
            }
        }

        public virtual bool ShowCaptionLeaderLine
        {
            get
            {
                return m_oAnnotationPropertyProvider.ShowCaptionLeaderLine;
            }
            set
            {
                m_oAnnotationPropertyProvider.ShowCaptionLeaderLine = value;
            }
        }

        public virtual bool ShowAllMeasurements
        {
            get
            {
                return m_oAnnotationPropertyProvider.ShowAllMeasurements;
            }
            set
            {
                m_oAnnotationPropertyProvider.ShowAllMeasurements = value;
            }
        }

        public virtual IToggledMultiSelectList EditAndShowCaption
        {
            get
            {
                return m_oEditAndShowCaption;
            }
            set
            {
                m_oEditAndShowCaption = value;
            }
        }

        /// <summary>
        /// Setting the items runs after the notification: the appearance utility rebuilds the
        /// measurement types from EditAndShowCaption and the view is refreshed. With no utility,
        /// the new list is only stored.
        /// </summary>
        public virtual List<IMultiSelectListItem> MeasurementItems
        {
            get
            {
                return m_oMeasurementItems;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oMeasurementItems, value);

                IAppearanceUtility oProvider = Factory.GetAppearanceUtility();
                if (oProvider != null)
                {
                    oProvider.UpdateMeasurementTypes(EditAndShowCaption, PropertyProvider);
                    m_oAnnotationPropertyProvider.DoViewRefresh();
                }
            }
        }

        public virtual bool ShowCentroid
        {
            get
            {
                return m_oAnnotationPropertyProvider.ShowCentroid;
            }
            set
            {
                m_oAnnotationPropertyProvider.ShowCentroid = value;
            }
        }

        public virtual IDropDownList Shape
        {
            get
            {
                return m_oShape;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oShape, value);
            }
        }

        public virtual IDropDownList LineStart
        {
            get
            {
                return m_oLineStart;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oLineStart, value);
            }
        }

        public virtual IDropDownList LineStartScale
        {
            get
            {
                return m_oLineStartScale;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oLineStartScale, value);
            }
        }

        public virtual IDropDownList LineEnd
        {
            get
            {
                return m_oLineEnd;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oLineEnd, value);
            }
        }

        public virtual IDropDownList LineEndScale
        {
            get
            {
                return m_oLineEndScale;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oLineEndScale, value);
            }
        }

        /// <summary>
        /// Never reaches the provider; Load copies this local value into the model.
        /// </summary>
        public virtual BBColor LeaderFillColor
        {
            get
            {
                return m_oLeaderFillColor;
            }
            set
            {
                m_oLeaderFillColor = value;
            }
        }

        public IDropDownList Font
        {
            get
            {
                return m_oFont;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oFont, value);
            }
        }

        public virtual IDropDownList FontSize
        {
            get
            {
                return m_oFontSize;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oFontSize, value);
            }
        }

        /// <summary>
        /// Maps to the provider's AutoSizeFont. IsDisabled disables it while rich text is being
        /// edited.
        /// </summary>
        public bool AutoFontSize
        {
            get
            {
                return this.m_oAnnotationPropertyProvider.AutoSizeFont;
            }
            set
            {
                this.m_oAnnotationPropertyProvider.AutoSizeFont = value;
            }
        }

        public virtual float LineSpace
        {
            get
            {
                return m_oAnnotationPropertyProvider.LineSpace;
            }
            set
            {
                m_oAnnotationPropertyProvider.LineSpace = value;
            }
        }

        public virtual float Margin
        {
            get
            {
                return m_oAnnotationPropertyProvider.Margin;
            }
            set
            {
                m_oAnnotationPropertyProvider.Margin = value;
            }
        }

        public virtual BBColor? TextColor
        {
            get
            {
                return m_oAnnotationPropertyProvider.ColorFont;
            }
            set
            {
                m_oAnnotationPropertyProvider.ColorFont = value;
            }
        }

        public virtual IHorizontalAlignment HorizontalAlignment
        {
            get
            {
                return m_oHorizontalAlignment;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oHorizontalAlignment, value);
            }
        }

        public virtual IVerticalAlignment VerticalAlignment
        {
            get
            {
                return m_oVerticalAlignment;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oVerticalAlignment, value);
            }
        }

        public virtual IFontStyleSubPanel FontStyle
        {
            get
            {
                return m_oFontStyle;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oFontStyle, value);
            }
        }

        public virtual IFontScriptSubPanel ScriptStyle
        {
            get
            {
                return m_oScriptStyle;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oScriptStyle, value);
            }
        }

        public virtual ICountSymbolSubPanel Symbol
        {
            get
            {
                return m_oSymbol;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oSymbol, value);
            }
        }

        /// <summary>
        /// The panel works in percent and the provider stores a fraction: a CountScale of 1.5 reads
        /// as 150, and setting 75 stores 0.75.
        /// </summary>
        public virtual float Scale
        {
            get
            {
                return m_oAnnotationPropertyProvider.CountScale * 100.0f;
            }

            set
            {
                m_oAnnotationPropertyProvider.CountScale = value / 100.0f;
            }
        }

        /// <summary>
        /// The index must be a valid position in NOTE_ICONS. It selects a key there, ICON_KEYS maps
        /// the key forward to an icon name, and only when that lookup succeeds is the name written
        /// and a panel change raised; otherwise only the cached index changes.
        /// </summary>
        public virtual int Icon
        {
            get
            {
                return m_iSelectedIconIndex;
            }
            set
            {
                m_iSelectedIconIndex = value;

                //Update the icon in our generated markup
                string pIconName;
                if (Constants.ICON_KEYS.TryGetValueForward(Constants.NOTE_ICONS[m_iSelectedIconIndex], out pIconName))
                {
                    string s = pIconName;
                    m_oAnnotationPropertyProvider.Icon = s;
                    DoOnPanelChanged(null);
                }
            }
        }

        /// <summary>
        /// The index is resolved against the line styles that the active annotation supports, so
        /// the same index can mean different styles for different annotation types; an active
        /// annotation must exist.
        /// </summary>
        public virtual int SelectedStyle
        {
            get
            {
                return m_iSelectedStyle;
            }
            set
            {
                m_iSelectedStyle = value;
                LineStyleItem pStyle = GetSelectedLineStyle(m_oAnnotationPropertyProvider.ActiveAnnotation, m_iSelectedStyle);
                m_oAnnotationPropertyProvider.LineStyle = pStyle;
                DoOnPanelChanged(null);
            }
        }

        public virtual int SelectedLineStart
        {
            get
            {
                return m_iSelectedLineStart;
            }
            set
            {
                m_iSelectedLineStart = value;
                // Resolves the index among the line-start items that the active annotation
                // supports and writes that item's line-end type as the new start.
                LineEndItem pItem = GetSelectedLineStyleEnding(m_oAnnotationPropertyProvider.ActiveAnnotation, AnnotationPropertyEnu.Line_Start, value);
                m_oAnnotationPropertyProvider.LineStart = pItem.LineEndEnu;
                DoOnPanelChanged(null);
            }
        }

        public virtual int SelectedLineStartScale
        {
            get
            {
                return m_iSelectedLineStartScale;
            }
            set
            {
                m_iSelectedLineStartScale = value;
                // Resolves the index through the shared LINE_START_END_SCALES table; for example,
                // the entry at index 2 is parsed by GetLineEndScale and written as the start
                // scale.
                float pScale = GetLineStartEndScale(m_oAnnotationPropertyProvider.ActiveAnnotation, AnnotationPropertyEnu.Line_Start_Scale, value);
                m_oAnnotationPropertyProvider.LineStartScale = pScale;
                DoOnPanelChanged(null);
            }
        }

        public virtual int SelectedLineEndScale
        {
            get
            {
                return m_iSelectedLineEndScale;
            }
            set
            {
                m_iSelectedLineEndScale = value;
                // Uses the same scale table as the start scale and writes the result to
                // LineEndScale.
                float pScale = GetLineStartEndScale(m_oAnnotationPropertyProvider.ActiveAnnotation, AnnotationPropertyEnu.Line_End_Scale, value);
                m_oAnnotationPropertyProvider.LineEndScale = pScale;
                DoOnPanelChanged(null);
            }
        }

        public virtual int SelectedLineEnd
        {
            get
            {
                return m_iSelectedLineEnd;
            }
            set
            {
                m_iSelectedLineEnd = value;
                // Resolves the index among the line-end items the active annotation supports and
                // writes the item's type as the new end.
                LineEndItem pItem = GetSelectedLineStyleEnding(m_oAnnotationPropertyProvider.ActiveAnnotation, AnnotationPropertyEnu.Line_End, value);
                m_oAnnotationPropertyProvider.LineEnd = pItem.LineEndEnu;
                DoOnPanelChanged(null);
            }
        }

        public virtual int SelectedFontSize
        {
            get
            {
                return m_iSelectedFontSize;
            }
            set
            {
                m_iSelectedFontSize = value;
                // The index selects a string in SUPPORTED_FONT_SIZES that is parsed as an integer,
                // so an entry "12" sets a font size of 12; the index must be in range and the
                // entry must parse.
                m_oAnnotationPropertyProvider.FontSize = int.Parse(Constants.SUPPORTED_FONT_SIZES[value]);
                DoOnPanelChanged(null);
            }
        }

        public virtual int SelectedFont
        {
            get
            {
                return m_iSelectedFont;
            }
            set
            {
                m_iSelectedFont = value;

                // The index is used directly as a position in the FONTS list, the same list
                // GetFontIndex searches by family name.
                m_oAnnotationPropertyProvider.FontItem = GetSelectedFont(value);
                DoOnPanelChanged(null);
            }
        }

        public virtual int SelectedShape
        {
            get
            {
                return m_iSelectedShape;
            }
            set
            {
                m_iSelectedShape = value;
                // An index outside TEXT_SHAPE_ITEMS, or one whose entry is null, becomes the
                // enum's zero value.
                AnnotationFreeText.FreeTextShapeEnu pShape = GetTextShape(m_oAnnotationPropertyProvider.ActiveAnnotation, value);
                m_oAnnotationPropertyProvider.TextShape = pShape;
                DoOnPanelChanged(null);
            }
        }

        public virtual IDropDownList UnderlineStyle
        {
            get
            {
                return m_oUnderlineStyle;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oUnderlineStyle, value);
            }
        }

        public virtual int SelectedUnderlineStyle
        {
            get
            {
                return m_iSelectedUnderlineStyle;
            }
            set
            {
                m_iSelectedUnderlineStyle = value;
                // An out-of-range index, including -1, becomes the enum's zero value and is still
                // written to the provider.
                AnnotationUnderline.UnderlineModeEnum pMode = GetUnderlineStyle(value);
                m_oAnnotationPropertyProvider.UnderlineStyle = pMode;
                DoOnPanelChanged(null);
            }
        }

        public virtual IDropDownList HyperlinkStyle
        {
            get
            {
                return m_oHyperlinkStyle;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref m_oHyperlinkStyle, value);
            }
        }

        public virtual int SelectedHyperlinkStyle
        {
            get
            {
                return m_iSelectedHyperlinkStyle;
            }
            set
            {
                m_iSelectedHyperlinkStyle = value;
                // Indexes HYPERLINK_STYLE_ITEMS directly, without filtering by the annotation's
                // supported properties.
                LineStyleItem pStyle = GetSelectedHyperlinkStyle(m_iSelectedHyperlinkStyle);
                m_oAnnotationPropertyProvider.HyperlinkStyle = pStyle;
                DoOnPanelChanged(null);
            }
        }

        /// <summary>
        /// A fixed panel height of 350 that does not depend on which properties are shown.
        /// </summary>
        public virtual float Height
        {
            get
            {
                return 350;
            }
        }

        #endregion

        #region Utility Functions

        #region Public Utility Functions

        /// <summary>
        /// Only a property named Size of type float or Invert of type bool can be hidden. A
        /// LineStyleItem whose title starts with "Cloud" (in any case) keeps them shown, while any
        /// other LineStyleItem title, such as "Dashed", hides them. When the provider's style is
        /// not a LineStyleItem, they stay shown.
        /// </summary>
        public override bool IsHidden(PropertyInfo pProperty)
        {
            if ((pProperty.Name == SizeLabel && pProperty.PropertyType == typeof(float)) ||
                 (pProperty.Name == InvertLabel && pProperty.PropertyType == typeof(bool)))
            {
                LineStyleItem pStyle = m_oAnnotationPropertyProvider.LineStyle as LineStyleItem;
                if (pStyle != null)
                {
                    if (pStyle.Title.StartsWith(@"Cloud", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// AutoFontSize is disabled while the current interaction is rich text editing. Otherwise a
        /// property is disabled when there is no document context, when the document forbids
        /// commenting, when any active annotation is locked, or when the active annotation is
        /// read-only.
        /// </summary>
        public override bool IsDisabled(PropertyInfo pInfo)
        {
            //Special cases
            if (pInfo.Name == "AutoFontSize" && (PlatformCommon.AApplicationBase.Core.InputManagerInterface.CurrentInteraction is PlatformCommon.AEditRichText))
            {
                return true;
            }

            //General rules
            Mirilix.Core.Framework.DocumentView.IDocumentContextCore pContext = m_oAnnotationPropertyProvider.ActiveDocumentContext;
            bool isLocked = false;
            // The locks are ORed over every active annotation, so one locked annotation disables
            // the whole panel.
            foreach (Annotation annotation in m_oAnnotationPropertyProvider.ActiveAnnotations)
            {
                isLocked |= annotation.Locked;
            }
            if (pContext != null)
            {
                // The || operators stop at the first true term, so the read-only check is reached
                // only when commenting is allowed and nothing is locked.
                return !pContext.Document.DocSecurityFlags.CanComment || isLocked || m_oAnnotationPropertyProvider.ActiveAnnotation.ReadOnly;
            }
            return true;
        }
        #endregion

        #region Private Utility Functions

        /// <summary>
        /// Returns the mode at that position in UNDERLINE_STYLES, or the enum's zero value for any
        /// index outside the array, including -1.
        /// </summary>
        public AnnotationUnderline.UnderlineModeEnum GetUnderlineStyle(int pIndex)
        {
            if (pIndex >= 0 && pIndex < AnnotationPropertyManager.UNDERLINE_STYLES.Length)
            {
                return AnnotationPropertyManager.UNDERLINE_STYLES[pIndex].Mode;
            }
            return 0;
        }

        public LineStyleItem GetSelectedLineStyle(Annotation pActive, int pIndex)
        {
            // The style table is filtered by the annotation's supported properties, and the entry
            // at the index is returned as a LineStyleItem; an entry of another type gives null.
            ALineStyle[] pStyles = AnnotationPropertyManager.GetStylesForType(AnnotationPropertyEnu.Line_Style, pActive.SupportedProperties);
            return pStyles[pIndex] as LineStyleItem;
        }

        public LineEndItem GetSelectedLineStyleEnding(Annotation pActive, AnnotationPropertyEnu pLineType, int pIndex)
        {
            // Works like the line-style lookup but takes the table for the requested line end,
            // start or end.
            ALineStyle[] pStyles = AnnotationPropertyManager.GetStylesForType(pLineType, pActive.SupportedProperties);
            return pStyles[pIndex] as LineEndItem;
        }

        public AFontItem GetSelectedFont(int pIndex)
        {
            // No bounds check: the index must be a valid position in FONTS.
            return AnnotationPropertyManager.FONTS[pIndex];
        }

        public LineStyleItem GetSelectedLineStyle(AnnotationLine pActive)
        {
            // Uses the model's current Style index instead of a passed index, so it needs Load to
            // have built the Style list.
            ALineStyle[] pStyles = AnnotationPropertyManager.GetStylesForType(AnnotationPropertyEnu.Line_Style, pActive.SupportedProperties);
            return pStyles[ThisModel.Style.SelectedIndex] as LineStyleItem;
        }

        public float GetLineStartEndScale(Annotation pActive, AnnotationPropertyEnu pLineType, int pIndex)
        {
            // The scale table is the same for both ends; its string entry is turned into a float
            // by GetLineEndScale.
            string pValue = AnnotationPropertyManager.LINE_START_END_SCALES[pIndex];
            return AnnotationPropertyManager.GetLineEndScale(pValue);
        }

        public AnnotationFreeText.FreeTextShapeEnu GetTextShape(Annotation pAnnotation, int pIndex)
        {
            // Guards both the range and a null entry, and returns the enum's zero value in either
            // case.
            if (pIndex >= 0 && pIndex < AnnotationPropertyManager.TEXT_SHAPE_ITEMS.Length)
            {
                TextShapeItem pItem = AnnotationPropertyManager.TEXT_SHAPE_ITEMS[pIndex];
                if (pItem != null)
                {
                    return pItem.TextShapeEnu;
                }
            }
            return 0;

        }

        /// <summary>
        /// The initial 0 stays only for a null annotation or for a border with neither a pattern
        /// nor clouds; otherwise MatchStyleItem must assign the index through its out parameter.
        /// </summary>
        private int GetLineStyleIndex(Annotation pLine)
        {
            int pIndex = 0;
            if (pLine != null)
            {
                if (pLine.BorderPattern != null || pLine.BorderEffect == Annotation.BorderEffectEnum.Clouds)
                {
                    AnnotationPropertyManager.MatchStyleItem(AnnotationPropertyManager.LINE_STYLE_ALL_ITEMS, pLine, out pIndex);
                }
            }
            return pIndex;
        }

        private int GetLineStartEndIndex(LineEndItem[] pItems, Annotation.LineEndEnum pEndType)
        {
            // Returns the position of the first item whose line-end type matches, or -1 if none
            // does.
            return Array.FindIndex(pItems, item => item.LineEndEnu == pEndType);
        }

        private int GetScaleIndex(float scale)
        {
            // Each table entry is parsed with GetLineEndScale and compared to the given scale with
            // BBMath.Equals rather than ==.
            return Array.FindIndex(AnnotationPropertyManager.LINE_START_END_SCALES, item => BBMath.Equals(AnnotationPropertyManager.GetLineEndScale(item), scale));
        }

        private int GetShapeIndex(AnnotationFreeText pActive)
        {
            // Returns 0 for a null annotation, otherwise the first shape entry equal to the
            // annotation's shape, or -1.
            if (pActive != null)
            {
                return Array.FindIndex(AnnotationPropertyManager.TEXT_SHAPE_ITEMS, s => s.TextShapeEnu == pActive.Shape);
            }
            return 0;
        }

        private int GetSelectedUnderlineStyle(AnnotationUnderline.UnderlineModeEnum pMode)
        {
            // Returns the first underline entry with the given mode, or -1.
            return Array.FindIndex(AnnotationPropertyManager.UNDERLINE_STYLES, s => s.Mode == pMode);
        }

        public LineStyleItem GetSelectedHyperlinkStyle(int pIndex)
        {
            ALineStyle[] pStyles = AnnotationPropertyManager.HYPERLINK_STYLE_ITEMS;
            return pStyles[pIndex] as LineStyleItem;
        }

        /// <summary>
        /// Collects the default font size of every active annotation in the application's current
        /// document context that is markup, supports font size and has rich text. The first size is
        /// kept; a different one clears it and ends the loop. If all sizes are 12, the string "12"
        /// is looked up in SUPPORTED_FONT_SIZES; 12 and 14 give -1, and so does finding no
        /// qualifying annotation.
        /// </summary>
        private int GetFontSizeIndex(Annotation pActive)
        {
            // A null active annotation selects the first size rather than signalling "no match"
            // with -1.
            if (pActive == null)
            {
                return 0;
            }
            else
            {
                float? pSize = null;
                foreach (Annotation active in PlatformCommon.AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations)
                {
                    AnnotationMarkup pMarkup = active as AnnotationMarkup;
                    if ((pMarkup != null) &&
                        ((pMarkup.SupportedProperties & (AnnotationPropertyEnu.Font_Size)) == AnnotationPropertyEnu.Font_Size))
                    {
                        PDFRichText pText = pMarkup.RichText;
                        if (pText != null)
                        {
                            if (!pSize.HasValue)
                            {
                                pSize = pText.DefaultFontSize;
                            }
                            else if (!BBMath.Equals(pSize.GetValueOrDefault(), pText.DefaultFontSize))
                            {
                                pSize = null;
                                break;
                            }
                        }
                    }
                }
                // The string is built with the default ToString, so it must match the table's text
                // exactly; when pSize is null the string is unused because the result is -1.
                var strSize = pSize.GetValueOrDefault().ToString();
                return (pSize != null) ? Array.FindIndex(Constants.SUPPORTED_FONT_SIZES, s => s == strSize) : -1;
            }
        }

        private int GetFontIndex(AFontItem pItem)
        {
            if (pItem == null)
            {
                return -1;
            }
            // Matches on family name alone and returns the first match, so fonts that share a
            // family map to one index.
            return AnnotationPropertyManager.FONTS.FindIndex(s => s.FamilyName == pItem.FamilyName);
        }

        /// <summary>
        /// The note icon list's entry at that index (the list whose index Icon maps to an icon name),
        /// or null outside the list.
        /// </summary>
        public IDropDownListItem GetDropDownItem(int pIndex)
        {
            // A missing icon list, a missing item list and an out-of-range index all give null
            // instead of throwing.
            List<IDropDownListItem> oItems = ThisModel.Icon == null ? null : ThisModel.Icon.Items;
            return (oItems != null && pIndex >= 0 && pIndex < oItems.Count) ? oItems[pIndex] : null;
        }

        private int GetSelectedIconIndex(string pName)
        {
            string pKey;
            // The icon name is mapped back to its key, and that key's position in NOTE_ICONS is
            // the index; a key not in NOTE_ICONS gives -1.
            Constants.ICON_KEYS.TryGetValueBackward(pName, out pKey);
            return Array.FindIndex(Constants.NOTE_ICONS, s => s == pKey);
        }

        private int GetSelectedHyperlinkStyleIndex(Annotation pLine)
        {
            // The 0 remains only for a null annotation, because MatchStyleItem assigns pIndex
            // through its out parameter.
            int pIndex = 0;
            if (pLine != null)
            {
                AnnotationPropertyManager.MatchStyleItem(AnnotationPropertyManager.HYPERLINK_STYLE_ITEMS, pLine, out pIndex);
            }
            return pIndex;
        }

        public int GetTextBoxShapeIndex(AnnotationFreeText.FreeTextShapeEnu pShape)
        {
            // Always overwritten, because MatchTextShape assigns the index through its out
            // parameter.
            int shapeIndex = 0;
            AnnotationPropertyManager.MatchTextShape(AnnotationPropertyManager.TEXT_SHAPE_ITEMS, pShape, out shapeIndex);
            return shapeIndex;
        }

        #endregion

        #endregion

        #region IPropertiesPanel

        /// <summary>
        /// Color and TextColor must always have a color, while every other name allows "no color";
        /// the switch compares names exactly, including case.
        /// </summary>
        public virtual bool SupportsNoColor(string pPropertyName)
        {
            switch (pPropertyName)
            {
                case "Color":
                    return false;
                case "TextColor":
                    return false;
                default:
                    return true;
            }
        }

        public override bool IsPropertySupported(string pPropertyName)
        {
            // Uses the case-insensitive set filled by SupportProperty.
            return m_oSupportedProperties.Contains(pPropertyName);
        }

        /// <summary>
        /// Expects a LineStyleItem. A pattern takes precedence and gives a dashed border with no
        /// effect. Failing that, a cloud intensity other than -1 gives a solid clouded border with
        /// that intensity. Anything else resets the border to solid with no pattern or effect.
        /// </summary>
        public void UpdateLineStyle(Annotation pAnnotation, ALineStyle pItem)
        {
            LineStyleItem pStyle = pItem as LineStyleItem;

            if (pStyle.Pattern != null)
            {
                // Clears the cloud effect as well as setting the dash, so switching from clouds to
                // dashes leaves no cloud behind.
                pAnnotation.BorderStyle = Annotation.BorderStyleEnu.Dashed;
                pAnnotation.BorderPattern = pStyle.Pattern;
                pAnnotation.BorderEffect = Annotation.BorderEffectEnum.None;
            }
            else if (pStyle.CloudIntensity != -1)
            {
                pAnnotation.BorderStyle = Annotation.BorderStyleEnu.Solid;
                // The pattern is cleared so a cloud style never keeps an earlier dash pattern.
                pAnnotation.BorderPattern = null;
                pAnnotation.BorderEffect = Annotation.BorderEffectEnum.Clouds;
                pAnnotation.BorderEffectIntensity = pStyle.CloudIntensity;
            }
            else
            {
                /* default border style */
                pAnnotation.BorderStyle = Annotation.BorderStyleEnu.Solid;
                pAnnotation.BorderPattern = null;
                pAnnotation.BorderEffect = Annotation.BorderEffectEnum.None;
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Horizontal alignment commands set the provider's FontAlignment, and their query methods
        /// give the checked state by comparing against it.
        /// </summary>
        private void AlignLeft(object pParameter)
        {
            PropertyProvider.FontAlignment = Annotation.JustificationEnu.Left;
        }

        private bool IsAlignLeft()
        {
            return PropertyProvider.FontAlignment == Annotation.JustificationEnu.Left;
        }

        private void AlignCenter(object pParameter)
        {
            PropertyProvider.FontAlignment = Annotation.JustificationEnu.Center;
        }

        private bool IsAlignCenter()
        {
            return PropertyProvider.FontAlignment == Annotation.JustificationEnu.Center;
        }

        private void AlignRight(object pParameter)
        {
            PropertyProvider.FontAlignment = Annotation.JustificationEnu.Right;
        }

        private bool IsAlignRight()
        {
            return PropertyProvider.FontAlignment == Annotation.JustificationEnu.Right;
        }

        /// <summary>
        /// Vertical alignment uses the rich text vertical justification, which is a separate value
        /// from FontAlignment.
        /// </summary>
        private void AlignTop(object pParameter)
        {
            PropertyProvider.FontVAlignment = PDFRichText.VJustificationEnu.Top;
        }

        private bool IsAlignTop()
        {
            return PropertyProvider.FontVAlignment == PDFRichText.VJustificationEnu.Top;
        }

        private void AlignMiddle(object pParameter)
        {
            PropertyProvider.FontVAlignment = PDFRichText.VJustificationEnu.Center;
        }

        private bool IsAlignMiddle()
        {
            return PropertyProvider.FontVAlignment == PDFRichText.VJustificationEnu.Center;
        }

        private void AlignBottom(object pParameter)
        {
            PropertyProvider.FontVAlignment = PDFRichText.VJustificationEnu.Bottom;
        }

        private bool IsAlignBottom()
        {
            return PropertyProvider.FontVAlignment == PDFRichText.VJustificationEnu.Bottom;
        }

        /// <summary>
        /// Reads the current flag and writes its inverse, so each execution flips bold whatever the
        /// parameter.
        /// </summary>
        private void Bold(object pParameter)
        {
            bool toggle = PropertyProvider.Bold;
            PropertyProvider.Bold = !toggle;
        }

        private bool IsBold()
        {
            return PropertyProvider.Bold;
        }

        /// <summary>
        /// Toggles italic the same way; the command parameter is ignored.
        /// </summary>
        private void Italic(object pParameter)
        {
            bool toggle = PropertyProvider.Italic;
            PropertyProvider.Italic = !toggle;
        }

        private bool IsItalic()
        {
            return PropertyProvider.Italic;
        }

        /// <summary>
        /// Toggles the rich text underline flag, which is not the underline annotation style chosen
        /// through UnderlineStyle.
        /// </summary>
        private void Underline(object pParameter)
        {
            bool toggle = PropertyProvider.FontUnderline;
            PropertyProvider.FontUnderline = !toggle;
        }

        private bool IsUnderline()
        {
            return PropertyProvider.FontUnderline;
        }

        /// <summary>
        /// Flips strikethrough by reading the current flag and writing its inverse.
        /// </summary>
        private void Strikeout(object pParameter)
        {
            bool toggle = PropertyProvider.FontStrikeThrough;
            PropertyProvider.FontStrikeThrough = !toggle;
        }

        private bool IsStrikeout()
        {
            return PropertyProvider.FontStrikeThrough;
        }

        /// <summary>
        /// Flips superscript on its own and leaves subscript as it is.
        /// </summary>
        private void Superscript(object pParameter)
        {
            PropertyProvider.FontSuperscript = !PropertyProvider.FontSuperscript;
        }

        private bool IsSuperscript()
        {
            return PropertyProvider.FontSuperscript;
        }

        /// <summary>
        /// Flips subscript on its own and leaves superscript as it is.
        /// </summary>
        private void Subscript(object pParameter)
        {
            PropertyProvider.FontSubscript = !PropertyProvider.FontSubscript;
        }

        private bool IsSubscript()
        {
            return PropertyProvider.FontSubscript;
        }

        #endregion
    }
}
