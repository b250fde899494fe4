/*
 * Split view whose divider colour and thickness can be overridden at run time. The two getters
 * return the value stored by the matching setter, or the base value until a setter has been
 * called.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common.UI.View.Studio
{
    [Register("SplitView")]
    public class SplitView : NSSplitView
    {
        /// <summary>
        /// Null means the base DividerColor is used.
        /// </summary>
        private NSColor _dividerColor;
        /// <summary>
        /// Nullable so that "never set" can be told apart from an explicit thickness of 0.
        /// </summary>
        private nfloat? _dividerThickness;

        public SplitView(IntPtr handle) : base(handle)
        {

        }
        
        [Export("initWithCoder:")]
        public SplitView(NSCoder coder) : base(coder)
        {

        }

        public SplitView()
        {

        }
        
        public override NSColor DividerColor => _dividerColor ?? base.DividerColor;

        public override nfloat DividerThickness => _dividerThickness ?? base.DividerThickness;

        public void SetDividerColor(NSColor color)
        {
            _dividerColor = color;
        }

        /// <summary>
        /// Once a thickness is stored, nothing in this class returns the getter to the base value.
        /// </summary>
        public void SetDividerThickness(nfloat thickness)
        {
            _dividerThickness = thickness;
        }
    }
}
