/*
 * Registers a single Normal state for tables. The font and every color are delegates that read
 * Fonts or DefaultColors.Singleton only when called, so they return whatever the theme holds at
 * draw time rather than at construction.
 */
using AppKit;

namespace ElriLio.UIControls
{
    public class DefaultBBTableStyle : Style, IStyle
    {
        public DefaultBBTableStyle()
            : base(false)
        {
            var Normal = new UIState
            {
                BackgroundColor = () => DefaultColors.Singleton.DefaultUIBackground,
                Font = () => Fonts.DefaultBBFont,
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
                ForegroundColor = () => DefaultColors.Singleton.DefaultUIForeground,
                BorderColor = () => DefaultColors.Singleton.DefaultControlOutline,
                TextSelectionColor = () => DefaultColors.Singleton.DefaultSelectionFocused,
            };


            AddState(UIStateEnum.Normal, Normal);
        }
    }
}
