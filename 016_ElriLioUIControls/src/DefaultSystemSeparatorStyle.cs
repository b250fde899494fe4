/*
 * Two separator styles, each with only a Normal state: one takes the line color from the system
 * quaternary label color, the other from the custom control outline color.
 */
using AppKit;

namespace ElriLio.UIControls
{
	public class DefaultSystemSeparatorStyle : Style
	{
		public DefaultSystemSeparatorStyle() : base (false)
		{
			UIState normalStyle = new UIState
			{
				ForegroundColor = () => NSColor.QuaternaryLabelColor
			};

			AddState (UIStateEnum.Normal, normalStyle);
		}
	}

	public class DefaultBBSeparatorStyle : Style
	{
		public DefaultBBSeparatorStyle() : base (false)
		{
			UIState normalStyle = new UIState
			{
				ForegroundColor = () => DefaultColors.Singleton.DefaultControlOutline
			};

			AddState (UIStateEnum.Normal, normalStyle);
		}
	}
}
