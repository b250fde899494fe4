/*
 * Defines the custom field look as three UI states (normal, hover and pressed) registered on the
 * Style base, plus fixed field flags that report no bezel and no focus ring. Each state property
 * is a delegate that reads DefaultColors.Singleton or Fonts when it is called, so values reflect
 * what those return when the style is queried, not when it was built. Only the background differs
 * between states; font, text, outline and selection colors are the same in all three. The base
 * gets true, which its comment marks as singleton.
 */
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	public class DefaultBBFieldStyle : Style, IFieldStyle
	{
		public DefaultBBFieldStyle ()
			: base (true) // always singleton
		{
			// create the three states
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
				ForegroundColor = delegate {
					return DefaultColors.Singleton.DefaultControlOutline;
				},
				TextSelectionColor = delegate {
					return DefaultColors.Singleton.DefaultSelectionFocused;
				}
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
				ForegroundColor = delegate {
					return DefaultColors.Singleton.DefaultControlOutline;
				},
				TextSelectionColor = delegate {
					return DefaultColors.Singleton.DefaultSelectionFocused;
				}
			};

			UIState pressed = new UIState () {
				BackgroundColor = delegate {
					NSColor base1 = DefaultColors.Singleton.Clear; //don't assign id or background NS put a compound image as the layer background
					// Blends DefaultPress into Clear by a fraction equal to DefaultPress's own
					// alpha. For example, an alpha of 0.25 gives 25% press and 75% clear.
					return base1.BlendedColor (DefaultColors.Singleton.DefaultPress.AlphaComponent, DefaultColors.Singleton.DefaultPress);
				},
				Font = delegate {
					return Fonts.DefaultBBFont;
				},
				TextColor = delegate {
					return DefaultColors.Singleton.DefaultPrimaryText;
				},
				ForegroundColor = delegate {
					return DefaultColors.Singleton.DefaultControlOutline;
				},
				TextSelectionColor = delegate {
					return DefaultColors.Singleton.DefaultSelectionFocused;
				}
			};

			// Each of the three states is paired with its own UIStateEnum value.
			this.AddState (UIStateEnum.Normal, normal);
			this.AddState (UIStateEnum.Hover, hover);
			this.AddState (UIStateEnum.Pressed, pressed);
		}

		#region IFieldStyle implementation

		/// <summary>
		/// None turns off AppKit's focus ring for fields that use this style.
		/// </summary>
		public NSFocusRingType FocusRingType
		{
			get
			{
				return NSFocusRingType.None;
			}
		}


		/// <summary>
		/// Reports no bezel, unlike the system field style, which reports one.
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
