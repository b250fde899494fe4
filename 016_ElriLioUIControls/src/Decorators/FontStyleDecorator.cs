/*
 * Copies every state of a base style into a new Style and swaps in a font converted to the given
 * traits. The color delegates are reused as they are, so they are still evaluated each time they
 * are read.
 */
using AppKit;

namespace ElriLio.UIControls.Decorators
{
    public class FontStyleDecorator : Style
    {
        public FontStyleDecorator(IStyle baseStyle, NSFontTraitMask pFontTraits)
            : base(false)
        {
            foreach (var state in baseStyle.States)
            {
                // The font is evaluated and converted once, at construction, so later changes to
                // what the base font delegate returns are not picked up.
                var fontState = state.Value.Font();

                if (fontState != null)
                    fontState = NSFontManager.SharedFontManager.ConvertFont(fontState, pFontTraits);

                AddState(state.Key, new UIState
                {
                    BackgroundColor = state.Value.BackgroundColor,
                    ForegroundColor = state.Value.ForegroundColor,
                    Font = () => fontState,
                    TextColor = state.Value.TextColor,
                    TextSelectionColor = state.Value.TextSelectionColor
                });
            }
        }
    }
}
