/*
 * A checkbox-style button whose title font and color come from an IStyle. Every constructor runs
 * Init, which sets the switch button type, subscribes to theme changes and applies the Normal
 * state. SetState rebuilds the attributed title from Title with the state's text color and font.
 * Only the Normal state is ever requested here, including after a theme change, and Dispose
 * removes the subscription.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	[Register("BBStyledCheckbox")]
	public class BBStyledCheckbox : NSButton, IStyledView
	{
		#region Constructors

		public BBStyledCheckbox(IntPtr pIntPtr) : base(pIntPtr)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultCheckBoxStyle);
		}

		public BBStyledCheckbox()
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultCheckBoxStyle);
		}

        /// <summary>
        /// Lets a caller supply any style in place of the default checkbox style.
        /// </summary>
        public BBStyledCheckbox(IStyle pStyle)
        {
            Init(pStyle);
        }

        [Export("initWithCoder:")]
		public BBStyledCheckbox(NSCoder pCoder) : base(pCoder)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultCheckBoxStyle);
		}

		protected override void Dispose(bool disposing)
		{
			DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
			base.Dispose(disposing);
		}

        private IStyle _style;
        public IStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                _style = value;
            }
        }

        public NSView View { get { return this; }}

        /// <summary>
        /// A new dictionary is built each time, so only text color and font survive; any other
        /// title attributes are dropped.
        /// </summary>
        public void SetState(UIState pState)
        {
            Font = pState.Font();

            NSMutableDictionary stringAttributes = new NSMutableDictionary();
            stringAttributes.SetValueForKey(pState.TextColor(), NSStringAttributeKey.ForegroundColor);
            stringAttributes.SetValueForKey(pState.Font(), NSStringAttributeKey.Font);
            this.Cell.AttributedTitle = new NSAttributedString(this.Title, stringAttributes);
        }

		private void Init(IStyle pStyle)
		{
			this.TranslatesAutoresizingMaskIntoConstraints = false;
			DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
            StringValue = string.Empty;
            // Switch gives the button its checkbox look.
            SetButtonType(NSButtonType.Switch);
            this.Style = pStyle;
            this.Style.ApplyState(UIStateEnum.Normal, this);
		}

        void HandleColorChanged(object sender, EventArgs e)
        {
            this.Style.ApplyState(UIStateEnum.Normal, this);
        }

        #endregion
    }
}
