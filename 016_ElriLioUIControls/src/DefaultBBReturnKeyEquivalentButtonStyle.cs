/*
 * Two styles for return-key-equivalent buttons. The custom one has a blue fill with white text and
 * defines Normal, Hover, Pressed and Disabled; the system one uses system colors and defines only
 * Normal and Disabled. Derived states call the Normal lambdas when read instead of copying their
 * values, so any change in what Normal returns carries into those states.
 */
using AppKit;

namespace ElriLio.UIControls
{
	public class DefaultBBReturnKeyEquivalentButtonStyle : Style, IStyle
	{
		public DefaultBBReturnKeyEquivalentButtonStyle() : base(true)
		{
			UIState normalStyle = new UIState
			{
				Font = () => Fonts.DefaultBBFont,
				TextColor = () => NSColor.White,
				BackgroundColor = () => DefaultColors.Singleton.BBBlue,
				ForegroundColor = () => DefaultColors.Singleton.DefaultControlOutline
			};

			UIState hoverStyle = new UIState
			{
				Font = () => normalStyle.Font.Invoke(),
				TextColor = () => normalStyle.TextColor.Invoke(),
				BackgroundColor = () => DefaultColors.Singleton.BBBlueHover,
				ForegroundColor = () => normalStyle.ForegroundColor.Invoke()
			};

			UIState pressedStyle = new UIState
			{
				Font = () => normalStyle.Font.Invoke(),
				TextColor = () => normalStyle.TextColor.Invoke(),
				BackgroundColor = () => DefaultColors.Blend (normalStyle.BackgroundColor.Invoke(), DefaultColors.Singleton.DefaultPress),
				ForegroundColor = () => normalStyle.ForegroundColor.Invoke()
			};

			UIState disabledStyle = new UIState
			{
				Font = () => normalStyle.Font.Invoke(),
				TextColor = () => DefaultColors.GetDisabledColor(normalStyle.TextColor.Invoke()),
				BackgroundColor = () => DefaultColors.GetDisabledColor(DefaultColors.Singleton.DefaultControlFill),
				ForegroundColor = () => DefaultColors.GetDisabledColor(normalStyle.ForegroundColor.Invoke())
			};

			AddState (UIStateEnum.Normal, normalStyle);
			AddState (UIStateEnum.Hover, hoverStyle);
			AddState (UIStateEnum.Pressed, pressedStyle);
			AddState (UIStateEnum.Disabled, disabledStyle);
		}
	}

	public class DefaultSystemReturnKeyEquivalentButtonStyle : Style, IStyle
	{
		public DefaultSystemReturnKeyEquivalentButtonStyle() : base(false)
		{
			UIState normalStyle = new UIState
			{
				Font = () => Fonts.DefaultSystemFont,
				TextColor = () => NSColor.SelectedControlText,
				BackgroundColor = () => DefaultColors.Singleton.Clear,
				ForegroundColor = () => NSColor.WindowFrame
			};

			UIState disabledStyle = new UIState
			{
				Font = () => normalStyle.Font.Invoke(),
				TextColor = () => NSColor.DisabledControlText,
				BackgroundColor = () => normalStyle.BackgroundColor.Invoke(),
				ForegroundColor = () => normalStyle.ForegroundColor.Invoke()
			};

			AddState (UIStateEnum.Normal, normalStyle);
			AddState (UIStateEnum.Disabled, disabledStyle);
		}
	}
}
