/*
 * Builds the custom-look push button style with Normal, Hover, Pressed and Disabled states. Each
 * value is a lambda read from DefaultColors.Singleton or Fonts, so colors are looked up when a
 * state is applied rather than when the style is built. That is why reapplying a state after a
 * theme change picks up the new colors.
 */
using AppKit;

namespace ElriLio.UIControls
{
    public class DefaultBBButtonStyle : Style, IStyle
    {
		public DefaultBBButtonStyle() : base(true)
        {
			UIState standardUIState= new UIState
			{
				Font = () => Fonts.DefaultBBFont,
				TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
				BackgroundColor = () => DefaultColors.Singleton.DefaultControlFill,
				ForegroundColor = () => DefaultColors.Singleton.DefaultControlOutline,
			};

			// Hover and press change only the fill, blending it with the hover or press color;
			// text and outline stay as in Normal.
			UIState standardUIStateHover = new UIState
			{
				Font = () => Fonts.DefaultBBFont,
				TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
				BackgroundColor = () => DefaultColors.Blend(DefaultColors.Singleton.DefaultControlFill, DefaultColors.Singleton.DefaultHover),
				ForegroundColor = () => DefaultColors.Singleton.DefaultControlOutline,
			};

			UIState standardUIStatePress = new UIState
			{
				Font = () => Fonts.DefaultBBFont,
				TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
				BackgroundColor = () => DefaultColors.Blend(DefaultColors.Singleton.DefaultControlFill, DefaultColors.Singleton.DefaultPress),
				ForegroundColor = () => DefaultColors.Singleton.DefaultControlOutline,
			};

			// Disabled passes every color through GetDisabledColor and keeps the same font.
			UIState standardUIStateDisabled = new UIState
			{
				Font = () => Fonts.DefaultBBFont,
				TextColor = () => DefaultColors.GetDisabledColor(DefaultColors.Singleton.DefaultPrimaryText),
				BackgroundColor = () => DefaultColors.GetDisabledColor(DefaultColors.Singleton.DefaultControlFill),
				ForegroundColor = () => DefaultColors.GetDisabledColor(DefaultColors.Singleton.DefaultControlOutline),
			};

			// These keys match the states BBStyledButton requests: Normal, Hover, Pressed and
			// Disabled.
			AddState(UIStateEnum.Normal, standardUIState);
			AddState(UIStateEnum.Hover, standardUIStateHover);
			AddState(UIStateEnum.Pressed, standardUIStatePress);
			AddState(UIStateEnum.Disabled, standardUIStateDisabled);
        }
    }
}
