using AppKit;

using ElriLio.UIControls;

using Foundation;

namespace Mac.Common
{
    /// <summary>
    /// The MeasurementTotalsTableScrollView passes its scroll wheel events on to its next responder.
    /// </summary>
    [Register("MeasurementTotalsTableScrollView")]
    public class MeasurementTotalsTableScrollView : BBStyledScrollView
    {
        #region Constructors

        [Export("initWithCoder:")]
        public MeasurementTotalsTableScrollView ( NSCoder pCoder ) : base(pCoder)
        {
        }

        public MeasurementTotalsTableScrollView(System.IntPtr pIntPtr) : base(pIntPtr)
        {

        }
        #endregion

        #region Public Overrides

        /// <summary>
        /// The view never scrolls itself, so the wheel scrolls whatever contains it. NextResponder
        /// must be set, or this call throws.
        /// </summary>
        public override void ScrollWheel(NSEvent theEvent)
        {
            // Forward the event to the next responder
            NextResponder.ScrollWheel(theEvent);
        }
        #endregion
    }
}
