/*
 * A text field that draws from a style object and keeps it in step with the shared color theme.
 * Every constructor ends in Init, which rejects any cell that is not a BBStyledTextFieldCell,
 * subscribes to DefaultColors.Singleton.ColorThemeChanged, sets single-line editing defaults and
 * asks the style to apply the Normal state to this view. SetState takes a UIState and pushes its
 * colors and font onto the layer, the field and the cell. Mouse enter and exit switch between
 * Hover and Normal while the field is enabled, and Dispose removes the theme handler.
 */
using System;
using System.Diagnostics;
using AppKit;
using CoreGraphics;
using Foundation;

namespace ElriLio.UIControls
{
    /// <summary>
    /// Registers the class under this Objective-C name so XIB files and native code can create it.
    /// </summary>
    [Register("BBStyledTextField")]
    public class BBStyledTextField : NSTextField, IStyledView
    {
        /*
         * A general strategy for __Common things should work:
         * https://developer.xamarin.com/guides/ios/advanced_topics/extending_uikit/ 
         * Specifically, applying style more than once should not be destructive or have a negative effect.
         */
        NSTrackingArea _trackingArea;

        /// <summary>
        /// Set in Init and read by the theme handler, the mouse handlers and SetState, so Init must
        /// finish before any of those run.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IStyle _style;

        public IStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        /// <summary>
        /// The `is` test already accepts the exact type and any subclass; a mismatch throws
        /// ArgumentException, and a null Cell fails earlier, at GetType.
        /// </summary>
        private void AssertCellIsTextFieldCellOrSubclass()
        {
            if (!Cell.GetType().IsSubclassOf(typeof(BBStyledTextFieldCell)) && !(Cell is BBStyledTextFieldCell))
            {
                throw new ArgumentException(
                    string.Format("TextField's Cell must be a (or a subclass of) {0}.", nameof(BBStyledTextFieldCell)));
            }
        }


        #region Constructors

        /// <summary>
        /// Called when created from unmanaged code (from IB outlet connection)
        /// </summary>
        /// <param name="pIntPtr"></param>
        public BBStyledTextField(IntPtr pIntPtr) : base(pIntPtr)
        {
            // The native object already owns its cell, so Init only checks it rather than
            // replacing it.
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }

        /// <summary>
        /// Default contructor necessary for safe registration
        /// </summary>
        public BBStyledTextField() : this(new BBStyledTextFieldCell())
        {
        }

        /// <summary>
        /// Called when created from code
        /// </summary>
        public BBStyledTextField(CGRect pFrame) : base(pFrame)
        {
            // The cell is assigned before Init because Init checks the cell's type and would throw
            // on any other cell class.
            Cell = new BBStyledTextFieldCell();
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }

        /// <summary>
        /// Uses the default field style; the caller's cell must already be a BBStyledTextFieldCell
        /// or Init throws.
        /// </summary>
        public BBStyledTextField(BBStyledTextFieldCell pTextFieldCell)
        {
            Cell = pTextFieldCell;
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }



        /// <summary>
        /// Called when created directly from a XIB file
        /// </summary>
        /// <param name="pCoder"></param>
        [Export("initWithCoder:")]
        public BBStyledTextField(NSCoder pCoder) : base(pCoder)
        {
            // The cell comes from the archive, so a XIB that sets a different cell class makes
            // this constructor throw.
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }


        /// <summary>
        /// The only constructor that accepts a style other than the default field style.
        /// </summary>
        public BBStyledTextField(IFieldStyle pStyle, BBStyledTextFieldCell pTextFieldCell)
        {
            Cell = pTextFieldCell;
            Init(pStyle);
        }

        /// <summary>
        /// The singleton outlives this view, so the handler is removed here or the singleton's
        /// event would keep calling into a disposed field.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
            base.Dispose(disposing);
        }

        #endregion

        private void Init(IFieldStyle pStyle)
        {
            
            // Runs first, so a bad cell throws before the handler is added to the singleton's
            // event.
            AssertCellIsTextFieldCellOrSubclass();
            
            DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
            /* Common things that are handled in initializers should go here, If it doesn't need to run in
             * every case it belongs is one of the constructors, above.
             * Constructors run top to bottom, with the last being the first one run.
             */
            TranslatesAutoresizingMaskIntoConstraints = false;
            // Starts every field empty, including fields loaded from a XIB that held text.
            StringValue = String.Empty;
            Bezeled = pStyle.Bezeled;
            FocusRingType = pStyle.FocusRingType;

            UsesSingleLineMode = true;
            LineBreakMode = NSLineBreakMode.TruncatingTail;
            Editable = true;
            Style = pStyle;
            // Style is assigned just before this call because the state is applied through it and
            // it is handed this view.
            Style.ApplyState(UIStateEnum.Normal, this);

            LayerContentsRedrawPolicy = NSViewLayerContentsRedrawPolicy.DuringViewResize;
        }

        /// <summary>
        /// Always applies Normal, so a theme change while the pointer is over the field shows the
        /// Normal look until the next enter or exit.
        /// </summary>
        private void HandleColorChanged(object sender, EventArgs e)
        {
            Style.ApplyState(UIStateEnum.Normal, this);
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
                // Reads back through the getter, so the cursor rectangles follow the value AppKit
                // actually stored.
                if (Enabled)
                {
                    // Enabling rebuilds the view's cursor rectangles, and disabling drops them, so
                    // the cursor no longer changes over a disabled field.
                    ResetCursorRects();
                }
                else
                {
                    DiscardCursorRects();
                }
            }
        }

        public override void ViewDidMoveToWindow()
        {
            // Checked again on entering a window, which catches a Cell replaced after
            // construction.
            AssertCellIsTextFieldCellOrSubclass();
            base.ViewDidMoveToWindow();
        }

        public void SetState(UIState pState)
        {
            // update cell
            (Cell as BBStyledTextFieldCell).UIState = pState;

            // The layer, border and tracking area are set up only for styles that ask for a layer;
            // other styles change only text color, font and the cell's state.
            if (Style.NeedsLayerToApplyState)
            {
                WantsLayer = true;
                Layer.BackgroundColor = pState.BackgroundColor().CGColor;
                Layer.CornerRadius = 3.0f;
                Layer.BorderWidth = 1;
                Layer.BorderColor = pState.ForegroundColor().CGColor;
                // The tracking area is made once and kept in the field; with InVisibleRect, AppKit
                // tracks the visible rectangle, so the bounds captured here need not be updated on
                // resize.
                if (_trackingArea == null)
                {
                    var trackingOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;
                    _trackingArea = new NSTrackingArea(View.Bounds, trackingOptions, this, new NSDictionary());
                    View.AddTrackingArea(_trackingArea);
                }
            }
            // Text color and font apply on every call, whether or not a layer is used.
            TextColor = pState.TextColor();
            Font = pState.Font();

            // update cell
            (Cell as BBStyledTextFieldCell).UIState = pState;
        }

        /// <summary>
        /// The hover look is applied only while enabled; a disabled field keeps the last state
        /// applied to it.
        /// </summary>
        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            if (Enabled)
                 Style.ApplyState(UIStateEnum.Hover, this);
        }
        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            if (Enabled)
                Style.ApplyState(UIStateEnum.Normal, this);
        }
    }
}
