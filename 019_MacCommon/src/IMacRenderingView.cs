/*
 * Disposable rendering view contract: redraw, cancel rendering, unhook events, and expose the
 * NSView.
 */
using System;
using AppKit;

namespace Mac.Common
{
    public interface IMacRenderingView : IDisposable
    {
        void ForceRedraw();
        void CancelRender();
        void UnHookEvents();
        NSView AsNSView();
    }
}
