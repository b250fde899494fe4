/*
 * Custom-look checkbox style with only a Normal state: the font and primary text color, which are
 * the two values the checkbox's SetState reads.
 */
using AppKit;

namespace ElriLio.UIControls
{
	public class DefaultBBCheckBoxStyle : Style, IStyle
    {
		public DefaultBBCheckBoxStyle () : base (false)
        {
			UIState standardUIState = new UIState
			{
				Font = () => Fonts.DefaultBBFont,
				TextColor = () => DefaultColors.Singleton.DefaultPrimaryText
			};
            
			AddState (UIStateEnum.Normal, standardUIState);
        }
    }
}
