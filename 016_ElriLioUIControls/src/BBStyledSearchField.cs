/*
 * A rounded, single-line, editable search field whose look follows an IStyle, with hover feedback
 * driven by a tracking area. Init applies the given field style in the Normal state and subscribes
 * to the shared colour-theme event, which Dispose detaches. Mouse enter and exit switch between
 * Hover and Normal only while the field is enabled, editable and not being edited. A click drops
 * Hover before editing starts. SetState paints a bordered, rounded layer for styles that need one,
 * and it sets the text colour and font in every case.
 */
using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Xamarin.Forms.Platform.MacOS;

namespace ElriLio.UIControls
{
    [Register("BBStyledSearchField")]
    public class BBStyledSearchField : NSSearchField, IStyledView
    {
        /// <summary>
        /// Fixed intrinsic size of 93 by 21 points, which auto layout uses whatever the text.
        /// </summary>
        public static readonly CGSize MINIMUM_INTRINSIC_SIZE = new CGSize (93, 21);
        private NSTrackingArea _trackingArea;

        public BBStyledSearchField() 
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }

        public BBStyledSearchField(IFieldStyle pFieldStyle)
        {
            Init(pFieldStyle);
        }

        public BBStyledSearchField(IntPtr pIntPtr):base(pIntPtr)
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }
        [Export("initWithCoder:")]
        public BBStyledSearchField(NSCoder pCoder):base(pCoder)
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }

        protected override void Dispose(bool disposing)
        {
            // The handler is detached on both dispose paths because the shared singleton's event
            // would otherwise keep calling into this field.
            DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;

            if (disposing)
            {
                _trackingArea?.Dispose();
            }

            base.Dispose(disposing);
        }

        void Init(IFieldStyle pFieldStyle)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            Bezeled = true;
            BezelStyle = NSTextFieldBezelStyle.Rounded;
            DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;

            // Apply the style.
            FocusRingType = pFieldStyle.FocusRingType;
            // Single-line mode with tail truncation keeps long queries on one line and cuts off
            // the end instead of wrapping.
            UsesSingleLineMode = true;
            LineBreakMode = NSLineBreakMode.TruncatingTail;
            Editable = true;

            Style = pFieldStyle;
            Style.ApplyState(UIStateEnum.Normal, this);
        }

        public NSView View {get {return this;}}

        public IStyle Style { get; set; }

        public override CGSize IntrinsicContentSize => MINIMUM_INTRINSIC_SIZE;

        void HandleColorChanged(object sender, EventArgs e)
        {
            Style.ApplyState(UIStateEnum.Normal, this);
        }

        public void SetState(UIState pState)
        {
            if (Style.NeedsLayerToApplyState)
            {
                // Needed if there are any elements that exist out of the bounds of the layer.
                WantsLayer = true;

                // Setting WantsLayer may not yet have produced a layer, so one is made from
                // MakeBackingLayer to keep the layer writes below from hitting null.
                if (Layer == null)
                {
                    Layer = MakeBackingLayer();
                }

                Bordered = true;
                LayerContentsRedrawPolicy = NSViewLayerContentsRedrawPolicy.DuringViewResize;
                Layer.BackgroundColor = pState.BackgroundColor().CGColor;
                Layer.BorderWidth = 1;
                Layer.CornerRadius = 3;
                // The state's foreground colour is used as the 1-point border colour.
                Layer.BorderColor = pState.ForegroundColor().CGColor;
            }

            TextColor = pState.TextColor();
            Font = pState.Font();
        }

        public override CALayer MakeBackingLayer()
        {
            // Both AppKit's layer creation for WantsLayer and the fallback in SetState obtain the
            // backing layer from here, so it is always this text layer.
            return new CATextLayer
                {
                    Delegate = new BBStyledCALayerDelegate(false)
                };
        }

        bool ShouldApplyHoverState()
        {
            // Hover is ignored while a field editor is attached, so moving the pointer never
            // replaces the editing look.
            return Enabled && Editable && CurrentEditor == null;
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            DoMouseEntered();
        }

        protected virtual void DoMouseEntered()
        {
            if (ShouldApplyHoverState())
            {
                Style.ApplyState(UIStateEnum.Hover, this);
            }
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            DoMouseExited();
        }

        protected virtual void DoMouseExited()
        {
            if (ShouldApplyHoverState())
            {
                Style.ApplyState(UIStateEnum.Normal, this);
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // Hover is cleared before the base click handling starts editing; after that,
            // ShouldApplyHoverState blocks hover until editing ends.
            if (Style.CurrentState == UIStateEnum.Hover)
            {
                Style.ApplyState(UIStateEnum.Normal, this);
            }

            base.MouseDown(theEvent);
        }

        public override void ViewDidMoveToWindow()
        {
            UpdateTrackingAreas();
            base.ViewDidMoveToWindow();
        }

        public override void UpdateTrackingAreas()
        {
            if (DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
            {
                return;
            }
            RemoveTrackingArea();
            _trackingArea = this.AddTrackingArea();
            // A pointer already inside a new area sends no enter or exit event, so the matching
            // handler is called directly.
            if (this.IsMouseInside())
            {
                DoMouseEntered();
            }
            else
            {
                DoMouseExited();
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
            // On reuse the look is reset to Normal and the tracking area dropped; the next
            // UpdateTrackingAreas rebuilds it.
            Style.ApplyState(UIStateEnum.Normal, this);
            RemoveTrackingArea();
            base.PrepareForReuse();
        }
    }
}
