/*
 * Field style that follows the system look: one normal state with the system font and AppKit's
 * Text, WindowFrame and SelectedControlText colors over a clear background. It reports a bezel and
 * the default focus ring, and the base gets false, marked as not singleton.
 */
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	public class DefaultSystemFieldStyle : Style, IFieldStyle
	{
		public DefaultSystemFieldStyle ()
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
				ForegroundColor = delegate {
					return NSColor.WindowFrame;
				},
				TextSelectionColor = delegate {
					return NSColor.SelectedControlText;
				}
			};

			this.AddState (UIStateEnum.Normal, normal);
		}

		#region IFieldStyle implementation

		public bool Bezeled
		{
			get
			{
				return true;
			}
		}

		public NSFocusRingType FocusRingType
		{
			get
			{
				return NSFocusRingType.Default;
			}
		}

		#endregion
	}
}
