/*
 * Color item style whose Normal, Hover, Selected and SelectedHover states set only
 * ForegroundColor; each color is a lambda, so it is read at each call rather than fixed when the
 * style is built.
 */
using AppKit;

namespace ElriLio.UIControls
{
	public class BBStyledColorItemStyle : Style
	{
		public BBStyledColorItemStyle() : base(true)
		{
			UIState normalStyle = new UIState
			{ 
				ForegroundColor = () => DefaultColors.Singleton.DefaultControlOutline 
			};

			UIState hoverStyle = new UIState 
			{ 
				ForegroundColor = () => NSColor.ControlHighlight
			};


			UIState selectedStyle = new UIState 
			{ 
				ForegroundColor = () => NSColor.ControlLightHighlight
			};

			UIState selectedHoverStyle = new UIState
			{
				ForegroundColor = () => NSColor.ControlHighlight
			};

			AddState (UIStateEnum.Normal, normalStyle);
			AddState (UIStateEnum.Hover, hoverStyle);
			AddState (UIStateEnum.Selected, selectedStyle);
			AddState (UIStateEnum.SelectedHover, selectedHoverStyle);
		}
	}
}
