// Stand-in for Apple's AppKit (Xamarin.Mac): NSSplitView.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A split view's panes are its subviews; it keeps its divider look; holding priorities are not kept, as nothing lays the panes out.</summary>
	public class NSSplitView : NSView
	{
		public NSSplitView () : base () { }
		public NSSplitView (CGRect frameRect) : base (frameRect) { }
		public NSSplitView (NSCoder coder) : base (coder) { }
		protected NSSplitView (NSObjectFlag t) : base (t) { }
		protected internal NSSplitView (IntPtr handle) : base (handle) { }

		public virtual bool IsVertical { get; set; }
		public virtual NSSplitViewDividerStyle DividerStyle { get; set; }
		public virtual NSColor DividerColor { get; } = NSColor.Clear;
		public virtual nfloat DividerThickness => DividerStyle == NSSplitViewDividerStyle.Thin ? 1 : 9;
		public virtual NSView[] ArrangedSubviews => Subviews;

		public virtual void AddArrangedSubview (NSView view) => AddSubview (view);
		public virtual void SetHoldingPriority (float priority, nint subviewIndex) { }
	}
}
