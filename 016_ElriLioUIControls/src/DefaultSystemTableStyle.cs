/*
 * Has the same single-Normal-state shape as DefaultBBTableStyle, but uses AppKit system colors and
 * the system font. It therefore follows the macOS appearance instead of the app's own theme.
 */
using AppKit;

namespace ElriLio.UIControls
{
    public class DefaultSystemTableStyle : Style, IStyle
    {
        public DefaultSystemTableStyle()
            : base(false)
        {
            var normal = new UIState
            {
                BackgroundColor = () => NSColor.ControlBackground,
                Font = () => Fonts.DefaultSystemFont,
                TextColor = () => NSColor.Text,
                ForegroundColor = () => NSColor.Header,
                BorderColor = () => NSColor.WindowFrame,
                TextSelectionColor = () => NSColor.SelectedControlText
            };

            AddState(UIStateEnum.Normal, normal);
        }
    }
}
