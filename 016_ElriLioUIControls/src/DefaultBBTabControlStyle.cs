/*
 * Gives the tab control one normal state with the default UI background, the default font and the
 * primary text color. The base gets false, marked as not singleton.
 */
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	public class DefaultBBTabControlStyle : Style
	{
		public DefaultBBTabControlStyle ()
			: base (false) // not singleton
		{
			UIState normal = new UIState () {
				BackgroundColor = delegate {
					return DefaultColors.Singleton.DefaultUIBackground;
				},
				Font = delegate {
					return Fonts.DefaultBBFont;
				},
				TextColor = delegate {
					return DefaultColors.Singleton.DefaultPrimaryText;
				},
			};

			this.AddState (UIStateEnum.Normal, normal);
		}
	}
}
