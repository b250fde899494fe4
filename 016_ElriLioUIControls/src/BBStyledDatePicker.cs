/*
 * A macOS date picker that shows a full date and time in a text field with a stepper. It draws no
 * bezel or border and is restyled through an IStyle. Every constructor funnels into Init, which
 * swaps in a BBStyledDatePickerCell, applies the default field style in the Normal state and
 * subscribes to the shared colour-theme event that Dispose later detaches. Hover, focus and
 * enabled changes each reapply a state through Style.ApplyState with this view. SetState turns the
 * resulting UIState into a layer background, a text colour and a font. A focus flag kept by the
 * responder overrides blocks hover restyling and forces black text while the picker has focus.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;
using Xamarin.Forms.Platform.MacOS;

namespace ElriLio.UIControls
{
    [Register("BBStyledDatePicker")]
    public class BBStyledDatePicker : NSDatePicker, IStyledView
    {
        private NSTrackingArea _trackingArea;
        BBStyledDatePickerCell _cell;

        /// <summary>
        /// True only between a successful BecomeFirstResponder and the next ResignFirstResponder;
        /// GetTextColor and ShouldApplyHoverState both read it.
        /// </summary>
        private bool _isFirstResponder;

        public BBStyledDatePicker()
        {
            Init();
        }

        public BBStyledDatePicker(IntPtr pIntPtr):base(pIntPtr)
        {
            Init();
        }

        [Export("initWithCoder:")]
        public BBStyledDatePicker(NSCoder pCoder):base(pCoder)
        {
            Init();
        }

        public BBStyledDatePicker(CGRect pRect):base(pRect)
        {
            Init();
        }

        void Init()
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            Formatter = new NSDateFormatter
                {
                DateStyle = NSDateFormatterStyle.Full,
                TimeStyle = NSDateFormatterStyle.Full
            };

            DatePickerStyle = NSDatePickerStyle.TextFieldAndStepper;
            _isFirstResponder = false;

            // Replace cell.
            WantsLayer = false;
            _cell = new BBStyledDatePickerCell();
            // The cell is replaced before Bezeled, Bordered and the style are set, because those
            // control properties go to the current cell and would otherwise be set on the one
            // being dropped.
            Cell = (NSDatePickerCell)_cell;

            Bezeled = false;
            Bordered = false;

            Style = DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle;
            Style.ApplyState(UIStateEnum.Normal, this);
            // The shared singleton keeps this handler until Dispose removes it, so a theme change
            // resets each live picker to the Normal look.
            DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
            _trackingArea = this.AddTrackingArea();
        }

        protected override void Dispose(bool disposing)
        {
            DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
            base.Dispose(disposing);
        }

        void HandleColorChanged(object sender, EventArgs e)
        {
            Style.ApplyState(UIStateEnum.Normal, this);
        }

        public IStyle Style { get; set; }

        public NSView View {get{return this;}}

        public void SetState(UIState pState)
        {
            // Only styles that need a layer get the rounded look: the control's own background is
            // made clear so that the layer's colour, clipped to a 3-point corner radius, is what
            // shows.
            if (Style.NeedsLayerToApplyState)
            {
                WantsLayer = true;
                DrawsBackground = true;
                BackgroundColor = DefaultColors.Singleton.Clear;
                Layer.BackgroundColor = pState.BackgroundColor().CGColor;
                Layer.MasksToBounds = true;
                Layer.CornerRadius = 3;

                // Init already adds a tracking area, so one is recreated here only if the field
                // has been left null.
                if (_trackingArea == null)
                {
                    _trackingArea = this.AddTrackingArea();
                }
            }
            // Set text color.
            TextColor = GetTextColor(pState);
            Font = pState.Font();
        }

        /// <summary>
        /// Gets the text color of the control based on state.
        /// </summary>
        /// <returns>The text color.</returns>
        NSColor GetTextColor(UIState pState)
        {
            // While focused, the text is black whatever the state; otherwise a disabled picker
            // takes the state's foreground colour instead of its text colour.
            if (_isFirstResponder)
            {
                return NSColor.Black;
            }

            return Enabled ? pState.TextColor() : pState.ForegroundColor();
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            if(ShouldApplyHoverState())
            {
                Style.ApplyState(UIStateEnum.Hover, this);
            }
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            if(ShouldApplyHoverState())
            {
                Style.ApplyState(UIStateEnum.Normal, this);
            }
        }

        bool ShouldApplyHoverState()
        {
            // Hover styling is skipped when the picker is disabled, while a field editor is
            // attached or while it has focus, so mouse movement never replaces the focused look.
            return Enabled && CurrentEditor == null && !_isFirstResponder;
        }

        /// <summary>
        /// Records whether focus is taken and restyles, so the text colour and hover rules
        /// follow focus.
        /// </summary>
        public override bool BecomeFirstResponder()
        {
            _isFirstResponder = base.BecomeFirstResponder();
            Style.ApplyState(UIStateEnum.Normal, this);
            return _isFirstResponder;
        }

        public override bool ResignFirstResponder()
        {
            // The flag is cleared and Normal reapplied before the base call, so the restyle
            // already picks the unfocused text colour.
            _isFirstResponder = false;
            Style.ApplyState(UIStateEnum.Normal, this);
            return base.ResignFirstResponder();
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Restyles only on a real change; assigning the current value does nothing.
                if (base.Enabled != value)
                {
                    base.Enabled = value;
                    Style.ApplyState(UIStateEnum.Normal, this);
                }
            }
        }
    }

    [Register("BBStyledDatePickerCell")]
    public class BBStyledDatePickerCell : NSDatePickerCell
    {
        public BBStyledDatePickerCell()
        {
            Init();
        }

        public BBStyledDatePickerCell(IntPtr pIntPtr):base(pIntPtr)
        {
            Init();
        }

        void Init()
        {
        }
    }
}
