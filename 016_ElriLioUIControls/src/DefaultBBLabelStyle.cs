using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	/// <summary>
	/// Label look for the custom style; it has only a Normal state and a transparent background.
	/// </summary>
	public class DefaultBBLabelStyle : Style, ILabelStyle
	{
		public DefaultBBLabelStyle ()
			: base (true) // always singleton
		{
			UIState normal = new UIState () {
				BackgroundColor = delegate {
					return DefaultColors.Singleton.Clear;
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

		#region ILabelStyle implementation

		/// <summary>
		/// The custom label style never draws a bezel, like the system label style.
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
