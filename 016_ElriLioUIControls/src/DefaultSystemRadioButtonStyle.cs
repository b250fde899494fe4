/*
 * A radio button style with a single Normal state that uses the system font and the system text
 * color, each looked up when the state is resolved.
 */
using AppKit;

namespace ElriLio.UIControls
{
    public class DefaultSystemRadioButtonStyle : Style
    {
        public DefaultSystemRadioButtonStyle() : base(false)
        {
            var normalState = new UIState()
            {
                Font = () => Fonts.DefaultSystemFont,
                TextColor = () => NSColor.Text,
            };
            AddState(UIStateEnum.Normal, normalState);
        }
    }
}
