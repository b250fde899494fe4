using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	/// <summary>
	/// Label look that follows the system appearance, with only a Normal state and the system text
	/// colour.
	/// </summary>
	public class DefaultSystemLabelStyle : Style, ILabelStyle
	{
		public DefaultSystemLabelStyle ()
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

		#region ILabelStyle implementation

		/// <summary>
		/// The system label style reports no bezel, as a plain system label has none.
		/// </summary>
		public bool Bezeled
		{
			get
			{
				return false;
			}
		}

		#endregion
	}
}
