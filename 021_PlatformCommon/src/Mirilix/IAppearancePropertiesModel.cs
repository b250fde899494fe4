/*
 * Declares the appearance properties model, which is the full set of settable values an annotation
 * properties panel edits. The values cover visibility, colors and opacities, line styling and
 * ends, captions, text layout and fonts, count symbols and icons. Choice-type settings are
 * IDropDownList objects that carry both their items and a SelectedIndex. On/off and numeric
 * settings are plain bools and floats. Most colors are nullable BBColor?, so they may hold no
 * value; LeaderFillColor is the non-nullable exception.
 */
using Mirilix.Core.Graphics;
using Mirilix.Framework.Doc.Interface;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace Tabs
    {
        namespace Properties
        {
            public interface IAppearancePropertiesModel : IPropertiesModel
            {
                bool Visible { get; set; }
                BBColor? Color { get; set; }
                BBColor? FillColor { get; set; }
                bool Highlight { get; set; }
                float Opacity { get; set; }
                float FillOpacity { get; set; }
                float LineWidth { get; set; }
                IDropDownList Style { get; set; }
                float Size { get; set; }
                bool Invert { get; set; }
                bool ShowCaption { get; set; }
                bool ShowCaptionLeaderLine { get; set; }
                bool ShowAllMeasurements { get; set; }
                /// <summary>
                /// This is a toggled multi-select list rather than a drop-down, and the view model
                /// interface has no matching member.
                /// </summary>
                IToggledMultiSelectList EditAndShowCaption { get; set; }
                bool ShowCentroid { get; set; }
                IDropDownList Shape { get; set; }
                IDropDownList LineStart { get; set; }
                IDropDownList LineStartScale { get; set; }
                IDropDownList LineEnd { get; set; }
                IDropDownList LineEndScale { get; set; }
                BBColor LeaderFillColor { get; set; }
                IDropDownList Font { get; set; }
                IDropDownList FontSize { get; set; }
                bool AutoFontSize { get; set; }
                float LineSpace { get; set; }
                float Margin { get; set; }
                BBColor? TextColor { get; set; }
                IHorizontalAlignment HorizontalAlignment { get; set; }
                IVerticalAlignment VerticalAlignment { get; set; }
                IFontStyleSubPanel FontStyle { get; set; }
                IFontScriptSubPanel ScriptStyle { get; set; }
                ICountSymbolSubPanel Symbol { get; set; }
				float Scale { get; set; }
                IDropDownList Icon { get; set; }
                IDropDownList UnderlineStyle { get; set; }
                BBColor? LineEndFillColor { get; set; }
                IDropDownList HyperlinkStyle { get; set; }
            }
        }
    }
}
