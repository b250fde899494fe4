/*
 * A macOS scroll view with auto-hiding scrollers and no automatic content-inset adjustment. Once
 * it draws a background, it paints legacy scrollers and the corner square between them in that
 * background colour. Scroller styling is reapplied whenever the scroller style or DrawsBackground
 * changes. On every DrawRect the layer backing of each scroller is also checked and the corner
 * filled. All of this is skipped when system default styles are on or no background is drawn, and
 * the corner is also skipped for overlay scrollers.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace ElriLio.UIControls
{
    [Register("BBStyledScrollView")]
    public class BBStyledScrollView : NSScrollView
    {
        public BBStyledScrollView()
        {
            Initialize();
        }

        public BBStyledScrollView(IntPtr pIntPtr) : base(pIntPtr)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public BBStyledScrollView(NSCoder pCoder) : base(pCoder)
        {
            Initialize();
        }

        void Initialize()
        {
            AutohidesScrollers = true;
            AutomaticallyAdjustsContentInsets = false;
            TranslatesAutoresizingMaskIntoConstraints = false;
            DrawsBackground = false;
            // DrawsBackground has just been set to false, so this call returns at once; scroller
            // styling takes effect only after a background is turned on.
            SetScrollerPropertiesForStyle(NSScroller.PreferredScrollerStyle);
        }

        private void SetScrollerPropertiesForStyle(NSScrollerStyle pStyle)
        {
            if (!DrawsBackground || DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
            {
                return;
            }

            // Legacy scrollers get a layer in the background colour, while overlay scrollers have
            // their layers turned off.
            switch (pStyle)
            {
                case (NSScrollerStyle.Legacy):
                    // Set layer delegate for the scrollbars.
                    if (HasHorizontalScroller)
                    {
                        HorizontalScroller.WantsLayer = true;
                        HorizontalScroller.Layer.BackgroundColor = GetBackgroundColor().CGColor;
                    }
                    if (HasVerticalScroller)
                    {
                        VerticalScroller.WantsLayer = true;
                        VerticalScroller.Layer.BackgroundColor = GetBackgroundColor().CGColor;
                    }
                    break;

                case (NSScrollerStyle.Overlay):
                    if (HasHorizontalScroller)
                    {
                        HorizontalScroller.WantsLayer = false;
                    }
                    if (HasVerticalScroller)
                    {
                        VerticalScroller.WantsLayer = false;
                    }
                    break;
            }
        }

        private NSColor GetBackgroundColor()
        {
            // A null background, one that is not drawn, or AppKit's stock control background all
            // fall back to the shared default UI background, so scrollers follow the themed
            // colour.
            var backgroundColor = DrawsBackground ? BackgroundColor : null;
            if (backgroundColor == null || backgroundColor.Equals(NSColor.ControlBackground))
            {
                return DefaultColors.Singleton.DefaultUIBackground;
            }
            return backgroundColor;
        }

        public override NSScrollerStyle ScrollerStyle
        {
            get
            {
                return base.ScrollerStyle;
            }
            set
            {
                base.ScrollerStyle = value;
                SetScrollerPropertiesForStyle(value);
            }
        }

        public override bool DrawsBackground
        {
            get
            {
                return base.DrawsBackground;
            }
            set
            {
                // The change is measured before assignment so that scroller styling reruns only on
                // a real switch.
                var isChanged = base.DrawsBackground != value;
                base.DrawsBackground = value;
                if (isChanged)
                {
                    // Set scollers based on drawing style.
                    SetScrollerPropertiesForStyle(NSScroller.PreferredScrollerStyle);
                }
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            CheckScrollerLayerBacking();
            FillScrollViewCorner();
        }

        void CheckScrollerLayerBacking()
        {
            if (!DrawsBackground)
            {
                return;
            }

            // True when the scroller is missing or not yet layer-backed, so a null scroller also
            // yields true and is never dereferenced below.
            var needsToSetVerticalScrollerLayerBacking = VerticalScroller?.WantsLayer != true;
            var needsToSetHorizontalScrollerLayerBacking = HorizontalScroller?.WantsLayer != true;
            var shouldResetScrollerStyle = needsToSetVerticalScrollerLayerBacking || needsToSetHorizontalScrollerLayerBacking;

            if (shouldResetScrollerStyle)
            {
                SetScrollerPropertiesForStyle(NSScroller.PreferredScrollerStyle);
            }

            // Only scrollers that were already layer-backed before the reset are recoloured here,
            // which picks up any background or theme change on each redraw.
            if (!needsToSetVerticalScrollerLayerBacking)
            {
                VerticalScroller.Layer.BackgroundColor = GetBackgroundColor().CGColor;
            }
            if (!needsToSetHorizontalScrollerLayerBacking)
            {
                HorizontalScroller.Layer.BackgroundColor = GetBackgroundColor().CGColor;
            }
        }

        void FillScrollViewCorner()
        {
            if (DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles ||
                NSScroller.PreferredScrollerStyle == NSScrollerStyle.Overlay)
            {
                return;
            }

            // The corner square exists only when both scrollers are present and visible.
            if (!HasVerticalScroller || !HasHorizontalScroller)
            {
                return;
            }

            if (VerticalScroller.Hidden || HorizontalScroller.Hidden)
            {
                return;
            }

            if (!DrawsBackground)
            {
                return;
            }

            var verticalScrollerRect = VerticalScroller.Frame;
            var horizontalScrollerRect = HorizontalScroller.Frame;
            // The corner starts at the horizontal scroller's far X and the vertical scroller's far
            // Y, sized by their thicknesses; for example, vertical 285,0,15,285 and horizontal
            // 0,285,285,15 give 285,285,15,15.
            var cornerRect = new CGRect(horizontalScrollerRect.GetMaxX(), verticalScrollerRect.GetMaxY(), verticalScrollerRect.Width, horizontalScrollerRect.Height);
            var path = new NSBezierPath();
            path.AppendPathWithRect(cornerRect);
            GetBackgroundColor().Set();
            path.Fill();

        }
    }
}
