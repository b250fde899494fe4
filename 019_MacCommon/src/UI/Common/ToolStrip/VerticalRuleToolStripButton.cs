using System;
using AppKit;
using CoreGraphics;
using Mac.Common.ToolStrip;
using ElriLio.UIControls;
using Mirilix.PDF.Util;

namespace Mac.Common.UI.Common.ToolStrip
{
    /// <summary>
    /// A vertical rule tool strip item for the tool strip. This essentially draws a line down the middle because tool strip
    /// does not currently support dynamical containing a line. Items should be set as transparent behind to despite any views
    /// it is placed on. A view can contain multiple vertical rules but this will start to look sketchy.
    /// </summary>
    public class VerticalRuleToolStripButton : BBViewLayerBacked, IToolStripItem
    {
        public VerticalRuleToolStripButton(CGRect frame): base()
        {
            Frame = frame;
        }

        public bool Enabled { get; set; }

        public void RefreshState()
        {
            //Do nothing
        }

        /// <summary>
        /// Exceptions are reported instead of thrown, because a throw while drawing would escape
        /// into AppKit.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            try
            {
                base.DrawRect(dirtyRect);

                // Draw the divider line
                var context = NSGraphicsContext.CurrentContext.GraphicsPort;
                context.SetStrokeColor(ElriLio.UIControls.DefaultColors.Singleton.DefaultControlOutline.CGColor);
                context.SetLineWidth(2);
                // The x position is half of the dirty rect's right edge, and the line stops 6
                // points short of the top and bottom.
                context.MoveTo(dirtyRect.Right / 2, dirtyRect.Top + 6);
                context.AddLineToPoint(dirtyRect.Right / 2, dirtyRect.Bottom - 6);
                context.StrokePath();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
    }
}
