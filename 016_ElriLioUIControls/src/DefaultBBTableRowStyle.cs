/*
 * A row style with Normal, Hover and Selected backgrounds. Each background is read from the
 * current theme when invoked, so a theme switch shows on the next draw. A row that is selected and
 * hovered resolves to Selected, because SelectedHover is absent.
 */
namespace ElriLio.UIControls
{
	public class DefaultBBTableRowStyle : UIStyle {

		public DefaultBBTableRowStyle() : base() {

			var normal = new UIState {
				BackgroundColor = () => DefaultColors.Singleton.ColorTheme.Clear
			};

			var hover = new UIState {
				BackgroundColor = () => DefaultColors.Singleton.ColorTheme.Hover
			};

			var selected = new UIState {
				BackgroundColor = () => DefaultColors.Singleton.ColorTheme.Selected
			};

			AddState (UIStateEnum.Normal, normal);
			AddState (UIStateEnum.Hover, hover);
			AddState (UIStateEnum.Selected, selected);
		}

	}
}
