/*
 * A dropdown button style built from system colors and the system font, with a single Normal state
 * and the default focus ring. Each value is a lambda, so it is looked up each time the state is
 * read rather than fixed when the style is built.
 */
using AppKit;

namespace ElriLio.UIControls
{
    public class DefaultSystemDropdownButtonStyle : Style, IDropdownButtonStyle
    {
        public DefaultSystemDropdownButtonStyle() : base(false)
        {
            var normalState = new UIState
            {
                BackgroundColor = () => DefaultColors.Singleton.Clear,
                Font = () => Fonts.DefaultSystemFont,
                TextColor = () => NSColor.Text,
                ForegroundColor = () => NSColor.WindowFrame,
                TextSelectionColor = () => NSColor.SelectedControlText
            };
            AddState (UIStateEnum.Normal, normalState);
        }

        public NSFocusRingType FocusRingType => NSFocusRingType.Default;
    }
}
