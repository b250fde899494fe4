/*
 * Adds Selected and SelectedHover states on top of the states the DefaultBBFieldStyle constructor
 * registers. The two new states share the font, text color, outline-colored foreground and focused
 * selection color. They differ only in background, selection versus selection-hover, so a selected
 * field changes shade under the mouse.
 */
using AppKit;

namespace ElriLio.UIControls
{
    public class DefaultBBToggleableFieldStyle : DefaultBBFieldStyle
    {
        public DefaultBBToggleableFieldStyle()
            : base()
        {
            // The foreground uses the control outline color rather than the UI foreground.
            var Selected = new UIState
            {
                BackgroundColor = () => DefaultColors.Singleton.DefaultSelection,
                Font = () => Fonts.DefaultBBFont,
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
                ForegroundColor = () => DefaultColors.Singleton.DefaultControlOutline,
                TextSelectionColor = () => DefaultColors.Singleton.DefaultSelectionFocused
            };

            var SelectedHover = new UIState
            {
                BackgroundColor = () => DefaultColors.Singleton.DefaultSelectionHover,
                Font = () => Fonts.DefaultBBFont,
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
                ForegroundColor = () => DefaultColors.Singleton.DefaultControlOutline,
                TextSelectionColor = () => DefaultColors.Singleton.DefaultSelectionFocused
            };

            AddState(UIStateEnum.Selected, Selected);
            AddState(UIStateEnum.SelectedHover, SelectedHover);
        }
    }
}
