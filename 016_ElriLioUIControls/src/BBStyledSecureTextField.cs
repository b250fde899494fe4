/*
 * A secure text field whose colors, font and optional rounded layer border come from a field
 * style, with restyling on hover and on theme changes. Constructors either take the caller's cell
 * or create a BBStyledSecureTextFieldCell in Setup; Init then sets up a single-line editable field
 * and applies Normal. SetState pushes the chosen UIState into both the field and its cell.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace ElriLio.UIControls
{
    [Register("BBStyledSecureTextField")]
	public class BBStyledSecureTextField : NSSecureTextField, IStyledView
    {
		private NSTrackingArea _trackingArea;
		private BBStyledSecureTextFieldCell _cell;

        public BBStyledSecureTextField()
        {
			Setup();
        }

        public BBStyledSecureTextField(CGRect pFrame) : base(pFrame)
        {
			Setup();
        }

		public BBStyledSecureTextField(BBStyledSecureTextFieldCell pTextFieldCell)
        {
			// The cell is assigned before Init, so styling configures the caller's cell and not
			// the one the base created.
			Cell = pTextFieldCell;
            
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }

        public BBStyledSecureTextField(IntPtr pIntPtr) : base(pIntPtr)
        {
			Setup();
        }

		public BBStyledSecureTextField(IFieldStyle pStyle, BBStyledSecureTextFieldCell pTextFieldCell)
        {
			Cell = pTextFieldCell;
            
            Init(pStyle);
        }

        [Export("initWithCoder:")]
		public BBStyledSecureTextField(NSCoder pCoder) : base(pCoder)
        {
			Setup();
        }

        protected override void Dispose(bool disposing) 
        {
            DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
            base.Dispose(disposing);
        }

        void Setup()
        {
			Cell = new BBStyledSecureTextFieldCell();
			Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }

        void Init(IFieldStyle pStyle)
        {
			DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
			TranslatesAutoresizingMaskIntoConstraints = false;

            StringValue = string.Empty;

            Bezeled = pStyle.Bezeled;
            FocusRingType = pStyle.FocusRingType;
            UsesSingleLineMode = true;
            LineBreakMode = NSLineBreakMode.TruncatingTail;
            Editable = true;

            Style = pStyle;
            Style.ApplyState(UIStateEnum.Normal, this);

            LayerContentsRedrawPolicy = NSViewLayerContentsRedrawPolicy.OnSetNeedsDisplay;
        }

        void HandleColorChanged(object sender, EventArgs e)
        {
            Style.ApplyState(UIStateEnum.Normal, this);
        }

		IStyle _style;
		public IStyle Style
		{
			get { return _style; }
			set { _style = value; }
		}

		public NSView View
		{
			get { return this; }
		}

		public override bool Enabled
		{
			get { return base.Enabled; }
			set 
			{ 
				base.Enabled = value;

				// Cursor rects are rebuilt when the field is enabled and discarded when it is
				// disabled, so they exist only while the field is enabled.
				if (Enabled)
				{
					ResetCursorRects();
				}
				else
				{
					DiscardCursorRects();
				}
			}
		}

		/// <summary>
		/// Hides the base Cell to expose the typed cell; the setter assigns both the field and the
		/// base, so the two stay in step.
		/// </summary>
		public new BBStyledSecureTextFieldCell Cell
		{
			get { return _cell; }
			set 
			{ 
				_cell = value;
				base.Cell = value; 
			}
		}

        public void SetState(UIState pState)
        {
			// The layer path draws a rounded border with radius 3 and width 1, a border in the
			// state's foreground color and a fill in its background color.
			if (Style.NeedsLayerToApplyState)
			{
				WantsLayer = true;
				Layer.BackgroundColor = pState.BackgroundColor().CGColor;
                Layer.CornerRadius = (nfloat)3;
                Layer.BorderWidth = (nfloat)1;
                Layer.BorderColor = pState.ForegroundColor().CGColor;
				// SetState can run many times, so the tracking area is created once; without the
				// null check each call would add another area.
				if (_trackingArea == null)
				{
					var options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;
					_trackingArea = new NSTrackingArea(View.Bounds, options, this, new NSDictionary());

					View.AddTrackingArea(_trackingArea);
				}

			}

			TextColor = pState.TextColor();
            Font = pState.Font();

			// The cell receives the same state object as the field.
			Cell.UIState = pState;
        }

		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);

			if (Enabled)
			{
				Style.ApplyState(UIStateEnum.Hover, this);
			}
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);

			if (Enabled)
			{
				Style.ApplyState(UIStateEnum.Normal, this);
			}
		}
    }
}
