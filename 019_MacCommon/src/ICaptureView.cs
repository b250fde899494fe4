/*
 * Exposes two read-only AppKit view controllers, one for capture and one for the bottom bar.
 */
using AppKit;

namespace Mac.Common
{
    public interface ICaptureView
    {
        NSViewController CaptureViewController { get; }
        NSViewController BottomBarViewController { get; }
    }
}
