/*
 * Delegate for mouse events that receives the sender and the AppKit NSEvent.
 */
using AppKit;
using CoreGraphics;

namespace Mac
{
    public delegate void MouseEventHandler(object pSender, NSEvent pTheEvent);
}
