/*
 * Tab control style with one normal state: a clear background, the system font and AppKit's Text
 * color. The base gets false, marked as not singleton.
 */
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	public class DefaultSystemTabControlStyle : Style
	{
		public DefaultSystemTabControlStyle ()
			: base (false) // default not singleton)
		{
			UIState normal = new UIState () {
				BackgroundColor = delegate {
					return DefaultColors.Singleton.Clear;
				},
				Font = delegate {
					return Fonts.DefaultSystemFont;
				},
				TextColor = delegate {
					return NSColor.Text;
				},
			};

			this.AddState (UIStateEnum.Normal, normal);
		}
	}
}
