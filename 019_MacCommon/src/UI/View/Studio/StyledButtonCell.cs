/*
 * Provides button parts whose title look is set by a style object. StyledButtonCell builds its
 * attributed title from the plain Title plus a mutable TitleAttributes dictionary. That title is
 * cached in a Lazy, which is replaced whenever Title changes or InvalidateAttributedTitle is
 * called. StyledButton makes sure it uses such a cell and switches its IStyle between NORMAL,
 * HIGHLIGHTED, PRESSED and DISABLED on mouse enter, exit and press and on enabled changes.
 * SetState writes the state's font and colours into the cell's attributes and rebuilds the title.
 * CenteredButtonCell centres title and image together as one block.
 */
using System;

using AppKit;

using Foundation;

using CoreGraphics;

namespace Mac.Common.UI.View.Studio
{
    [Register("CenteredButtonCell")]
    public class CenteredButtonCell : StyledButtonCell
    {
        #region Constants
        /// <summary>
        /// Gap between title and image, added only when the cell has both.
        /// </summary>
        private const float CONTENT_MARGIN = 8;
        #endregion

        #region Constructors
        public CenteredButtonCell(IntPtr handle) : base(handle) {
        }

        [Export("initWithCoder:")]
        public CenteredButtonCell(NSCoder coder) : base(coder) {
        }

        public CenteredButtonCell(NSImage image) : base(image) {
        }

        public CenteredButtonCell(NSObjectFlag t) : base(t) {
        }

        public CenteredButtonCell(string aString) : base(aString) {
        }

        public CenteredButtonCell() {
        }

        #endregion

        /// <summary>
        /// Draws the attributed title into the given frame and reports a rect at the frame's origin
        /// with the title's natural size.
        /// </summary>
        public override CGRect DrawTitle(NSAttributedString title, CGRect frame, NSView controlView) {
            title.DrawInRect(frame);
            return new CGRect(frame.Location, title.Size);
        }

        /// <summary>
        /// Centres the title in theRect, then moves it to the far side of the combined block when
        /// an image shares the space. Example: 100×100 bounds, 40×10 title, 20×20 image above.
        /// Content height is 10 + 20 + 8 = 38, so the title starts at Y 50 + 19 − 10 = 59.
        /// ImageRectForBounds puts the image at Y 31, leaving the 8-point gap between 51 and 59.
        /// </summary>
        public override CGRect TitleRectForBounds(CGRect theRect) {
            CGPoint center = new CGPoint(theRect.Size.Width / 2, theRect.Size.Height / 2);
            var result = new CGPoint(center.X - AttributedTitle.Size.Width / 2, center.Y - AttributedTitle.Size.Height / 2);

            switch (ImagePosition) {
                case NSCellImagePosition.Above:
                    result.Y = center.Y + (GetContentSize().Height / 2)- AttributedTitle.Size.Height;
                    break;
                case NSCellImagePosition.Below:
                    result.Y = center.Y - (GetContentSize().Height / 2);
                    break;
                // With the image on the left, the title goes to the block's right end. For a
                // 40-wide title, a 20-wide image and 100-wide bounds, content width is 68 and
                // title X is 50 + 34 − 40 = 44.
                case NSCellImagePosition.ImageLeft:
                case NSCellImagePosition.ImageLeading:
                    result.X = center.X + (GetContentSize().Width / 2)- AttributedTitle.Size.Width;
                    break;
                case NSCellImagePosition.ImageRight:
                case NSCellImagePosition.ImageTrailing:
                    result.X = center.X - (GetContentSize().Width / 2);
                    break;
                default:
                    break;
            }

            return new CGRect(result, AttributedTitle.Size);
        }

        /// <summary>
        /// Mirror of TitleRectForBounds: the image takes the opposite end of the block, so the two
        /// rects together span the content size centred in theRect. With the figures above and the
        /// image on the left, it sits at X 50 − 34 = 16 and ends at 36, eight points before the
        /// title.
        /// </summary>
        public override CGRect ImageRectForBounds(CGRect theRect) {
            CGPoint center = new CGPoint(theRect.Size.Width / 2, theRect.Size.Height / 2);
            var result = new CGPoint(center.X - this.Image.Size.Width / 2, center.Y - this.Image.Size.Height / 2);

            switch (ImagePosition) {
                case NSCellImagePosition.Above:
                    result.Y = center.Y - (GetContentSize().Height / 2);
                    break;
                case NSCellImagePosition.Below:
                    result.Y = center.Y + (GetContentSize().Height / 2)- this.Image.Size.Height;
                    break;
                case NSCellImagePosition.ImageLeft:
                case NSCellImagePosition.ImageLeading:
                    result.X = center.X - (GetContentSize().Width / 2);
                    break;
                case NSCellImagePosition.ImageRight:
                case NSCellImagePosition.ImageTrailing:
                    result.X = center.X + (GetContentSize().Width / 2) - this.Image.Size.Width;
                    break;
                default:
                    break;
            }

            return new CGRect(result, this.Image.Size);
        }

        /// <summary>
        /// Size of the title and image laid out together for the current ImagePosition. A missing
        /// title or image counts as 0×0.
        /// </summary>
        private CGSize GetContentSize() {

            CGSize titleSize = AttributedTitle?.Size ?? new CGSize(0, 0);
            CGSize imageSize = this.Image?.Size ?? new CGSize(0, 0);

            nfloat width = 0;
            nfloat height = 0;
            switch (ImagePosition) {
                // ImageOnly and NoImage size the content by one part alone, so the other part is
                // ignored even if present.
                case NSCellImagePosition.ImageOnly:
                    return imageSize;
                case NSCellImagePosition.NoImage:
                    return titleSize;
                case NSCellImagePosition.ImageOverlaps:
                    width = (nfloat)Math.Max(titleSize.Width, imageSize.Width);
                    height = (nfloat)Math.Max(titleSize.Height, imageSize.Height);
                    break;
                case NSCellImagePosition.Above:
                case NSCellImagePosition.Below:
                    width = (nfloat)Math.Max(titleSize.Width, imageSize.Width);
                    height = titleSize.Height + imageSize.Height;
                    if (AttributedTitle != null && this.Image != null) {
                        height += CONTENT_MARGIN;
                    }
                    break;
                // All remaining positions (left, right, leading, trailing and any other) place the
                // parts side by side: widths add, and height is the taller one.
                default:
                    width = titleSize.Width + imageSize.Width;
                    height = (nfloat)Math.Max(titleSize.Height, imageSize.Height);
                    if (AttributedTitle != null && this.Image != null) {
                        width += CONTENT_MARGIN;
                    }
                    break;
            }
            return new CGSize(width, height);
        }
    }

    [Register("StyledButtonCell")]
    public class StyledButtonCell : NSButtonCell
    {
        /// <summary>
        /// Replaced, never reset, on each invalidation. The next AttributedTitle read builds a
        /// fresh string from the Title and TitleAttributes current at that moment.
        /// </summary>
        private Lazy<NSAttributedString> _lazyAttributedTitle;

        #region Properties
        /// <summary>
        /// Mutable attribute set applied to every rebuilt title. After changing it, call
        /// InvalidateAttributedTitle, or the cached string keeps the old look.
        /// </summary>
        public NSMutableDictionary TitleAttributes { get; } = new NSMutableDictionary();
        #endregion

        #region Constructors
        public StyledButtonCell(IntPtr handle) : base(handle) {
            Init();
        }

        [Export("initWithCoder:")]
        public StyledButtonCell(NSCoder coder) : base(coder) {
            Init();
        }

        public StyledButtonCell(NSImage image) : base(image) {
            Init();
        }

        public StyledButtonCell(NSObjectFlag t) : base(t) {
            Init();
        }

        public StyledButtonCell(string aString) : base(aString) {
            Init();
        }

        public StyledButtonCell() {
            Init();
        }

        /// <summary>
        /// Every constructor calls this, so the Lazy exists before AttributedTitle is first read.
        /// </summary>
        private void Init() {
            InvalidateAttributedTitle();
        }

        #endregion

        public override NSAttributedString AttributedTitle {
            get { return _lazyAttributedTitle.Value; }
            set {
                // Only the plain text is kept; attributes of the assigned string are dropped in
                // favour of TitleAttributes. Setting Title rebuilds the cached attributed title.
                Title = value?.Value ?? string.Empty;
            }
        }

        /// <summary>
        /// Setting the text drops the cached attributed title so it is rebuilt with the new text.
        /// </summary>
        public override string Title {
            get { return base.Title; }
            set {
                base.Title = value;
                InvalidateAttributedTitle();
            }
        }

        public void InvalidateAttributedTitle() {
            _lazyAttributedTitle = new Lazy<NSAttributedString>(CreateAttributedTitle);
        }

        protected virtual NSAttributedString CreateAttributedTitle() {
            return new NSAttributedString(Title, TitleAttributes);
        }
    }

    [Register("StyledButton")]
    public class StyledButton : NSButton, ElriLio.UIControls.IStyledView
    {
        private ElriLio.UIControls.IStyle _style;

        private NSTrackingArea _trackingArea;

        #region Constructors
        public StyledButton(IntPtr handle) : base(handle) {
            Init();
        }

        [Export("initWithFrame:")]
        public StyledButton(CGRect frameRect) : base(frameRect) {
            Init();
        }

        [Export("initWithCoder:")]
        public StyledButton(NSCoder coder) : base(coder) {
            Init();
        }

        public StyledButton(NSObjectFlag t) : base(t) {
            Init();
        }

        public StyledButton() {
            Init();
        }

        /// <summary>
        /// Any cell that is not a StyledButtonCell is replaced, so SetState can reach
        /// TitleAttributes. Hover tracking starts only for an enabled button.
        /// </summary>
        private void Init() {
            if(!(Cell is StyledButtonCell)) {
                Cell = new StyledButtonCell();
            }

            if(Enabled) {
                AddTracking();
            }
        }

        #endregion

        #region IStyledView implementation
        public NSView View {
            get {
                return this;
            }
        }

        public ElriLio.UIControls.IStyle Style {
            get {
                return _style;
            }
            // Assigning the same style does nothing. A new style takes over the old style's
            // CurrentState and applies it at once. With no old style, it uses NORMAL or DISABLED
            // according to Enabled. Assigning null applies nothing.
            set {
                if(_style == value) {
                    return;
                }

                ElriLio.UIControls.UIStateEnum oldState = _style?.CurrentState ?? (Enabled ? ElriLio.UIControls.UIStateEnum.NORMAL : ElriLio.UIControls.UIStateEnum.DISABLED);
                _style = value;
                _style?.ApplyState(oldState, this);
            }
        }

        public override bool Enabled {
            get {
                return base.Enabled;
            }
            // Only a real change of Enabled triggers OnEnabledChanged, so repeated assignments do
            // not re-apply states.
            set {
                if(base.Enabled == value) {
                    return;
                }

                base.Enabled = value;
                OnEnabledChanged();
            }
        }

        /// <summary>
        /// A null state is ignored. Every font and colour lambda is invoked here, so each call uses
        /// the state's current values.
        /// </summary>
        public virtual void SetState(ElriLio.UIControls.UIState pState) {
            if(pState == null) {
                return;
            }

            Font = pState.Font();

            if(Cell is StyledButtonCell styledCell) {
                // The attribute dictionary changes here, then the cached attributed title is
                // rebuilt so the new look is drawn.
                styledCell.TitleAttributes.SetValueForKey(pState.TextColor(), NSStringAttributeKey.ForegroundColor);
                styledCell.TitleAttributes.SetValueForKey(pState.Font(), NSStringAttributeKey.Font);
                styledCell.InvalidateAttributedTitle();
                NeedsDisplay = true;
            }

            if(Cell != null) {
                Cell.BackgroundColor = pState.BackgroundColor();
            }

            // Layer-styled buttons turn off the native bezel. They draw a 3-point rounded corner,
            // a 1-point border and a fill from the state's colours on the layer.
            if(Style.NeedsLayerToApplyState) {
                WantsLayer = true;
                Bordered = false;
                Layer.CornerRadius = 3;
                Layer.BorderWidth = 1;
                Layer.BorderColor = pState.ForegroundColor().CGColor;
                Layer.BackgroundColor = pState.BackgroundColor().CGColor;
                NeedsDisplay = true;
            }
        }
        #endregion

        #region Events
        public override void MouseEntered(NSEvent theEvent) {
            base.MouseEntered(theEvent);

            if(Enabled) {
                Style?.ApplyState(ElriLio.UIControls.UIStateEnum.HIGHLIGHTED, this);
            }
        }

        public override void MouseExited(NSEvent theEvent) {
            base.MouseExited(theEvent);

            if(Enabled) {
                Style?.ApplyState(ElriLio.UIControls.UIStateEnum.NORMAL, this);
            }
        }

        /// <summary>
        /// PRESSED is shown before base.MouseDown, which for an NSButton tracks the mouse until
        /// release. When it returns, the button goes back to HIGHLIGHTED.
        /// </summary>
        public override void MouseDown(NSEvent theEvent) {
            if(Enabled) {
                Style?.ApplyState(ElriLio.UIControls.UIStateEnum.PRESSED, this);
            }

            base.MouseDown(theEvent);

            if(Enabled) {
                Style?.ApplyState(ElriLio.UIControls.UIStateEnum.HIGHLIGHTED, this);
            }
        }

        /// <summary>
        /// Enabling restores tracking and the NORMAL look. Disabling removes tracking, so hover no
        /// longer changes the look, and shows DISABLED.
        /// </summary>
        protected virtual void OnEnabledChanged() {
            if(Enabled) {
                AddTracking();
                Style?.ApplyState(ElriLio.UIControls.UIStateEnum.NORMAL, this);
            }
            else {
                RemoveTracking();
                Style?.ApplyState(ElriLio.UIControls.UIStateEnum.DISABLED, this);
            }
        }
        #endregion

        /// <summary>
        /// The guard keeps only one tracking area. InVisibleRect makes AppKit follow the visible
        /// rect, so the Bounds passed here needs no later update. ActiveInKeyWindow limits events
        /// to times when the window is key.
        /// </summary>
        private void AddTracking() {
            if(_trackingArea != null) {
                return;
            }

            NSTrackingAreaOptions options = NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.MouseEnteredAndExited;
            _trackingArea = new NSTrackingArea(Bounds, options, this, null);
            AddTrackingArea(_trackingArea);
        }

        /// <summary>
        /// Removes and disposes the area, then clears the field so a later AddTracking can create a
        /// new one.
        /// </summary>
        private void RemoveTracking() {
            if(_trackingArea == null) {
                return;
            }

            RemoveTrackingArea(_trackingArea);
            _trackingArea.Dispose();
            _trackingArea = null;
        }
    }
}
