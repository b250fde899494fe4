/*
 * Keeps the appearance panel's values in private fields behind virtual properties. Each setter
 * passes its field by reference, with the new value, to the base class's RaiseAndSetIfChanged, so
 * the base class writes the field and raises the change. The model stores values without checking
 * them: opacities, widths, sizes, spacing and scales take any float. The list and sub-panel
 * properties hold references that stay null until assigned. Per-type models can override any
 * property because all are virtual. An override that does not call the base setter also leaves the
 * field and its notification untouched.
 */
using Mirilix.Core.Graphics;
using Mirilix.Tabs.Properties;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    /// <summary>
    /// Backing model of the appearance panel and base of every per-type panel model. It only
    /// holds the values: the view model decides which of them the panel shows, and each change is
    /// raised so the bindings carry it to the view model.
    /// </summary>
    public class AppearancePropertiesModel : ReactorObject, IAppearancePropertiesModel
    {
        /// <summary>
        /// The constructor sets nothing, so every field starts at its default: false, 0 or null. A
        /// panel that reads the model before it is filled sees those defaults, such as an Opacity
        /// of 0.
        /// </summary>
        private bool _Visible;
        /// <summary>
        /// Color, FillColor, TextColor and LineEndFillColor are nullable and can hold no value,
        /// while LeaderFillColor is a plain BBColor and always holds one.
        /// </summary>
        private BBColor? _Color;
        private BBColor? _FillColor;
        private bool _Highlight;
        private float _Opacity;
        private float _FillOpacity;
        private float _LineWidth;
        /// <summary>
        /// The IDropDownList fields hold list objects, not chosen values. Only replacing a list
        /// goes through a setter here; a selection changed inside an existing list never passes
        /// through this model.
        /// </summary>
        private IDropDownList _Style;
        private float _Size;
        private bool _Invert;
        private bool _ShowCaption;
        private bool _ShowCaptionLeaderLine;
        private bool _ShowAllMeasurements;
        /// <summary>
        /// The caption toggle list, like the dropdowns, is held by reference; toggling an entry
        /// inside it doesn't touch this field.
        /// </summary>
        private IToggledMultiSelectList _EditAndShowCaption;
        private bool _ShowCentroid;
        private IDropDownList _Shape;
        private IDropDownList _LineStart;
        private IDropDownList _LineStartScale;
        private IDropDownList _LineEnd;
        private IDropDownList _LineEndScale;
        private BBColor _LeaderFillColor;
        private IDropDownList _Font;
        private IDropDownList _FontSize;
        private bool _AutoFontSize;
        private float _LineSpace;
        private float _Margin;
        private BBColor? _TextColor;
        private IHorizontalAlignment _HorizontalAlignment;
        private IVerticalAlignment _VerticalAlignment;
        /// <summary>
        /// FontStyle, ScriptStyle and Symbol hold sub-panel objects by reference. Changes made
        /// inside a sub-panel don't pass through these setters; only assigning a different object
        /// does.
        /// </summary>
        private IFontStyleSubPanel _FontStyle;
        private IFontScriptSubPanel _ScriptStyle;
        private ICountSymbolSubPanel _Symbol;
        private float _Scale;
        private IDropDownList _Icon;
        private IDropDownList _UnderlineStyle;
        private BBColor? _LineEndFillColor;
        private IDropDownList _HyperlinkStyle;

        #region ctor

        /// <summary>
        /// Sets nothing, so a new model is usable at once but holds only defaults until its
        /// properties are assigned.
        /// </summary>
        public AppearancePropertiesModel()
        {
        }
        #endregion

        #region Model Properties

        /// <summary>
        /// Like every property below, the getter returns the field and the setter hands the field
        /// by ref to RaiseAndSetIfChanged instead of assigning it directly. An override must keep
        /// that call for both the stored value and the notification.
        /// </summary>
        public virtual bool Visible
        {
            get { return _Visible; }
            set { this.RaiseAndSetIfChanged(ref _Visible, value); }
        }

        public virtual BBColor? Color
        {
            get { return _Color; }
            set { this.RaiseAndSetIfChanged(ref _Color, value); }
        }

        public virtual BBColor? FillColor
        {
            get { return _FillColor; }
            set { this.RaiseAndSetIfChanged(ref _FillColor, value); }
        }

        public virtual bool Highlight
        {
            get { return _Highlight; }
            set { this.RaiseAndSetIfChanged(ref _Highlight, value); }
        }

        /// <summary>
        /// No range is enforced: negative values or values above 1 are stored as given, so any
        /// limit must come from the view or the caller.
        /// </summary>
        public virtual float Opacity
        {
            get { return _Opacity; }
            set { this.RaiseAndSetIfChanged(ref _Opacity, value); }
        }

        /// <summary>
        /// Stored separately from Opacity; setting one never changes the other.
        /// </summary>
        public virtual float FillOpacity
        {
            get { return _FillOpacity; }
            set { this.RaiseAndSetIfChanged(ref _FillOpacity, value); }
        }

        /// <summary>
        /// Any float is accepted, including zero and negative widths.
        /// </summary>
        public virtual float LineWidth
        {
            get { return _LineWidth; }
            set { this.RaiseAndSetIfChanged(ref _LineWidth, value); }
        }

        public virtual IDropDownList Style
        {
            get { return _Style; }
            set { this.RaiseAndSetIfChanged(ref _Style, value); }
        }

        public virtual float Size
        {
            get { return _Size; }
            set { this.RaiseAndSetIfChanged(ref _Size, value); }
        }

        public virtual bool Invert
        {
            get { return _Invert; }
            set { this.RaiseAndSetIfChanged(ref _Invert, value); }
        }

        public virtual bool ShowCaption
        {
            get { return _ShowCaption; }
            set { this.RaiseAndSetIfChanged(ref _ShowCaption, value); }
        }

        public virtual bool ShowCaptionLeaderLine
        {
            get { return _ShowCaptionLeaderLine; }
            set { this.RaiseAndSetIfChanged(ref _ShowCaptionLeaderLine, value); }
        }

        public virtual bool ShowAllMeasurements
        {
            get { return _ShowAllMeasurements; }
            set { this.RaiseAndSetIfChanged(ref _ShowAllMeasurements, value); }
        }

        public virtual IToggledMultiSelectList EditAndShowCaption
        {
            get { return _EditAndShowCaption; }
            set { this.RaiseAndSetIfChanged(ref _EditAndShowCaption, value); }
        }

        public virtual bool ShowCentroid
        {
            get { return _ShowCentroid; }
            set { this.RaiseAndSetIfChanged(ref _ShowCentroid, value); }
        }

        public virtual IDropDownList Shape
        {
            get { return _Shape; }
            set { this.RaiseAndSetIfChanged(ref _Shape, value); }
        }

        public virtual IDropDownList LineStart
        {
            get { return _LineStart; }
            set { this.RaiseAndSetIfChanged(ref _LineStart, value); }
        }

        public virtual IDropDownList LineStartScale
        {
            get { return _LineStartScale; }
            set { this.RaiseAndSetIfChanged(ref _LineStartScale, value); }
        }

        public virtual IDropDownList LineEnd
        {
            get { return _LineEnd; }
            set { this.RaiseAndSetIfChanged(ref _LineEnd, value); }
        }

        public virtual IDropDownList LineEndScale
        {
            get { return _LineEndScale; }
            set { this.RaiseAndSetIfChanged(ref _LineEndScale, value); }
        }

        /// <summary>
        /// Not nullable, unlike the other colors, so there is no "no color" state; an unset model
        /// holds default(BBColor).
        /// </summary>
        public virtual BBColor LeaderFillColor
        {
            get { return _LeaderFillColor; }
            set { this.RaiseAndSetIfChanged(ref _LeaderFillColor, value); }
        }

        public virtual IDropDownList Font
        {
            get { return _Font; }
            set { this.RaiseAndSetIfChanged(ref _Font, value); }
        }

        /// <summary>
        /// FontSize is a list object, and the chosen size is whatever that list holds selected.
        /// </summary>
        public virtual IDropDownList FontSize
        {
            get { return _FontSize; }
            set { this.RaiseAndSetIfChanged(ref _FontSize, value); }
        }

        /// <summary>
        /// Kept apart from FontSize: nothing here clears or recomputes FontSize when AutoFontSize
        /// changes.
        /// </summary>
        public virtual bool AutoFontSize
        {
            get { return _AutoFontSize; }
            set { this.RaiseAndSetIfChanged(ref _AutoFontSize, value); }
        }

        public virtual float LineSpace
        {
            get { return _LineSpace; }
            set { this.RaiseAndSetIfChanged(ref _LineSpace, value); }
        }

        /// <summary>
        /// Margin and LineSpace accept any float, including negatives.
        /// </summary>
        public virtual float Margin
        {
            get { return _Margin; }
            set { this.RaiseAndSetIfChanged(ref _Margin, value); }
        }

        public virtual BBColor? TextColor
        {
            get { return _TextColor; }
            set { this.RaiseAndSetIfChanged(ref _TextColor, value); }
        }

        public virtual IHorizontalAlignment HorizontalAlignment
        {
            get { return _HorizontalAlignment; }
            set { this.RaiseAndSetIfChanged(ref _HorizontalAlignment, value); }
        }

        public virtual IVerticalAlignment VerticalAlignment
        {
            get { return _VerticalAlignment; }
            set { this.RaiseAndSetIfChanged(ref _VerticalAlignment, value); }
        }

        public virtual IFontStyleSubPanel FontStyle
        {
            get { return _FontStyle; }
            set { this.RaiseAndSetIfChanged(ref _FontStyle, value); }
        }

        public virtual IFontScriptSubPanel ScriptStyle
        {
            get { return _ScriptStyle; }
            set { this.RaiseAndSetIfChanged(ref _ScriptStyle, value); }
        }

        public virtual ICountSymbolSubPanel Symbol
        {
            get { return _Symbol; }
            set { this.RaiseAndSetIfChanged(ref _Symbol, value); }
        }

        /// <summary>
        /// Stored unchecked, and starts at 0 like every other float here.
        /// </summary>
        public virtual float Scale
        {
            get { return _Scale; }
            set { this.RaiseAndSetIfChanged(ref _Scale, value); }
        }

        public virtual IDropDownList Icon
        {
            get { return _Icon; }
            set { this.RaiseAndSetIfChanged(ref _Icon, value); }
        }

        public virtual IDropDownList UnderlineStyle
        {
            get { return _UnderlineStyle; }
            set { this.RaiseAndSetIfChanged(ref _UnderlineStyle, value); }
        }

        /// <summary>
        /// Nullable, so a line end can carry no fill, whereas LeaderFillColor always carries a
        /// value.
        /// </summary>
        public virtual BBColor? LineEndFillColor
        {
            get { return _LineEndFillColor; }
            set { this.RaiseAndSetIfChanged(ref _LineEndFillColor, value); }
        }

        public virtual IDropDownList HyperlinkStyle
        {
            get { return _HyperlinkStyle; }
            set { this.RaiseAndSetIfChanged(ref _HyperlinkStyle, value); }
        }

        #endregion
    }
}
