/*
 * A radio button style with a single Normal state that uses the app's default font and primary
 * text color, both read when the state is resolved.
 */
using AppKit;

namespace ElriLio.UIControls
{
	public class DefaultBBRadioButtonStyle : Style
	{
        public DefaultBBRadioButtonStyle() : base(false)
        {
            var normalState = new UIState()
            {
                Font = () => Fonts.DefaultBBFont,
				TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
            };
            AddState(UIStateEnum.Normal, normalState);
        }
	}
}
