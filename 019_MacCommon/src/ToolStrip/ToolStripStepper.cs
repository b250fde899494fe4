/*
 * A toolstrip stepper that starts with a 25 by 25 point frame and has a RefreshState that does
 * nothing.
 */
using AppKit;
using ElriLio.UIControls;
using CoreGraphics;
using System;

namespace Mac.Common.ToolStrip
{
    public class ToolStripStepper : NSStepper, IToolStripItem
    {
        public ToolStripStepper()
        {
            this.Frame = new CGRect(0, 0, new nfloat(25.0), new nfloat(25.0));
        }

        public void RefreshState()
        {
        }
    }
}
