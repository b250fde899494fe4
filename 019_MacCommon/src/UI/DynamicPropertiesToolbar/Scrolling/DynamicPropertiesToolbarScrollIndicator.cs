/*
 * Shows a hover-to-scroll arrow beside a horizontal NSScrollView. While the pointer is inside the
 * arrow, a repeating timer moves the scroll view's visible area by ScrollIncrement points toward
 * one edge. AttachToScrollView must be called first to supply the scroll view and direction:
 * DoTimerCalls does nothing without a scroll view, and AtMaxForDirection reads it directly.
 * MouseEntered starts the timer with the pressed style, and MouseExited or hiding the view stops
 * it and restores the inactive style. RefreshHidden hides the arrow once the visible area already
 * touches the edge it scrolls toward.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Image;
using CoreGraphics;
using Mac.Common.UI.Icons;
using Foundation;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Scrolling
{
    [Register("DynamicPropertiesToolbarScrollIndicator")]
    public class DynamicPropertiesToolbarScrollIndicator : DPTImageView, IStyledView
    {
        /// <summary>
        /// Edge toward which the attached scroll view is moved; Right is also the fallback branch
        /// in the switch statements below.
        /// </summary>
        public enum ScrollDirection
        {
            Left,
            Right
        }

        /// <summary>
        /// Points moved per timer tick; Initialize sets it to 10 and it may be changed afterwards,
        /// so larger values scroll faster at the same tick rate.
        /// </summary>
        public float ScrollIncrement { get; set; }

        private ScrollDirection _direction;
        private NSScrollView _scrollView;

        /// <summary>
        /// Repeating timer that exists only while the pointer is over the arrow;
        /// InvalidateScrollTimer stops and clears it.
        /// </summary>
        private NSTimer _timer;

        public DynamicPropertiesToolbarScrollIndicator(ThemedIcon pThemedIcon) : base(pThemedIcon)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public DynamicPropertiesToolbarScrollIndicator(NSCoder pCoder) : base(pCoder)
        {
            Initialize();
        }

        public DynamicPropertiesToolbarScrollIndicator(IntPtr pIntPtr) : base(pIntPtr)
        {
            Initialize();
        }

        /// <summary>
        /// Shared by all three constructors so the layer, tracking area, default increment and
        /// style exist however the view is created.
        /// </summary>
        private void Initialize()
        {
            // SetState writes Layer.BackgroundColor, which needs a backing layer.
            WantsLayer = true;

            // InVisibleRect makes the tracking area follow the visible rect, so the Frame passed
            // here does not fix its size; the enter and exit events start and stop the timer.
            AddTrackingArea(new NSTrackingArea(Frame, NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.MouseEnteredAndExited, this, null));

            ScrollIncrement = 10f;

            Style = DefaultStyleSingleton.DefaultStyles.DefaultButtonStyle;
            // The arrow starts in the inactive look until the pointer enters.
            Style.ApplyState(UIStateEnum.Inactive, this);
        }

        public void SetState(UIState pState)
        {
            Layer.BackgroundColor = pState.BackgroundColor().CGColor;
            NeedsDisplay = true;
        }

        protected override void HandleColorChanged(Object sender, EventArgs e)
        {
            base.HandleColorChanged(sender, e);

            // After a theme change the inactive state is applied again so the background picks up
            // the new colors.
            Style.ApplyState(UIStateEnum.Inactive, this);
        }

        public NSView View => this;
        public IStyle Style { get; set; }

        public override bool Hidden
        {
            get => base.Hidden;
            set
            {
                base.Hidden = value;

                // Only hiding has side effects: the timer is stopped and the look reset. Showing
                // the view again does not restart scrolling; that waits for a new MouseEntered.
                if (value)
                {
                    InvalidateScrollTimer();
                    Style.ApplyState(UIStateEnum.Inactive, this);
                }
            }
        }

        private void InvalidateScrollTimer()
        {
            _timer?.Invalidate();
            _timer = null;
        }

        public void AttachToScrollView(NSScrollView pScrollView, ScrollDirection pDirection)
        {
            _scrollView = pScrollView;
            _direction = pDirection;
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            Style.ApplyState(UIStateEnum.Pressed, this);
            DoTimerCalls();
        }

        public void RefreshHidden()
        {
            // Example: with the visible X at 0, a Left arrow is hidden; once X is positive, it is
            // shown again.
            Hidden = AtMaxForDirection(_direction);
        }
        public override void MouseDown(NSEvent theEvent)
        {
            // Do nothing but stop the event from being passed up the stack
        }
        public override void MouseExited(NSEvent theEvent)
        {
            Style.ApplyState(UIStateEnum.Inactive, this);

            InvalidateScrollTimer();
        }

        private void DoTimerCalls()
        {
            // Without an attached scroll view no timer is created, so hovering only changes the
            // look.
            if (_scrollView is null)
            {
                return;
            }

            // Fires about every 30 ms, so at the default step of 10 that is roughly 333 points per
            // second. Any previous timer is invalidated before a new one replaces the field.
            InvalidateScrollTimer();
            _timer = NSTimer.CreateRepeatingScheduledTimer(0.03, (timer) =>
            {
                // Each tick runs the scroll step on the main thread, where the scroll view is read
                // and moved.
                InvokeOnMainThread(() =>
                {
                    ScrollInDirection(_direction);
                });
            });
        }

        /// <summary>
        /// Reads the current visible rect, shifts its X by ScrollIncrement and clamps it, keeping Y
        /// unchanged. Example: X 5 scrolling Left by 10 gives -5, clamped to 0; the next tick
        /// returns early because X is 0.
        /// </summary>
        private void ScrollInDirection(ScrollDirection direction)
        {
            // Ticks at the edge do nothing, but the timer keeps running until exit or hide.
            if (AtMaxForDirection(direction))
            {
                return;
            }

            var visibleRect = _scrollView.ContentView.DocumentVisibleRect();

            var newVisibleRectXPos = visibleRect.X;

            switch (direction)
            {
                case ScrollDirection.Left:

                    newVisibleRectXPos -= ScrollIncrement;

                    break;

                case ScrollDirection.Right:

                    newVisibleRectXPos += ScrollIncrement;

                    break;
            }

            var constrainedNewVisibleRectXPos = ConstrainScrollForDirection(newVisibleRectXPos, direction);

            var newScrollPoint = new CGPoint(constrainedNewVisibleRectXPos, visibleRect.Y);

            _scrollView.ContentView.ScrollToPoint(newScrollPoint);
        }

        /// <summary>
        /// The Left end is X equal to 0; the Right end is the visible rect's right edge equal to
        /// the document width. ConstrainScrollForDirection clamps to exactly these values, so the
        /// exact comparisons match once an edge is reached.
        /// </summary>
        private bool AtMaxForDirection(ScrollDirection pDirection)
        {
            var visibleRect = _scrollView.ContentView.DocumentVisibleRect();

            switch (pDirection)
            {
                case ScrollDirection.Left:
                    return visibleRect.X == 0;

                case ScrollDirection.Right:
                default:
                    return visibleRect.X + visibleRect.Width == _scrollView.ContentView.DocumentRect.Width;
            }
        }

        /// <summary>
        /// Clamps a proposed X so the visible rect stays within the document. Example: document
        /// width 500, visible width 200, proposed X 305 gives 505, which is over 500, so X becomes
        /// 300.
        /// </summary>
        private nfloat ConstrainScrollForDirection(nfloat newVisibleRectXPos, ScrollDirection pDirection)
        {
            var scrollView = _scrollView.ContentView;
            switch (pDirection)
            {
                case ScrollDirection.Left:
                    if (newVisibleRectXPos < 0)
                    {
                        newVisibleRectXPos = 0;
                    }

                    return newVisibleRectXPos;

                case ScrollDirection.Right:
                default:
                    var visibleRect = scrollView.DocumentVisibleRect();

                    if (newVisibleRectXPos + visibleRect.Width > scrollView.DocumentRect.Width)
                    {
                        newVisibleRectXPos = scrollView.DocumentRect.Width - visibleRect.Width;
                    }

                    return newVisibleRectXPos;
            }
        }
    }
}
