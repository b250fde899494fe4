/*
 * A plain view that lets AppKit handle each mouse-down and then raises MouseDownPressed, so C#
 * code can react to clicks.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
    public class EventView : NSView
    {
        #region Constructors
        public EventView()
        {
        }

        public EventView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public EventView(NSCoder coder) : base(coder)
        {
        }
        #endregion

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            // With no subscribers the call is skipped; the arguments are always empty.
            MouseDownPressed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler MouseDownPressed;
    }
}
