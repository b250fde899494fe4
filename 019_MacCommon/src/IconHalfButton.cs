/*
 * Half button that paints its own outline, the active server's icon and a chevron. Setting
 * ActiveServer rebuilds the cached icon, which DrawRect then draws at a fixed left offset,
 * vertically centred, followed by the chevron.
 */
using System.Diagnostics.CodeAnalysis;
using AppKit;
using Mirilix.Core.Graphics;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio;
using SelleTro.Mac;
using CoreGraphics;
using Foundation;
using PlatformCommon;

namespace Mac.Common
{
    public class IconHalfButton : BBStyledHalfButton
    {
        protected const int IMAGE_OFFSET = 18;
        
        private ServerConfigViewModel _activeServer;
        private NSImage _activeServerIcon;
        
        private readonly NSImage _chevron =
            new ThemedIcon(Mirilix.MacCommon.Properties.ResourcesMac.IconChevronDown_Dark,
                Mirilix.MacCommon.Properties.ResourcesMac.IconChevronDown_Light).GetImage();


        public IconHalfButton(HalfButtonRoundedSide roundedSide) : base(roundedSide)
        {
        }

        public ServerConfigViewModel ActiveServer
        {
            get => _activeServer;
            set
            {
                // Only a different instance triggers work; the old NSImage is disposed first, and
                // a null server leaves no icon.
                if (!ReferenceEquals(_activeServer, value))
                {
                    _activeServer = value;

                    _activeServerIcon?.Dispose();
                    _activeServerIcon = _activeServer == null ? null : new VectorThemedIcon(_activeServer.Image).GetImage();
                }
            }
        }
        
        /// <summary>
        /// Width is fixed at 66; height is the text height plus 10.
        /// </summary>
        public override CGSize IntrinsicContentSize =>
            new CGSize(66, Text.Size.Height + 10);
        
        public override void DrawRect(CGRect dirtyRect)
        {
            CGContext g = NSGraphicsContext.CurrentContext.CGContext;
            var path = CreatePath(Bounds);
            g.AddPath(path);
            g.SetFillColor(BackgroundColor.CGColor);
            g.SetStrokeColor(ForegroundColor.CGColor);
            g.SetLineWidth(1);
            // CreatePath comes from the base class; the shape is filled with BackgroundColor and
            // outlined in ForegroundColor at width 1.
            g.DrawPath(CGPathDrawingMode.FillStroke);

            int x = 10;
            // Centers the server icon vertically in the view bounds.
            int y = _activeServerIcon == null ? 0 : (int) ((Bounds.Height - _activeServerIcon.Size.Height) / 2);
            _activeServerIcon?.Draw(new CGRect(x, y, _activeServerIcon.Size.Width, _activeServerIcon.Size.Height));
            
            x = 38;
            // Centring example: a view 30 high and a chevron 16 high give y = 7; the chevron sits
            // at x = 38, to the right of the icon starting at 10.
            y = (int) ((Bounds.Height - _chevron.Size.Height) / 2);
            _chevron?.Draw(new CGRect(x, y, _chevron.Size.Width, _chevron.Size.Height));
        }
    }
}
