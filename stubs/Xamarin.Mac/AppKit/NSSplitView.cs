// Stand-in for Apple's AppKit (Xamarin.Mac): NSSplitView.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A split view's panes are its subviews, laid side by side (IsVertical) or top to bottom with a divider between
	/// them, filling it, each as wide (or high) as the split view; it has no natural size of its own, as AppKit's has none:
	/// a constraint placing a pane places it, and a last pane that constraints size ends where it ends (NSLayoutEngine).
	/// It keeps its divider look and its panes' holding priorities.</summary>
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
		/// apart, across the whole split view, each at least as long as the split view's constraints ask, the room left (or
		/// missing) to the last of those that hold their length least.</summary>
		public virtual void AdjustSubviews ()
		{
			var panes = Subviews;
			var lengths = panes.Select (p => (nfloat)Math.Max (IsVertical ? p.Frame.Width : p.Frame.Height, Least (p))).ToArray ();
			var holding = panes.Select (Holding).ToArray ();
			int give = Array.LastIndexOf (holding, holding.DefaultIfEmpty ().Min ());
			if (give >= 0)
				lengths[give] = (nfloat)Math.Max (Least (panes[give]), (IsVertical ? Bounds.Width : Bounds.Height) - DividerThickness * (panes.Length - 1)
					- lengths.Where ((l, i) => i != give).Sum (l => (double)l));
			nfloat at = IsVertical || IsFlipped ? 0 : Bounds.Height;
			for (int i = 0; i < panes.Length; i++) {
				if (IsVertical)
					panes[i].Frame = new CGRect (at, 0, lengths[i], Bounds.Height);
				else
					panes[i].Frame = new CGRect (0, IsFlipped ? at : at - lengths[i], Bounds.Width, lengths[i]);
				at += (IsVertical || IsFlipped ? 1 : -1) * (lengths[i] + DividerThickness);
			}
		}

		// the least length the split view's constraints give the pane (a fixed or least width or height)
		nfloat Least (NSView pane) => (nfloat)Constraints.Where (c => c.FirstItem == pane && c.FirstAttribute == (IsVertical ? NSLayoutAttribute.Width : NSLayoutAttribute.Height)
			&& c.Relation != NSLayoutRelation.LessThanOrEqual && (c.SecondItem == null || c.Multiplier == 0)).Select (c => (double)c.Constant).DefaultIfEmpty ().Max ();

		float Holding (NSView pane) => m_holding.TryGetValue (pane, out var priority) ? priority : 250;

		readonly Dictionary<NSView, float> m_holding = new Dictionary<NSView, float> ();

		public virtual void SetHoldingPriority (float priority, nint subviewIndex) => m_holding[Subviews[subviewIndex]] = priority;
	}
}
