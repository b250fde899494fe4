/*
 * System-look checkbox style with only a Normal state, using the system font and NSColor.Text, the
 * two values the checkbox reads.
 */
using AppKit;

namespace ElriLio.UIControls
{
	public class DefaultSystemCheckBoxStyle : Style, IStyle
    {
        public DefaultSystemCheckBoxStyle () : base(false)
        {
			UIState standardUIState = new UIState
			{
				Font = () => Fonts.DefaultSystemFont,
				TextColor = () => NSColor.Text
			};

            AddState(UIStateEnum.Normal, standardUIState);
        }
    }
}
