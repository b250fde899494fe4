// Stand-in for Apple's AppKit (Xamarin.Mac): NSStackView.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A stack keeps its arranged views in order (by gravity area), its orientation, spacing and distribution.</summary>
	public class NSStackView : NSView
	{
		public const float VisibilityPriorityMustHold = 1000f;

		readonly List<(NSView view, NSStackViewGravity gravity)> m_arranged = new List<(NSView, NSStackViewGravity)> ();
		readonly Dictionary<NSView, nfloat> m_customSpacing = new Dictionary<NSView, nfloat> ();
		readonly Dictionary<NSView, float> m_visibility = new Dictionary<NSView, float> ();

		public NSStackView () : base () { }
		public NSStackView (CGRect frameRect) : base (frameRect) { }
		public NSStackView (NSCoder coder) : base (coder) { }
		protected NSStackView (NSObjectFlag t) : base (t) { }
		protected internal NSStackView (IntPtr handle) : base (handle) { }

		public virtual NSUserInterfaceLayoutOrientation Orientation { get; set; }
		public virtual NSLayoutAttribute Alignment { get; set; } = NSLayoutAttribute.CenterY;
		public virtual NSStackViewDistribution Distribution { get; set; } = NSStackViewDistribution.GravityAreas;
		public virtual nfloat Spacing { get; set; } = 8;
		public virtual bool HasEqualSpacing { get; set; }
		public virtual NSEdgeInsets EdgeInsets { get; set; }
		public virtual bool DetachesHiddenViews { get; set; } = true;

		public virtual NSView[] ArrangedSubviews => m_arranged.Select (a => a.view).ToArray ();

		public virtual NSView[] Views => ArrangedSubviews;

		public virtual void AddArrangedSubview (NSView view)
		{
			InsertView (view, NSStackViewGravity.Trailing, m_arranged.Count);
		}

		public virtual void AddView (NSView aView, NSStackViewGravity gravity)
		{
			int at = m_arranged.FindLastIndex (a => a.gravity <= gravity) + 1;
			InsertView (aView, gravity, at);
		}

		void InsertView (NSView view, NSStackViewGravity gravity, int at)
		{
			if (view == null)
				return;
			m_arranged.RemoveAll (a => a.view == view);
			m_arranged.Insert (Math.Min (at, m_arranged.Count), (view, gravity));
			if (view.Superview != this)
				AddSubview (view);
		}

		public virtual void RemoveArrangedSubview (NSView view)
		{
			m_arranged.RemoveAll (a => a.view == view);
		}

		public virtual void RemoveView (NSView aView)
		{
			RemoveArrangedSubview (aView);
			aView?.RemoveFromSuperview ();
		}

		public override void WillRemoveSubview (NSView subview)
		{
			m_arranged.RemoveAll (a => a.view == subview);
			base.WillRemoveSubview (subview);
		}

		public virtual void SetCustomSpacing (nfloat spacing, NSView afterView) => m_customSpacing[afterView] = spacing;

		public virtual void SetVisibilityPriority (float priority, NSView forView) => m_visibility[forView] = priority;

	}
}
