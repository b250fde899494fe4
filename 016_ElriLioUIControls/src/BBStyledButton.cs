/*
 * A push button that swaps its cell for a BBStyledButtonCell and restyles itself through an IStyle
 * whenever its enabled state, pointer hover, mouse press or the shared color theme changes. Every
 * constructor ends in Init, which installs the cell, keeps the title, adds a tracking area for
 * enter and exit events, subscribes to theme changes and applies the Normal state. SetState takes
 * a resolved UIState. It writes font and text color into the cell's title attributes, and for
 * styles that need a layer it also paints the background, border and corners on the layer. Dispose
 * removes the theme subscription that Init added.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	[Register("BBStyledButton")]
	public class BBStyledButton : NSButton, IStyledView
	{
		private ButtonType _buttonType;
		/// <summary>
		/// The same object as Cell after Init, kept with its concrete type so SetState can write
		/// TitleAttributes without a cast.
		/// </summary>
		private BBStyledButtonCell _styledButtonCell;

		public BBStyledButton() : this(new BBStyledButtonCell())
		{

		}

		/// <summary>
		/// Installs the given cell instead of a new default one. The parameterless constructor
		/// chains here.
		/// </summary>
		public BBStyledButton(BBStyledButtonCell pStyledButtonCell)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultButtonStyle, pStyledButtonCell);
		}

        #region Constructors

        /// <summary>
        /// Used when a native object already exists; its cell is still replaced by a fresh
        /// BBStyledButtonCell.
        /// </summary>
        public BBStyledButton(IntPtr pIntPtr) : base(pIntPtr)
		{
            Init(DefaultStyleSingleton.DefaultStyles.DefaultButtonStyle, new BBStyledButtonCell());
		}

		/// <summary>
		/// A plain new BBStyledButton() binds to the parameterless constructor, not this one,
		/// because C# prefers the overload that needs no default arguments. Type is set after Init,
		/// so the style Init picked is replaced by the one matching pType.
		/// </summary>
		public BBStyledButton(ButtonType pType = ButtonType.Normal)
		{
			Init(DefaultStyleSingleton.DefaultStyles.DefaultButtonStyle, new BBStyledButtonCell());
            Type = pType;
		}

        /// <summary>
        /// Used when the button is loaded from an archive such as a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public BBStyledButton (NSCoder pCoder) : base (pCoder)
		{
            Init(DefaultStyleSingleton.DefaultStyles.DefaultButtonStyle, new BBStyledButtonCell ());
		}

		private void Init(IStyle pStyle, BBStyledButtonCell pButtonCell)
        {
			_styledButtonCell = pButtonCell;
			// The title is read before the cell is swapped because the new cell carries its own
			// title; the next two lines copy it across.
			var buttonTitle = this.Title;
			this.Cell = pButtonCell;
			this.Cell.Title = buttonTitle;
            this.BezelStyle = NSBezelStyle.Rounded;
			// InVisibleRect makes the area follow the visible rectangle, so the Bounds at
			// construction time, possibly empty, does not limit it. MouseEntered and MouseExited
			// depend on this area.
			this.AddTrackingArea(new NSTrackingArea(Bounds, NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.MouseEnteredAndExited, this, new NSDictionary()));
            this.TranslatesAutoresizingMaskIntoConstraints = false;
			// The shared singleton holds this handler until Dispose removes it.
			DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
			// Style must be set before ApplyState, since every later state change reads it.
			this.Style = pStyle;
			this.Style.ApplyState(UIStateEnum.Normal, this);
        }
        #endregion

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

		public NSView View { get { return this; } }

        public ButtonType Type
        {
            get
            {
                return _buttonType;
            }
            set
            {
                _buttonType = value;
                // An unlisted value keeps the current style; the Normal state is reapplied either
                // way.
                switch (_buttonType)
                {
                    case ButtonType.Normal:
                        this.Style = DefaultStyleSingleton.DefaultStyles.DefaultButtonStyle;
                        break;
                    case ButtonType.Destructive:
                        this.Style = DefaultStyleSingleton.DefaultStyles.DefaultDestructiveButtonStyle;
                        break;
                    case ButtonType.Positive:
                        this.Style = DefaultStyleSingleton.DefaultStyles.DefaultPositiveButtonStyle;
                        break;
                    default:
                        break;
                }

                this.Style.ApplyState(UIStateEnum.Normal, this);
            }
        }

		public void SetState(UIState pState)
		{
            Font = pState.Font();
            // The attributes of the first character of the existing title are kept, then color and
            // font are overwritten. An empty title gets a fresh dictionary, since there is no
            // character at index 0 to read.
            if (!string.IsNullOrEmpty(Cell.AttributedTitle.Value))
            {
                NSRange range;
                var stringAttributes = Cell.AttributedTitle.GetAttributes(0, out range);
                _styledButtonCell.TitleAttributes = new NSMutableDictionary(stringAttributes);
            }
            else
            {
                _styledButtonCell.TitleAttributes = new NSMutableDictionary();
            }

			_styledButtonCell.TitleAttributes.SetValueForKey(pState.TextColor(), NSStringAttributeKey.ForegroundColor);
			_styledButtonCell.TitleAttributes.SetValueForKey(pState.Font(), NSStringAttributeKey.Font);

			// For layer-drawn styles the cell's border is turned off so the bezel does not draw
			// under the layer's 3-point rounded, 1-point border.
			if (Style.NeedsLayerToApplyState)
			{
				WantsLayer = true;
                Cell.Bordered = false;
				Layer.BackgroundColor = pState.BackgroundColor().CGColor;
				Layer.CornerRadius = 3f;
				Layer.BorderWidth = 1f;
				Layer.BorderColor = pState.ForegroundColor().CGColor;

                (Cell as BBStyledButtonCell).CurrentState = pState;
			}

		}

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}

			set
			{
				base.Enabled = value;

                // Reads Enabled back after the base setter to choose Disabled or Normal.
                if(!Enabled)
				{
					Style.ApplyState(UIStateEnum.Disabled, this);
				}
				else
				{
					Style.ApplyState(UIStateEnum.Normal, this);
				}
			}
		}

		/// <summary>
		/// A theme change reapplies Normal or Disabled, so a hover look in place at that moment is
		/// replaced.
		/// </summary>
		void HandleColorChanged (object sender, EventArgs e)
		{
			if (Enabled)
			{
				Style.ApplyState(UIStateEnum.Normal, this);
			}
			else
			{
				Style.ApplyState(UIStateEnum.Disabled, this);
			}
		}

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
			if(Enabled)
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

        /// <summary>
        /// The base MouseDown tracks the mouse until it is released, so Pressed shows for the whole
        /// press and Hover is applied once it returns.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
			if (Enabled)
			{
				Style.ApplyState(UIStateEnum.Pressed, this);
			}
            base.MouseDown(theEvent);
			if (Enabled)
			{
				Style.ApplyState(UIStateEnum.Hover, this);
			}
        }
    }
}
