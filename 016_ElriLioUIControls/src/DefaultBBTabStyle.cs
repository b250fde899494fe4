/*
 * Defines six states for individual tabs: normal, hover and pressed, plus a selected counterpart
 * of each. All six share the default font and primary text color, and only the background changes.
 * Backgrounds come from DefaultColors.Singleton through delegates, so they are read each time a
 * state is queried. The base gets true, which its comment marks as singleton.
 */
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	public class DefaultBBTabStyle : Style
	{
		public DefaultBBTabStyle ()
			: base (true) // always singleton
		{
			UIState normal = new UIState () {
				BackgroundColor = delegate {
					return DefaultColors.Singleton.DefaultRecessed;
				},
				Font = delegate {
					return Fonts.DefaultBBFont;
				},
				TextColor = delegate {
					return DefaultColors.Singleton.DefaultPrimaryText;
				},
			};

			// Selected, selected-hover and selected-press take their backgrounds from the
			// selection colors rather than the general hover and press colors.
			UIState selected = new UIState () {
				BackgroundColor = delegate {
					return DefaultColors.Singleton.DefaultSelection;
				},
				Font = delegate {
					return Fonts.DefaultBBFont;
				},
				TextColor = delegate {
					return DefaultColors.Singleton.DefaultPrimaryText;
				},
			};

			UIState selectedHover = new UIState () {
				BackgroundColor = delegate {
					return DefaultColors.Singleton.DefaultSelectionHover;
				},
				Font = delegate {
					return Fonts.DefaultBBFont;
				},
				TextColor = delegate {
					return DefaultColors.Singleton.DefaultPrimaryText;
				},
			};

			UIState selectedPress = new UIState () {
				BackgroundColor = delegate {
					return DefaultColors.Singleton.DefaultSelectedPress;
				},
				Font = delegate {
					return Fonts.DefaultBBFont;
				},
				TextColor = delegate {
					return DefaultColors.Singleton.DefaultPrimaryText;
				},
			};

			UIState hover = new UIState () {
				BackgroundColor = delegate {
					return DefaultColors.Singleton.DefaultHover;
				},
				Font = delegate {
					return Fonts.DefaultBBFont;
				},
				TextColor = delegate {
					return DefaultColors.Singleton.DefaultPrimaryText;
				},
			};

			// Unlike the field style's pressed state, this uses DefaultPress directly, with no
			// blend against Clear.
			UIState pressed = new UIState () {
				BackgroundColor = delegate {
					return DefaultColors.Singleton.DefaultPress;
				},
				Font = delegate {
					return Fonts.DefaultBBFont;
				},
				TextColor = delegate {
					return DefaultColors.Singleton.DefaultPrimaryText;
				},
			};

			// All six UIStateEnum values used here get their own state; the registration order
			// mixes selected and unselected states.
			this.AddState (UIStateEnum.Normal, normal);
			this.AddState (UIStateEnum.Selected, selected);
			this.AddState (UIStateEnum.SelectedHover, selectedHover);
			this.AddState (UIStateEnum.Hover, hover);
			this.AddState (UIStateEnum.SelectedPress, selectedPress);
			this.AddState (UIStateEnum.Pressed, pressed);
		}
	}
}
