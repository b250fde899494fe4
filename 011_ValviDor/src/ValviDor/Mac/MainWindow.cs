/*
 * Registers an NSWindow subclass as MainWindow; the native-handle and nib-decoding constructors
 * both call the empty Initialize.
 */
using System;

using Foundation;
using AppKit;

namespace ValviDor.Mac
{
    [Register ("MainWindow")]
    public class MainWindow : NSWindow
    {
        public MainWindow (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public MainWindow (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize () {
        }
    }
}
