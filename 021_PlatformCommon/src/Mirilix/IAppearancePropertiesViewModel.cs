/*
 * Declares the view model behind the appearance panel, mirroring most of the appearance properties
 * model. Besides the IDropDownList members, it adds int Selected indices for style, line end,
 * shape, underline style and hyperlink style. It replaces the model's Icon list with a plain int
 * and leaves out EditAndShowCaption and LineEndFillColor. GetDropDownItem maps an int index to a
 * list item, and SupportsNoColor is queried per property.
 */
using Mirilix.Core.Graphics;

namespace Mirilix
{
    namespace Tabs
    {
        namespace Properties
        {
            public interface IAppearancePropertiesViewModel : IPanelViewModel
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
                /// <summary>
                /// This is an integer here, whereas the model's Icon is an IDropDownList.
                /// </summary>
                int Icon { get; set; }
                int SelectedStyle { get; set; }
                int SelectedLineEnd { get; set; }
                int SelectedShape { get; set; }
                IDropDownList UnderlineStyle { get; set; }
                int SelectedUnderlineStyle { get; set; }
                IDropDownList HyperlinkStyle { get; set; }
                int SelectedHyperlinkStyle { get; set; }

                /// <summary>
                /// Read-only; Height is the only getter-only property of the interface.
                /// </summary>
                float Height { get; }

                /// <summary>
                /// Keyed by a property name passed as a string rather than by a typed member.
                /// </summary>
                bool SupportsNoColor(string pPropertyName);

                IDropDownListItem GetDropDownItem(int pIndex);
            }
        }
    }
}
