/*
 * Registers an empty NSView subclass under the Objective-C name SequenceView so nibs can create
 * it; both constructors call an Initialize that does nothing.
 */
using System;

using AppKit;
using Foundation;

namespace Mac.Common
{
    [Register ("SequenceView")]
    public class SequenceView : NSView
    {
        #region Constructors

        public SequenceView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public SequenceView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize ()
        {
        }

        #endregion
    }
}
