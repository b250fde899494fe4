/*
 * Shows a themed icon dimmed for a disabled look: the image is drawn, then covered with the UI
 * background color at 70% opacity. The icon's image is fetched again whenever the color theme
 * changes, through a subscription made at construction and removed in Dispose.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using Mirilix.PDF.Util;
using CoreGraphics;
using PlatformCommon;
using PlatformCommon.Framework;

namespace Mac.Common.UI.Icons
{
    public class DisabledImageView : NSImageView
    {
        private IThemedIcon _themedIcon;

        public DisabledImageView(IThemedIcon pThemedIcon)
        {
            Initialize(pThemedIcon);
        }

        private void Initialize(IThemedIcon pThemedIcon)
        {
            _themedIcon = pThemedIcon;

            DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;

            SetImage();
        }

        protected virtual void OnColorThemeChanged(object sender, EventArgs e)
        {
            SetImage();
        }

        private void SetImage()
        {
            Image = _themedIcon.GetImage();
        }

        /// <summary>
        /// Drawing errors are reported instead of being thrown out of the draw pass.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            try
            {
                base.DrawRect(dirtyRect);

                CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;
                context.SetFillColor(DefaultColors.Singleton.DefaultUIBackground.ColorWithAlphaComponent(0.7f).CGColor);
                context.FillRect(dirtyRect);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing removes the singleton's reference to this view.
            DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
            _themedIcon = null;

            base.Dispose(disposing);
        }
    }
}
