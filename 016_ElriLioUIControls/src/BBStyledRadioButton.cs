/*
 * A radio button styled by a style object, with the shared radio button style as its default. Init
 * sets radio behavior and applies the Normal state. Theme changes apply Normal again, and SetState
 * rebuilds the attributed title with the state's text color and font.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
    [Register("BBStyledRadioButton")]
    public class BBStyledRadioButton : NSButton, IStyledView
    {
        IStyle _style;

        public BBStyledRadioButton(IntPtr pIntPtr) : base(pIntPtr)
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultRadioButtonStyle);
        }

        public BBStyledRadioButton()
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultRadioButtonStyle);
        }

        public BBStyledRadioButton(IStyle pStyle)
        {
            Init(pStyle);
        }

        [Export("initWithCoder:")]
        public BBStyledRadioButton(NSCoder pCoder) : base(pCoder)
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultRadioButtonStyle);
        }

        /// <summary>
        /// Unsubscribes from the shared theme event so the singleton no longer refers to this
        /// button.
        /// </summary>
        protected override void Dispose(bool disposing) 
        {
            DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
            base.Dispose(disposing);
        }

        public IStyle Style
		{
			get { return _style; }
			set { _style = value; }
		}

		public NSView View
		{
			get { return this;}
		}

        public void SetState(UIState pState)
        {
            Font = pState.Font();
            var attrs = new NSMutableDictionary();

            attrs.SetValueForKey(pState.TextColor(), NSStringAttributeKey.ForegroundColor);
            attrs.SetValueForKey(pState.Font(), NSStringAttributeKey.Font);

            // Title stays plain text and only the attributed copy carries color and font, so that
            // copy is rebuilt on each SetState.
            Cell.AttributedTitle = new NSAttributedString(Title, attrs);
        }

        private void Init(IStyle pStyle)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;
            DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
            StringValue = string.Empty;
            SetButtonType(NSButtonType.Radio);

            Style = pStyle;
            Style.ApplyState(UIStateEnum.Normal, this);
        }

        void HandleColorChanged(object sender, EventArgs e)
        {
            // Applies Normal whatever Enabled is, so that the new theme colors are resolved.
            Style.ApplyState(UIStateEnum.Normal, this);
        }
    }
}
