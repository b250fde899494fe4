/*
 * Draws the buttons of the bar's active group in a row and handles the mouse for them, asking its
 * delegate for the group, the per-side spacing and the button under a point. Each pass over the
 * buttons advances x from BAR_BORDER_PADDING by each button's width plus twice the spacing, so
 * painting, tooltip rectangles and hit testing line up. The view tracks a hot button under the
 * pointer for highlighting. Before drawing, it stretches expander separators to fill spare width.
 * It also redraws itself when the input mode, the annotation state or the document page changes.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Foundation.Core.ButtonBar;
using Mirilix.Foundation.Core.Features;
using Mirilix.PDF;
using SelleTro.Framework;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using Mac.Common.Controls;
using Mac.Common.GUI.Toolbars;
using Mac.Common.Util;
using MacUIControls;

namespace Mac.Common.GUI.Bar
{
    public class ButtonBarView : BBViewLayerBacked
    {
        /// <summary>
        /// Held weakly because the controller owns this view as its View, so a strong reference
        /// back would form a cycle.
        /// </summary>
        private WeakReference<IButtonBarViewDelegate> m_oDelegate;

        public IButtonBarViewDelegate Delegate
        {
            get
            {
                return WeakReferenceExtensions.GetTarget(m_oDelegate);
            }
            set
            {
                m_oDelegate = new WeakReference<IButtonBarViewDelegate>(value);
            }
        }

        private List<NSLayoutConstraint> m_oConstraints;
        /// <summary>
        /// While set, UpdateLayout returns without resizing expanders.
        /// </summary>
        private bool m_bSpacerMode = false;

        /// <summary>
        /// The button under the pointer, which DrawRect paints highlighted. It is null after the
        /// pointer leaves the view.
        /// </summary>
        private IButtonItem m_oHotButton = null;

        public ButtonBarView()
            : base()
        {
            m_oConstraints = new List<NSLayoutConstraint>();
            // InVisibleRect makes AppKit keep the tracking area matched to the visible rect, so
            // the Bounds passed here, taken before the view is sized, doesn't limit it.
            // ActiveAlways delivers mouse moves even when the window isn't key.
            var opts = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;

            NSTrackingArea trackingArea = new NSTrackingArea(this.Bounds, opts, this, new NSDictionary());
            AddTrackingArea(trackingArea);
            // The spacing depends on the frame width, so tooltip rectangles are rebuilt on every
            // frame change.
            NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, FrameChanged, this);

            // Each of these app-wide events only requests a redraw of the bar.
            AApplicationMac.Core.InputManager.OnAfterInteractionModeSwitch += InputManagerOnOnAfterInteractionModeSwitch;
            AApplicationMac.Core.ActiveAnnotationsStateProvider.OnStateRefresh += ActiveAnnotationsStateProviderOnOnStateRefresh;

            Mirilix.Core.Application.EventsCore.Dispatcher.OnDocumentContextPageSwitch += Dispatcher_OnDocumentContextPageSwitch;
        }

        void Dispatcher_OnDocumentContextPageSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            NeedsDisplay = true;
        }

        void ActiveAnnotationsStateProviderOnOnStateRefresh()
        {
            // The redraw flag is set on the main thread, where AppKit view state has to be
            // changed.
            BeginInvokeOnMainThread(() =>
            {
                NeedsDisplay = true;
            });
        }

        void InputManagerOnOnAfterInteractionModeSwitch(string obj)
        {
            NeedsDisplay = true;
        }

        /// <summary>
        /// AppKit callback for the rectangles registered in UpdateTooltips. The tooltip text is the
        /// button text followed by its shortcut string, if the shortcut manager has one. Items that
        /// aren't ButtonNormal get an empty string.
        /// </summary>
        [Export("view:stringForToolTip:point:userData:")]
        public NSString StringForTooltip(NSView pView, NSObject pTag, CGPoint pPoint, IntPtr pUserData)
        {
            CGPoint point = pPoint;
            // AppKit supplies the point in this view's coordinates, which is what the hit test
            // expects.
            IButtonItem item = Delegate.GetButtonFromPoint(point.ToBBPointF());
            ButtonNormal button = item as ButtonNormal;
            if (button != null)
            {
                string text = button.Text;
                IKeyboardShortCut shortCut = AApplicationMac.Core.ShortcutManager.GetShortCut(button.Key);
                if (shortCut != null)
                {
                    // The shortcut text is appended directly, with no separator.
                    text += shortCut.GetShortcutString();
                }
                return new NSString(text);
            }
            return new NSString(string.Empty);
        }

        private class PopoverBackgroundView : NSView
        {
            public PopoverBackgroundView() : base()
            {

            }

            public override void DrawRect(CGRect dirtyRect)
            {
                Constants.DARK_GREY.SetFill();
                NSGraphicsContext.CurrentContext.GraphicsPort.FillRect(Bounds);
            }
        }

        public override void ViewDidMoveToWindow()
        {
            // Only a collapsed bar that is in a window gets the backdrop. A dark grey view is
            // added beneath the content view inside its superview, sized to that superview and
            // resizing with it.
            ButtonBar bar = Delegate as ButtonBar;
            if (bar != null && bar.Collapsed)
            {
                if (Window != null)
                {
                    NSView superview = Window.ContentView.Superview;
                    var background = new PopoverBackgroundView();
                    background.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
                    background.Frame = superview.Bounds;
                    superview.AddSubview(background, NSWindowOrderingMode.Below, superview);
                }
            }
            base.ViewDidMoveToWindow();
        }

        public void FrameChanged(NSNotification notification)
        {
            UpdateTooltips();
        }

        public void UpdateTooltips()
        {
            // Old rectangles are dropped first, so none from a previous group or frame width
            // remain. Each new rectangle has this view as owner, which routes its text requests to
            // StringForTooltip.
            RemoveAllToolTips();
            nfloat spacing = Delegate.GetButtonSpacing(Delegate.ActiveGroup);
            nfloat x = ButtonBar.BAR_BORDER_PADDING;
            foreach (AButtonItem button in Delegate.ActiveGroup)
            {
                nfloat y = 0;
                // The rectangle covers the button's own width only, not the spacing on either
                // side.
                CGRect bounds = new CGRect(x, y, button.Size.Width, button.Size.Height);
                AddToolTip(bounds, this, IntPtr.Zero);
                x += button.Size.Width;
                x += spacing * 2;
            }
        }

        public override void MouseMoved(NSEvent theEvent)
        {
            base.MouseMoved(theEvent);
            // Passing null converts from window coordinates.
            CGPoint point = ConvertPointFromView(theEvent.LocationInWindow, null);
            BBPointF bb = point.ToBBPointF();
            IButtonItem button = Delegate.GetButtonFromPoint(bb);
            if (button != null)
            {
                // The button sees the move before the hot button is updated.
                button.DoMouseMove(bb);
            }
            SetHotButton(theEvent);
        }

        /// <summary>
        /// Sets a redraw on every call, even when the same button is still under the pointer.
        /// </summary>
        private void SetHotButton(NSEvent theEvent)
        {

            CGPoint point = ConvertPointFromView(theEvent.LocationInWindow, null);
            IButtonItem button = Delegate.GetButtonFromPoint(point.ToBBPointF());
            m_oHotButton = button;
            NeedsDisplay = true;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            SetHotButton(theEvent);
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            // A redraw is only needed when a highlight was showing.
            if (m_oHotButton != null)
            {
                m_oHotButton = null;
                NeedsDisplay = true;
            }
        }

        public override void MouseUp(NSEvent theEvent)
        {
            // Only single clicks are dispatched. The second click of a double click has ClickCount
            // 2 and is ignored.
            if (theEvent.ClickCount == 1)
            {
                CGPoint point = ConvertPointFromView(theEvent.LocationInWindow, null);
                BBPointF bb = point.ToBBPointF();
                IButtonItem button = Delegate.GetButtonFromPoint(bb);
                // The hot button is refreshed before the button handles the release.
                SetHotButton(theEvent);

                if (button != null)
                {
                    button.DoMouseUp(bb);
                }
            }
        }

        public override void UpdateConstraints()
        {
            base.UpdateConstraints();
            // Expander widths are recomputed on every constraint and layout pass so they follow
            // the view's width.
            UpdateLayout();
        }

        public override void Layout()
        {
            base.Layout();
            UpdateLayout();
        }

        internal void UpdateLayout()
        {
            // Uses the same arithmetic as GetButtonSpacing, except that each expander separator
            // counts at a base width of 36 instead of its current size. Whatever row width is left
            // over is then shared equally among the expanders.
            IButtonGroup activeGroup = Delegate.ActiveGroup;
            if (m_bSpacerMode) { return; }
            if (activeGroup == null) { return; }

            int spacing = ButtonBar.BUTTON_H_PADDING;
            int width = 0;
            int count = Delegate.ActiveGroup.Count;
            int expanderCount = 0;
            foreach (AButtonItem button in activeGroup)
            {
                ButtonSeparator separator = button as ButtonSeparator;
                if (separator != null && separator.Expander)
                {
                    expanderCount++;
                    width += 36;
                    continue;
                }
                width += (int)button.Size.Width;
            }
            int parentWidth = (int)this.Frame.Width - ButtonBar.BAR_BORDER_PADDING * 2;
            int spacingWidth = (count - 1) * spacing * 2;
            if (count > 1 && spacingWidth + width > parentWidth)
            {
                spacingWidth = parentWidth - width;
                spacing = spacingWidth / ((count - 1) * 2);
            }
            if (spacing < 2) { spacing = 2; }
            // Recomputed with the final, possibly clamped spacing, so the leftover below is
            // measured against the gaps actually used.
            spacingWidth = (count - 1) * spacing * 2;
            if (expanderCount > 0)
            {
                // Example: a row of 370 with two 100-wide buttons and one expander gives width 236
                // and gaps 2 × 10 × 2 = 40. That leaves 94 spare, so the expander becomes 130.
                // With no spare width, expanders stay at 36.
                float extraForExpanders = parentWidth - (spacingWidth + width);
                float expanderWidth = 36;
                if(extraForExpanders > 0)
                {
                    expanderWidth += extraForExpanders / expanderCount;
                }
                foreach (AButtonItem button in activeGroup)
                {
                    ButtonSeparator separator = button as ButtonSeparator;
                    if (separator != null && separator.Expander)
                    {
                        separator.UpdateWidth(expanderWidth);
                    }
                }
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            // Expander widths are refreshed first so the positions computed below use them.
            UpdateLayout();

            CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;
            // Antialiasing is off for the background fill so its edges stay sharp, then turned
            // back on for the button artwork.
            context.SetShouldAntialias(false);
            context.SetFillColor(CommonUtilities.GetCGColor(Constants.DARK_GREY));
            context.FillRect(dirtyRect);

            context.SetShouldAntialias(true);

            float spacing = Delegate.GetButtonSpacing(Delegate.ActiveGroup);
            float x = ButtonBar.BAR_BORDER_PADDING;
            foreach (IButtonItem button in Delegate.ActiveGroup)
            {
                AButtonItem aButton = button as AButtonItem;
                // Each button is painted at its own width and the dirty rect's height. The gaps
                // between buttons keep the background colour.
                BBRectangleF bounds = new BBRectangleF(x, 0, aButton.Size.Width, (float)dirtyRect.Height);
                aButton.Paint(context, bounds, aButton == m_oHotButton);
                x += aButton.Size.Width;
                x += spacing * 2;
            }
        }

        /// <summary>
        /// Implemented by ButtonBar. These three members are all the view asks of its controller.
        /// </summary>
        public interface IButtonBarViewDelegate
        {
            IButtonGroup ActiveGroup
            {
                get;
            }
            IButtonItem GetButtonFromPoint(BBPointF pPoint);
            int GetButtonSpacing(IButtonGroup pGroup);
        }
    }
}
