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

		NSUserInterfaceLayoutOrientation m_orientation;
		NSLayoutAttribute m_alignment = NSLayoutAttribute.CenterY;
		NSStackViewDistribution m_distribution = NSStackViewDistribution.GravityAreas;
		nfloat m_spacing = 8;
		NSEdgeInsets m_edgeInsets;
		bool m_detachesHiddenViews = true;

		public virtual NSUserInterfaceLayoutOrientation Orientation { get { return m_orientation; } set { m_orientation = value; Arrange (); } }
		public virtual NSLayoutAttribute Alignment { get { return m_alignment; } set { m_alignment = value; Arrange (); } }
		public virtual NSStackViewDistribution Distribution { get { return m_distribution; } set { m_distribution = value; Arrange (); } }
		public virtual nfloat Spacing { get { return m_spacing; } set { m_spacing = value; Arrange (); } }
		public virtual bool HasEqualSpacing { get; set; }
		public virtual NSEdgeInsets EdgeInsets { get { return m_edgeInsets; } set { m_edgeInsets = value; Arrange (); } }
		public virtual bool DetachesHiddenViews { get { return m_detachesHiddenViews; } set { m_detachesHiddenViews = value; Arrange (); } }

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

		public virtual NSView[] ViewsInGravity (NSStackViewGravity gravity) => m_arranged.Where (a => a.gravity == gravity).Select (a => a.view).ToArray ();

		/// <summary>Inserts the view at the index within its gravity area.</summary>
		public virtual void InsertView (NSView aView, nuint index, NSStackViewGravity gravity)
		{
			int start = m_arranged.FindIndex (a => a.gravity >= gravity);
			InsertView (aView, gravity, (start < 0 ? m_arranged.Count : start) + (int)index);
		}

		void InsertView (NSView view, NSStackViewGravity gravity, int at)
		{
			if (view == null)
				return;
			m_arranged.RemoveAll (a => a.view == view);
			m_arranged.Insert (Math.Min (at, m_arranged.Count), (view, gravity));
			if (view.Superview != this)
				AddSubview (view);
			Arrange ();
		}

		public virtual void RemoveArrangedSubview (NSView view)
		{
			m_arranged.RemoveAll (a => a.view == view);
			Arrange ();
		}

		public virtual void RemoveView (NSView aView)
		{
			RemoveArrangedSubview (aView);
			aView?.RemoveFromSuperview ();
		}

		public override void WillRemoveSubview (NSView subview)
		{
			if (m_arranged.RemoveAll (a => a.view == subview) > 0)
				Arrange ();
			base.WillRemoveSubview (subview);
		}

		public virtual void SetCustomSpacing (nfloat spacing, NSView afterView) { m_customSpacing[afterView] = spacing; Arrange (); }

		public virtual void SetVisibilityPriority (float priority, NSView forView) { m_visibility[forView] = priority; Arrange (); }

		// the constraints the stack holds to place its arranged views
		readonly List<NSLayoutConstraint> m_placing = new List<NSLayoutConstraint> ();

		// as AppKit detaches a view that is hidden (when the stack detaches hidden views) or whose visibility priority is 0
		bool Detached (NSView view) => DetachesHiddenViews && view.Hidden || m_visibility.TryGetValue (view, out var p) && p <= 0;

		nfloat SpacingAfter (NSView view) => m_customSpacing.TryGetValue (view, out var s) ? s : Spacing;

		/// <summary>As AppKit's stack view does, the attached arranged views are placed by constraints the stack holds: along
		/// its orientation one after the other, Spacing (or the custom spacing) apart, within EdgeInsets; with gravity areas
		/// the leading area's from the leading edge, the trailing area's against the trailing edge and the center area's about
		/// the middle (its middle view, or the gap between its two middle views, centred), else all from the leading edge, the
		/// last against the trailing edge for the Fill distributions (the room they do not fill is left after the last view for
		/// the others); across, by the alignment, within the insets. Each view is told not to turn its autoresizing mask into
		/// constraints, and keeps its natural size where nothing else decides it.</summary>
		internal void Arrange ()
		{
			RemoveConstraints (m_placing.ToArray ());
			m_placing.Clear ();
			bool vertical = Orientation == NSUserInterfaceLayoutOrientation.Vertical;
			var (start, end, center) = vertical ? (NSLayoutAttribute.Top, NSLayoutAttribute.Bottom, NSLayoutAttribute.CenterY) : (NSLayoutAttribute.Left, NSLayoutAttribute.Right, NSLayoutAttribute.CenterX);
			var (aStart, aEnd, aCenter) = vertical ? (NSLayoutAttribute.Left, NSLayoutAttribute.Right, NSLayoutAttribute.CenterX) : (NSLayoutAttribute.Top, NSLayoutAttribute.Bottom, NSLayoutAttribute.CenterY);
			var e = EdgeInsets;
			nfloat inStart = vertical ? e.Top : e.Left, inEnd = vertical ? e.Bottom : e.Right, acrossStart = vertical ? e.Left : e.Top, acrossEnd = vertical ? e.Right : e.Bottom;
			Action<NSView, NSLayoutAttribute, NSLayoutRelation, NSView, NSLayoutAttribute, nfloat, float> add = (a, aAttr, relation, b, bAttr, constant, priority) => {
				var c = NSLayoutConstraint.Create (a, aAttr, relation, b, bAttr, 1, constant);
				c.Priority = priority;
				m_placing.Add (c);
			};
			var shown = m_arranged.Where (a => !Detached (a.view)).ToList ();
			bool areas = Distribution == NSStackViewDistribution.GravityAreas;
			NSView last = null;
			foreach (var area in shown.GroupBy (a => areas ? a.gravity : NSStackViewGravity.Leading).OrderBy (g => g.Key)) {
				var views = area.Select (a => a.view).ToList ();
				// the first after the area before (or the leading edge): there for the leading area, at least there for the others
				var firstRelation = area.Key == NSStackViewGravity.Leading ? NSLayoutRelation.Equal : NSLayoutRelation.GreaterThanOrEqual;
				if (last == null)
					add (views[0], start, firstRelation, this, start, inStart, 1000);
				else
					add (views[0], start, firstRelation, last, end, SpacingAfter (last), 1000);
				for (int i = 1; i < views.Count; i++)
					add (views[i], start, NSLayoutRelation.Equal, views[i - 1], end, SpacingAfter (views[i - 1]), 1000);
				if (area.Key == NSStackViewGravity.Center) {
					int n = views.Count;
					if (n % 2 == 1)
						add (views[n / 2], center, NSLayoutRelation.Equal, this, center, (inStart - inEnd) / 2, 999);
					else
						add (views[n / 2 - 1], end, NSLayoutRelation.Equal, this, center, (inStart - inEnd) / 2 - SpacingAfter (views[n / 2 - 1]) / 2, 999);
				}
				last = views[views.Count - 1];
			}
			if (last != null) {
				bool fill = Distribution == NSStackViewDistribution.Fill;
				bool againstEnd = fill || areas && shown.Last ().gravity == NSStackViewGravity.Trailing;
				add (this, end, againstEnd ? NSLayoutRelation.Equal : NSLayoutRelation.GreaterThanOrEqual, last, end, inEnd, 1000);
			}
			// an alignment that does not apply to the orientation centres them, as the default does
			var alignment = Alignment;
			bool toStart = vertical ? alignment == NSLayoutAttribute.Leading || alignment == NSLayoutAttribute.Left : alignment == NSLayoutAttribute.Top;
			bool toEnd = vertical ? alignment == NSLayoutAttribute.Trailing || alignment == NSLayoutAttribute.Right : alignment == NSLayoutAttribute.Bottom;
			bool filled = alignment == (vertical ? NSLayoutAttribute.Width : NSLayoutAttribute.Height);
			foreach (var (view, _) in shown) {
				view.TranslatesAutoresizingMaskIntoConstraints = false;
				add (view, aStart, toStart || filled ? NSLayoutRelation.Equal : NSLayoutRelation.GreaterThanOrEqual, this, aStart, acrossStart, 1000);
				add (this, aEnd, toEnd || filled ? NSLayoutRelation.Equal : NSLayoutRelation.GreaterThanOrEqual, view, aEnd, acrossEnd, 1000);
				if (!toStart && !toEnd && !filled)
					add (view, aCenter, NSLayoutRelation.Equal, this, aCenter, (acrossStart - acrossEnd) / 2, 1000);
			}
			AddConstraints (m_placing.ToArray ());
		}

		/// <summary>The size the attached views take at their natural sizes (else their frames'), their spacing and the insets,
		/// which the stack's constraints give it (AppKit's fitting size of a stack view).</summary>
		public override CGSize IntrinsicContentSize {
			get {
				var shown = m_arranged.Where (a => !Detached (a.view)).Select (a => a.view).ToList ();
				if (shown.Count == 0)
					return base.IntrinsicContentSize;
				bool vertical = Orientation == NSUserInterfaceLayoutOrientation.Vertical;
				Func<NSView, CGSize> natural = v => {
					var least = v.LeastSize;
					return new CGSize (least.Width >= 0 ? least.Width : v.Frame.Width, least.Height >= 0 ? least.Height : v.Frame.Height);
				};
				var sizes = shown.Select (natural).ToList ();
				nfloat along = (nfloat)(sizes.Sum (z => (double)(vertical ? z.Height : z.Width)) + shown.Take (shown.Count - 1).Sum (v => (double)SpacingAfter (v)));
				nfloat across = (nfloat)sizes.Max (z => (double)(vertical ? z.Width : z.Height));
				var e = EdgeInsets;
				return vertical ? new CGSize (across + e.Left + e.Right, along + e.Top + e.Bottom) : new CGSize (along + e.Left + e.Right, across + e.Top + e.Bottom);
			}
		}

	}
}
