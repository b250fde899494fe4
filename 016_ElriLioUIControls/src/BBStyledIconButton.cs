/*
 * An image-only macOS button that paints its states through an IStyle and can optionally act as a
 * toggle with a selected look. Each constructor runs Init, which installs a
 * BBStyledIconButtonCell, removes the border, sets a 3-point corner radius and assigns the
 * toggleable field style. Unless system default styles are in use, Init also adds a tracking area
 * and a clipped layer. Mouse enter, exit and down, tracking-area refreshes and the cell's
 * CellStateChanged event each choose a UIStateEnum from Enabled, ShowsSelection and the cell's
 * On/Off state, then hand it to Style.ApplyState. SetState writes colours, corner radius and
 * border width onto the layer, and theme changes reset the look to Normal until Dispose detaches
 * the handler.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using Xamarin.Forms.Platform.MacOS;
using CoreAnimation;
using ObjCRuntime;
using Xamarin.Forms;

namespace ElriLio.UIControls
{
    [Register("BBStyledIconButton")]
    public class BBStyledIconButton : NSButton, IStyledView
    {
        /// <summary>
        /// Returned as the intrinsic size whatever the image, so auto layout sizes the button at 21
        /// by 21 points unless constraints say otherwise.
        /// </summary>
        private static readonly CGSize MINIMUM_INTRINSIC_SIZE = new CGSize(21, 21);
        private NSTrackingArea _trackingArea;
        private BBStyledIconButtonCell _iconButtonCell;
        private bool _showsSelection;
        private bool _showsLayerBorder;
        /// <summary>
        /// Kept in a field because the layer may not exist yet when the radius is set; SetState
        /// copies it onto the layer on every styling pass.
        /// </summary>
        private int _cornerRadius;
        /// <summary>
        /// Initializes a new instance of the <see cref="T:ElriLio.UIControls.BBStyledIconButton"/> class.
        /// </summary>
        public BBStyledIconButton(NSImage pImage):base()
        {
            // The image is assigned before Init so that SetIconButtonCell can carry it over to the
            // replacement cell.
            Image = pImage;
            Init(DefaultStyleSingleton.DefaultStyles.DefaultToggleableFieldStyle);
        }
        /// <summary>
        /// A button with no image yet; the image is bound or set later.
        /// </summary>
        public BBStyledIconButton():this((NSImage)null)
        {
        }
        public BBStyledIconButton(IntPtr pIntPtr):base(pIntPtr)
        {
            Init (DefaultStyleSingleton.DefaultStyles.DefaultToggleableFieldStyle);
        }
        [Export("initWithCoder:")]
        public BBStyledIconButton(NSCoder pCoder):base(pCoder)
        {
            Init (DefaultStyleSingleton.DefaultStyles.DefaultToggleableFieldStyle);
        }

        void Init (IFieldStyle pFieldStyle)
        {
            SetIconButtonCell();

            TranslatesAutoresizingMaskIntoConstraints = false;

            DefaultColors.Singleton.ColorThemeChanged += HandleColorThemeChanged;

            AllowsMixedState = false;
            ImagePosition = NSCellImagePosition.ImageOnly;
            Bordered = false;
            CornerRadius = 3;

            Style = pFieldStyle;

            // With system default styles the button gets neither a tracking area nor a layer, so
            // it receives no hover events and no layer painting.
            if (!DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
            {
                _trackingArea = this.AddTrackingArea();

                if (Style.NeedsLayerToApplyState)
                {
                    WantsLayer = true;
                    Layer.MasksToBounds = true;
                }
            }

            Style.ApplyState(UIStateEnum.Normal, this);
        }

        protected override void Dispose(bool disposing)
        {
            DefaultColors.Singleton.ColorThemeChanged -= HandleColorThemeChanged;

            // Action and Target are cleared only on an explicit dispose, which drops the button's
            // links to its handler; the theme unsubscription above runs on both paths.
            if (disposing)
            {
                _trackingArea?.Dispose();

                Action = null;
                Target = null;
            }

            base.Dispose(disposing);
        }

        protected virtual void HandleColorThemeChanged(object sender, EventArgs e)
        {
            Style.ApplyState(UIStateEnum.Normal, this);
        }

        private void SetIconButtonCell()
        {
            // Store the image.
            var initialImage = this.Image;
            // The image is read before this swap because the fresh cell starts without it; it is
            // then copied onto the new cell when one was present.
            _iconButtonCell = new BBStyledIconButtonCell();
            Cell = _iconButtonCell;
            // Set image on the cell.
            if (initialImage != null)
            {
                _iconButtonCell.Image = initialImage;
            }
            // The cell raises this event only when its State really changes, whether from a click
            // or from code, and that is how toggles reach OnCellStateChanged.
            _iconButtonCell.CellStateChanged += OnCellStateChanged;
        }

        public NSView View {get{return this;}}

        public IStyle Style { get; set; }

        public override CGSize IntrinsicContentSize => MINIMUM_INTRINSIC_SIZE;

        /// <summary>
        /// Only stored here; the flag decides whether an On cell is shown with the Selected and
        /// SelectedHover states in the mouse and cell-state handlers.
        /// </summary>
        public bool ShowsSelection
        {
            get { return _showsSelection; }
            set
            {
                if (_showsSelection != value)
                {
                    _showsSelection = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:ElriLio.UIControls.BBStyledIconButton"/> shows last state layer border.
        /// </summary>
        /// <value><c>true</c> if shows last state layer border; otherwise, <c>false</c>.</value>
        public bool ShowsLayerBorder
        {
            get { return _showsLayerBorder; }
            set
            {
                if (_showsLayerBorder != value)
                {
                    _showsLayerBorder = value;
                    // The button is restyled at once because SetState derives the layer border
                    // width from this flag: 1 when true, 0 when false.
                    Style.ApplyState(UIStateEnum.Normal, this);
                }
            }
        }

        public int CornerRadius
        {
            get { return _cornerRadius; }
            set
            {
                if (_cornerRadius != value)
                {
                    _cornerRadius = value;
                    // Before a layer exists the value is only stored, and SetState applies it
                    // later.
                    if (Layer != null)
                    {
                        Layer.CornerRadius = _cornerRadius;
                    }
                }
            }
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            OnMouseEntered();
        }

        protected virtual void OnMouseEntered()
        {
            if (Enabled)
            {
                // A selected toggle keeps a selected look while hovered; everything else,
                // including an Off toggle, gets plain Hover, and a disabled button is left as it
                // is.
                if (ShowsSelection && Cell.State == NSCellStateValue.On)
                {
                    Style.ApplyState(UIStateEnum.SelectedHover, this);
                }
                else
                {
                    Style.ApplyState(UIStateEnum.Hover, this);
                }
            }
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            OnMouseExited();
        }

        protected virtual void OnMouseExited()
        {
            if (Enabled)
            {
                if (ShowsSelection && Cell.State == NSCellStateValue.On)
                {
                    Style.ApplyState(UIStateEnum.Selected, this);
                }
                else
                {
                    Style.ApplyState(UIStateEnum.Normal, this);
                }
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            if (Enabled)
            {
                // Pressed is shown before base.MouseDown, which tracks the click until the button
                // is released, so the code after it sees the final cell state and pointer
                // position.
                Style.ApplyState(UIStateEnum.Pressed, this);
                base.MouseDown(theEvent);

                // After release, a selected toggle shows Selected, a pointer still over the button
                // shows Hover, and a pointer dragged off shows Normal.
                if (ShowsSelection && Cell.State == NSCellStateValue.On)
                {
                    Style.ApplyState(UIStateEnum.Selected, this);
                }
                else if (this.IsMouseInside())
                {
                    Style.ApplyState(UIStateEnum.Hover, this);
                }
                else
                {
                    Style.ApplyState(UIStateEnum.Normal, this);
                }
            }
        }

        public override void ViewDidMoveToWindow()
        {
            // Rebuilds the tracking area for the new window and matches the hover look to wherever
            // the pointer already is.
            UpdateTrackingAreas();
            base.ViewDidMoveToWindow();
        }

        public override void UpdateTrackingAreas()
        {
            if (DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
            {
                return;
            }

            // The old area is removed before a new one is added so that areas never pile up. The
            // enter or exit handler is then called directly because a pointer already inside sends
            // no enter event.
            RemoveTrackingArea();
            _trackingArea = this.AddTrackingArea();
            if (this.IsMouseInside())
            {
                OnMouseEntered();
            }
            else
            {
                OnMouseExited();
            }
            base.UpdateTrackingAreas();
        }

        private void RemoveTrackingArea()
        {
            if (_trackingArea != null)
            {
                this.RemoveTrackingArea(_trackingArea);
                _trackingArea.Dispose();
                _trackingArea = null;
            }
        }

        public override void PrepareForReuse()
        {
            // A reused button is reset to Normal and loses its tracking area so it shows no
            // leftover hover or pressed look; UpdateTrackingAreas adds a fresh area later.
            Style.ApplyState(UIStateEnum.Normal, this);
            RemoveTrackingArea();
            base.PrepareForReuse();
        }

        public void SetState(UIState pState)
        {
            // Only styles that need a layer are painted; for any other style this method changes
            // nothing.
            if (Style.NeedsLayerToApplyState)
            {
                // Check to see if the colours have been initialized.
                var backgroundColor = pState.BackgroundColor()?.CGColor;
                var foregroundColor = pState.ForegroundColor()?.CGColor;

                // Apply the background layer.
                if (backgroundColor != null)
                {
                    Layer.BackgroundColor = backgroundColor;
                }

                // The foreground colour doubles as the border colour; a null colour leaves the
                // previous layer value in place.
                if (foregroundColor != null)
                {
                    Layer.BorderColor = foregroundColor;
                }
                Layer.CornerRadius = CornerRadius;
                Layer.BorderWidth = ShowsLayerBorder ? 1 : 0;
            }
        }

        protected virtual void OnCellStateChanged(object sender, EventArgs e)
        {
            // Without ShowsSelection the On/Off state has no visual effect; only Off and On are
            // handled, and Init disallows the mixed state.
            if (!ShowsSelection)
            {
                return;
            }
            switch (Cell.State)
            {
                case NSCellStateValue.Off:
                    Style.ApplyState(UIStateEnum.Normal, this);
                    break;
                case NSCellStateValue.On:
                    Style.ApplyState(UIStateEnum.Selected, this);
                    break;
            }
        }
    }
}
