/*
 * Base view that gives drawing views no-op virtual hooks for setup, redraw, render cancellation
 * and event cleanup.
 */
using AppKit;
using CoreGraphics;

namespace Mac.Common
{
	public class DrawingViewBase : NSView
	{
		public virtual void UnHookEvents()
		{
		}

		public virtual void Initialize()
		{
		}

		public virtual void ForceRedraw()
		{
		}

		public virtual void CancelRender(object pCaller = null)
		{
		}

		public virtual void Redraw()
		{
		}
	}
}
