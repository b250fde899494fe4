/*
 * System-look tab style with six states: Normal, Hover and Pressed for unselected tabs, and
 * Selected, SelectedHover and SelectedPress for the selected one. Only the background color
 * differs between them; the font and text color stay the same. Each color comes from a lambda, so
 * it is read when the state is applied.
 */
using AppKit;

namespace ElriLio.UIControls
{
	public class DefaultSystemTabStyle : Style
	{
		public DefaultSystemTabStyle () : base (true)
		{
			UIState standardUIState = new UIState
			{
				BackgroundColor = () => NSColor.White,
				Font = () => Fonts.DefaultSystemFont,
				TextColor = () => NSColor.Text,
			};
			UIState standardSelectedUIState = new UIState
			{
				BackgroundColor = () => NSColor.SelectedControl,
				Font = () => Fonts.DefaultSystemFont,
				TextColor = () => NSColor.Text,
			};
			UIState standardUIStateSelectedHover = new UIState
			{
				BackgroundColor = () => NSColor.ControlHighlight,
				Font = () => Fonts.DefaultSystemFont,
				TextColor = () => NSColor.Text,
			};
			// Uses the same background as the unselected Pressed state, so a pressed tab looks the
			// same whether or not it is selected.
			UIState standardUIStateSelectedPress = new UIState
			{
				BackgroundColor = () => NSColor.AlternateSelectedControl,
				Font = () => Fonts.DefaultSystemFont,
				TextColor = () => NSColor.Text,
			};
			UIState standardUIStateHover = new UIState
			{
				BackgroundColor = () => NSColor.ControlLightHighlight,
				Font = () => Fonts.DefaultSystemFont,
				TextColor = () => NSColor.Text,
			};
			UIState standardUIStatePress = new UIState
			{
				BackgroundColor = () => NSColor.AlternateSelectedControl,
				Font = () => Fonts.DefaultSystemFont,
				TextColor = () => NSColor.Text,
			};


			AddState (UIStateEnum.Normal, standardUIState);
			AddState (UIStateEnum.Selected, standardSelectedUIState);
			AddState (UIStateEnum.SelectedHover, standardUIStateSelectedHover);
			AddState (UIStateEnum.Hover, standardUIStateHover);
			AddState (UIStateEnum.SelectedPress, standardUIStateSelectedPress);
			AddState (UIStateEnum.Pressed, standardUIStatePress);
		}

	}
}
