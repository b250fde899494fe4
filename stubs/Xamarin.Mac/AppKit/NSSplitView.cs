// Stand-in for Apple's AppKit (Xamarin.Mac): NSSplitView.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A split view's panes are its subviews, laid side by side (IsVertical) or top to bottom with a divider between
	/// them, each as long as it is and as wide (or high) as the split view; its natural size is theirs together (across,
	/// the largest that their constraints ask); a constraint placing a pane places it (NSLayoutEngine). It keeps its divider
	/// look; holding priorities are not kept.</summary>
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

		public override CGSize IntrinsicContentSize {
			get {
				var panes = Subviews;
				if (panes.Length == 0)
					return base.IntrinsicContentSize;
				nfloat along = DividerThickness * (panes.Length - 1), across = 0;
				// each pane as long as it is, and across as its own constraints and natural size ask
				foreach (var pane in panes) {
					var least = pane.LeastSize;
					along += IsVertical ? pane.Frame.Width : pane.Frame.Height;
					across = (nfloat)Math.Max (across, IsVertical ? least.Height : least.Width);
				}
				return IsVertical ? new CGSize (along, across) : new CGSize (across, along);
			}
		}

		public override CGRect Frame {
			get { return base.Frame; }
			set { base.Frame = value; AdjustSubviews (); }
		}

		public override void AddSubview (NSView aView)
		{
			base.AddSubview (aView);
			AdjustSubviews ();
		}

		public override void AddConstraint (NSLayoutConstraint constraint)
		{
			base.AddConstraint (constraint);
			AdjustSubviews ();
		}

		/// <summary>Lays the panes out as AppKit's split view tiles them: in order from the left (or the top), a divider
		/// apart, across the whole split view.</summary>
		public virtual void AdjustSubviews ()
		{
			nfloat at = IsVertical || IsFlipped ? 0 : Bounds.Height;
			foreach (var pane in Subviews) {
				var f = pane.Frame;
				if (IsVertical)
					pane.Frame = new CGRect (at, 0, f.Width, Bounds.Height);
				else
					pane.Frame = new CGRect (0, IsFlipped ? at : at - f.Height, Bounds.Width, f.Height);
				at += (IsVertical || IsFlipped ? 1 : -1) * ((IsVertical ? f.Width : f.Height) + DividerThickness);
			}
		}
		public virtual void SetHoldingPriority (float priority, nint subviewIndex) { }
	}
}
