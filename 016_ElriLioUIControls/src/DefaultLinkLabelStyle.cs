/*
 * Defines two link label styles. The BB style uses the BB font in BB blue, a dimmed blue when
 * disabled and a separate hover blue. The system style uses the system font in BB blue and
 * AppKit's disabled text color.
 */
using AppKit;

namespace ElriLio.UIControls
{
	public class DefaultBBLinkLabelStyle : Style, IStyle
	{
		public DefaultBBLinkLabelStyle()
			: base(false)
		{
			// The fonts and colors are lambdas, so they are read each time a state is queried
			// rather than fixed here.
			UIState normalState = new UIState{ Font = () => Fonts.DefaultBBFont, TextColor = () => DefaultColors.Singleton.BBBlue };
			UIState disabledState = new UIState{ Font = () => Fonts.DefaultBBFont, TextColor = () => DefaultColors.GetDisabledColor(DefaultColors.Singleton.BBBlue) };
			UIState hoverState = new UIState{ Font = () => Fonts.DefaultBBFont, TextColor = () => DefaultColors.Singleton.BBBlueHover };

			AddState (UIStateEnum.Normal, normalState);
			AddState (UIStateEnum.Disabled, disabledState);
			AddState (UIStateEnum.Hover, hoverState);
		}
	}

	public class DefaultSystemLinkLabelStyle : Style, IStyle
	{
		public DefaultSystemLinkLabelStyle()
			: base(false)
		{
			UIState normalState = new UIState{ Font = () => Fonts.DefaultSystemFont, TextColor = () => DefaultColors.Singleton.BBBlue };
			// No hover state is added, unlike the BB style.
			UIState disabledState = new UIState{ Font = () => Fonts.DefaultSystemFont, TextColor = () => NSColor.DisabledControlText };

			AddState (UIStateEnum.Normal, normalState);
			AddState (UIStateEnum.Disabled, disabledState);
		}
	}
}
