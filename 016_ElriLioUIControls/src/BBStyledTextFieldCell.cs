using System;
using System.Diagnostics;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
    /* NOTE: There be dragons here. Think carefully about how you change this. I have some ideas on how to make this
     * (or something like it) more useful in more context, but it's worked pretty well for table cells and will likely
     * be fine for styled text fields as well. Also, helps me understand them better. 
     */


    [Register("BBStyledTextFieldCell")]
    public class BBStyledTextFieldCell : NSTextFieldCell
    {

        #region Constructors

        /// <summary>
        /// Both constructors leave UIState null until the owning field calls SetState.
        /// </summary>
        public BBStyledTextFieldCell()
        {
            Init();
        }

        public BBStyledTextFieldCell(IntPtr pIntPtr) : base(pIntPtr)
        {
            Init();
        }

        private void Init()
        {
          
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UIState _state;

        public UIState UIState
        {
            get { return _state; }
            set { _state = value; }
        }

        public override NSColor BackgroundColor
        {
            // With no UIState yet, the cell falls back to its ordinary background.
            get { return UIState?.BackgroundColor.Invoke() ?? base.BackgroundColor; }
            set { base.BackgroundColor = value; }
        }

        /// <summary>
        /// The selected-text highlight follows the current state, with the base highlight while no
        /// state is set.
        /// </summary>
        public override NSColor HighlightColor(CoreGraphics.CGRect cellFrame, NSView controlView)
        {
            return UIState != null 
                ? UIState.TextSelectionColor() 
                : base.HighlightColor(cellFrame, controlView);
        }
        #endregion
    }
}
