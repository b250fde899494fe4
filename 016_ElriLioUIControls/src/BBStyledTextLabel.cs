/*
 * A borderless, non-editable NSTextField that takes its colours and font from a label style. Each
 * constructor runs Init, which applies the style's Normal state and reapplies it whenever the
 * colour theme changes. SetState copies the text colour, font and background from a UIState onto
 * the field. Dispose removes the handler from the shared theme event.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	[Register("BBStyledTextLabel")]
	public class BBStyledTextLabel : NSTextField, IStyledView
	{
		public BBStyledTextLabel() : base()
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultLabelStyle);
		}

		public BBStyledTextLabel(string pStringValue) : base()
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultLabelStyle);
			StringValue = pStringValue;
		}

		public BBStyledTextLabel(IntPtr pIntPtr) : base(pIntPtr)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultLabelStyle);
		}

		public BBStyledTextLabel(ILabelStyle pStyle)
		{
			Init(pStyle);
		}

		private void Init(ILabelStyle pStyle)
		{
			this.TranslatesAutoresizingMaskIntoConstraints = false;
			Bezeled = false;
			Editable = false;
			DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
			Style = pStyle;
			this.Style.ApplyState(UIStateEnum.Normal, this);
		}

		protected override void Dispose(bool disposing)
		{
			DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
			base.Dispose(disposing);
		}

		public NSView View
		{
			get { return this; }
		}

		public IStyle Style { get; set; }

		public UIState State { get; private set; }

		public void SetState(UIState pState)
		{
			// There is no check against the current state, so repeating the same state still
			// rewrites the text colour, font and background.
			State = pState;
			this.TextColor = pState.TextColor();
			this.Font = pState.Font();
			this.BackgroundColor = pState.BackgroundColor();
		}

		private void HandleColorChanged(object sender, EventArgs e)
		{
			Style.ApplyState(UIStateEnum.Normal, this);
		}
	}
}
