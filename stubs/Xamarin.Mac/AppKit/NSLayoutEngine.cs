// Stand-in for Apple's AppKit (Xamarin.Mac): the Auto Layout engine, for the equalities and inequalities the program sets.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;

namespace AppKit
{
	/// <summary>
	/// Lays out the views a view's constraints name, with the constraints of the views between (as AppKit solves a window's
	/// constraints together): each edge, centre or size is known from the holder's bounds or
	/// from another one known already through an equality (required ones first, then the optional ones by priority),
	/// kept within the inequalities of no lower priority; two sizes made equal with neither known share the room the others
	/// leave them. What no equality decides is the least its inequalities allow
	/// (a view gets at least what they ask), else the frame the view had, within them (at most what they ask); a place
	/// still open is the frame's, and the views tied to it follow. A view's
	/// natural size (IntrinsicContentSize) is an equality of priority 750, as its compression resistance is; a view is at
	/// least, and without one has, at the same priority, the size its own constraints give it from what it holds (its
	/// fitting size).
	/// </summary>
	static class NSLayoutEngine
	{
		// one axis of a view, from the holder's top-left corner: start, size, end and centre, any two giving the rest
		class Span
		{
			public nfloat? Start, Size, End, Center;

			public bool Set (int slot, nfloat value)
			{
				if (Get (slot) != null)
					return false;
				if (slot == 0) Start = value; else if (slot == 1) Size = value; else if (slot == 2) End = value; else Center = value;
				for (int i = 0; i < 2; i++) {
					if (Start == null && Size != null && End != null) Start = End - Size;
					if (Start == null && Size != null && Center != null) Start = Center - Size / 2;
					if (Start == null && End != null && Center != null) Start = 2 * Center - End;
					if (Size == null && Start != null && End != null) Size = End - Start;
					if (Size == null && Start != null && Center != null) Size = 2 * (Center - Start);
					if (Start != null && Size != null) {
						End = End ?? Start + Size;
						Center = Center ?? Start + Size / 2;
					}
				}
				return true;
			}

			public nfloat? Get (int slot) => slot == 0 ? Start : slot == 1 ? Size : slot == 2 ? End : Center;
		}

		static bool Vertical (NSLayoutAttribute a) =>
			a == NSLayoutAttribute.Top || a == NSLayoutAttribute.Bottom || a == NSLayoutAttribute.CenterY || a == NSLayoutAttribute.Height;

		static int Slot (NSLayoutAttribute a)
		{
			switch (a) {
			case NSLayoutAttribute.Left: case NSLayoutAttribute.Leading: case NSLayoutAttribute.Top: return 0;
			case NSLayoutAttribute.Width: case NSLayoutAttribute.Height: return 1;
			case NSLayoutAttribute.Right: case NSLayoutAttribute.Trailing: case NSLayoutAttribute.Bottom: return 2;
			case NSLayoutAttribute.CenterX: case NSLayoutAttribute.CenterY: return 3;
			default: return -1;
			}
		}

		// the view's frame in the holder's coordinates, y measured down from the holder's top
		static CGRect InHolder (NSView view, NSView holder)
		{
			nfloat x = 0, y = 0;
			for (var v = view; v != holder; v = v.Superview) {
				var s = v.Superview;
				x += v.Frame.X;
				y += s.IsFlipped ? v.Frame.Y : s.Bounds.Height - v.Frame.Y - v.Frame.Height;
			}
			return new CGRect (x, y, view.Frame.Width, view.Frame.Height);
		}

		// whether one of the constraints places the view along the axis
		static bool Names (IEnumerable<NSLayoutConstraint> constraints, NSView view, bool vertical) =>
			constraints.Any (c => c.FirstItem == view && Slot (c.FirstAttribute) >= 0 && Vertical (c.FirstAttribute) == vertical
				|| c.SecondItem == view && Slot (c.SecondAttribute) >= 0 && Vertical (c.SecondAttribute) == vertical);

		static IEnumerable<NSView> Ancestors (NSView view)
		{
			for (var v = view.Superview; v != null; v = v.Superview)
				yield return v;
		}

		static int Depth (NSView view) => view.Superview == null ? 0 : 1 + Depth (view.Superview);

		public static void Layout (NSView holder) => Solve (holder, true);

		// the size the view's own constraints give it from what it holds (their natural sizes), -1 where they give none
		static CGSize Fitting (NSView view, NSView first = null)
		{
			var spans = Solve (view, false, first);
			Func<bool, nfloat> size = vertical => spans != null && spans.TryGetValue ((view, vertical), out var s) ? s.Size ?? -1 : -1;
			return new CGSize (size (false), size (true));
		}

		/// <summary>The least size the view's constraints leave it with each view it holds at least its natural size: as each
		/// natural size weighs the same, the largest of the sizes had with each one's taken first.</summary>
		internal static CGSize LeastFitting (NSView view)
		{
			var least = Fitting (view);
			foreach (var first in view.Constraints.SelectMany (c => new[] { c.FirstItem, c.SecondItem }).OfType<NSView> ().Where (v => v != view && !v.TranslatesAutoresizingMaskIntoConstraints).Distinct ().ToList ()) {
				var size = Fitting (view, first);
				least = new CGSize (Math.Max (least.Width, size.Width), Math.Max (least.Height, size.Height));
			}
			return least;
		}

		// solves the holder's constraints, from its bounds when it is sized (and places the views), else from its top-left
		// corner alone, its size left to them (the first view's natural size taken before the others of its priority)
		static Dictionary<(NSView, bool), Span> Solve (NSView holder, bool sized, NSView first = null)
		{
			// as AppKit solves a window's constraints together: the holder's, and placing its views those of the views above
			// it that name only views it holds, and those of the views between it and a view they name (up to one placed by
			// its frame, which is only sized once they are placed)
			var constraints = new List<NSLayoutConstraint> ();
			var between = new HashSet<NSView> { holder };
			var take = new Queue<NSLayoutConstraint> (holder.Constraints.Concat (sized ? Ancestors (holder).SelectMany (a => a.Constraints) : new NSLayoutConstraint[0]));
			while (take.Count > 0) {
				var c = take.Dequeue ();
				if (constraints.Contains (c) || !(Slot (c.FirstAttribute) >= 0 && c.FirstItem is NSView a && a.IsDescendantOf (holder)
					&& (c.SecondItem == null || c.SecondItem is NSView b && b.IsDescendantOf (holder) && Slot (c.SecondAttribute) >= 0)))
					continue;
				constraints.Add (c);
				foreach (var v in new[] { c.FirstItem, c.SecondItem }.OfType<NSView> ())
					for (var s = v.Superview; v != holder && between.Add (s) && !s.TranslatesAutoresizingMaskIntoConstraints; s = s.Superview)
						foreach (var inner in s.Constraints)
							take.Enqueue (inner);
			}
			if (constraints.Count == 0)
				return null;
			var spans = new Dictionary<(NSView, bool), Span> ();
			Func<NSView, bool, Span> span = (v, vertical) => {
				if (!spans.TryGetValue ((v, vertical), out var s)) {
					spans[(v, vertical)] = s = new Span ();
					// the holder, and a view placed by its frame, are known
					if (v == holder || v.TranslatesAutoresizingMaskIntoConstraints) {
						var r = v == holder ? new CGRect (0, 0, v.Bounds.Width, v.Bounds.Height) : InHolder (v, holder);
						s.Set (0, vertical ? r.Y : r.X);
						if (sized || v != holder)
							s.Set (1, vertical ? r.Height : r.Width);
					}
				}
				return s;
			};
			// the side of a constraint that is not known yet, and the value the known side gives it (for an inequality a
			// bound: at least when lower); a second side of multiplier 0 gives nothing, known or not
			Func<NSLayoutConstraint, (Span Span, int Slot, nfloat Bound, bool Lower)?> bound = c => {
				var a = span ((NSView)c.FirstItem, Vertical (c.FirstAttribute));
				var b = c.SecondItem == null ? null : span ((NSView)c.SecondItem, Vertical (c.SecondAttribute));
				nfloat? bValue = b == null || c.Multiplier == 0 ? (nfloat?)0 : b.Get (Slot (c.SecondAttribute));
				nfloat? aValue = a.Get (Slot (c.FirstAttribute));
				bool atLeast = c.Relation == NSLayoutRelation.GreaterThanOrEqual;
				if (aValue == null && bValue != null)
					return (a, Slot (c.FirstAttribute), c.Multiplier * bValue.Value + c.Constant, atLeast);
				if (aValue != null && bValue == null && c.Multiplier != 0)
					return (b, Slot (c.SecondAttribute), (aValue.Value - c.Constant) / c.Multiplier, atLeast == c.Multiplier < 0);
				return null;
			};
			var unequal = constraints.Where (c => c.Relation != NSLayoutRelation.Equal).ToList ();
			// the value within the bounds that inequalities of at least pPriority put on the slot
			Func<Span, int, nfloat, float, nfloat> within = (s, slot, value, priority) => {
				foreach (var c in unequal.Where (c => c.Priority >= priority).OrderByDescending (c => c.Priority)) {
					var d = bound (c);
					if (d != null && d.Value.Span == s && d.Value.Slot == slot)
						value = d.Value.Lower ? (nfloat)Math.Max (value, d.Value.Bound) : (nfloat)Math.Min (value, d.Value.Bound);
				}
				return value;
			};
			// a = m * b + c: gives the unknown side from the known one; true when something new is known
			Func<NSLayoutConstraint, bool> apply = c => {
				var d = bound (c);
				return d != null && d.Value.Span.Set (d.Value.Slot, within (d.Value.Span, d.Value.Slot, d.Value.Bound, c.Priority));
			};
			var equal = constraints.Where (c => c.Relation == NSLayoutRelation.Equal).ToList ();
			// a split view's pane lies where the split view tiles it, the panes before it and their dividers from its top (or
			// left) edge, and the last one ends at its far edge, so what places the pane places the split view too, as
			// AppKit's split view ties its panes to it (below the holder's own constraints); a pane placed by constraints
			// is as wide (or high) as the split view, and the split view as long as they are
			foreach (var pane in constraints.SelectMany (c => new[] { c.FirstItem, c.SecondItem }).OfType<NSView> ().Distinct ().Where (v => v.Superview is NSSplitView s && (s == holder || s.IsDescendantOf (holder))).ToList ()) {
				var split = (NSSplitView)pane.Superview;
				var edge = split.IsVertical ? NSLayoutAttribute.Left : NSLayoutAttribute.Top;
				var offset = split.Subviews.TakeWhile (p => p != pane).Sum (p => (double)(split.IsVertical ? p.Frame.Width : p.Frame.Height) + split.DividerThickness);
				var tiled = NSLayoutConstraint.Create (pane, edge, NSLayoutRelation.Equal, split, edge, 1, (nfloat)offset);
				tiled.Priority = 999;
				equal.Add (tiled);
				if (pane.TranslatesAutoresizingMaskIntoConstraints)
					continue;
				foreach (var side in split.IsVertical ? new[] { NSLayoutAttribute.Top, NSLayoutAttribute.Bottom } : new[] { NSLayoutAttribute.Left, NSLayoutAttribute.Right })
					equal.Add (NSLayoutConstraint.Create (pane, side, NSLayoutRelation.Equal, split, side, 1, 0));
				if (pane == split.Subviews.Last ()) {
					var far = split.IsVertical ? NSLayoutAttribute.Right : NSLayoutAttribute.Bottom;
					var ends = NSLayoutConstraint.Create (pane, far, NSLayoutRelation.Equal, split, far, 1, 0);
					ends.Priority = 999;
					equal.Add (ends);
				}
			}
			foreach (var view in constraints.SelectMany (c => new[] { c.FirstItem, c.SecondItem }).OfType<NSView> ().Distinct ().Where (v => v != holder && !v.TranslatesAutoresizingMaskIntoConstraints).ToList ()) {
				// a view is at least what its constraints give it from what it holds (as AppKit weighs the hugging of its own
				// natural size below their resistance to compression), and has that where it has no natural size of its own
				var (own, fitting) = (view.IntrinsicContentSize, Fitting (view));
				// on an axis that only another holder's constraints name the view along, that holder decides it (as AppKit solves
				// a window's constraints together): here its frame is kept on it
				foreach (var (attribute, size) in new[] { (NSLayoutAttribute.Width, (nfloat)Math.Max (own.Width, fitting.Width)), (NSLayoutAttribute.Height, (nfloat)Math.Max (own.Height, fitting.Height)) })
					if (size >= 0 && (Names (constraints, view, attribute == NSLayoutAttribute.Height) || !Ancestors (view).Any (a => a != holder && Names (a.Constraints, view, attribute == NSLayoutAttribute.Height)))) {
						var natural = NSLayoutConstraint.Create (view, attribute, NSLayoutRelation.Equal, 1, size);
						natural.Priority = 750;
						equal.Add (natural);
					}
			}
			var required = equal.Where (c => c.Priority >= 1000).ToList ();
			Action settle = () => {
				while (required.Aggregate (false, (changed, c) => apply (c) | changed)) { }
			};
			Action settleAll = () => {
				settle ();
				foreach (var c in equal.Where (c => c.Priority < 1000).OrderByDescending (c => c.Priority).ThenBy (c => c.FirstItem == first ? 0 : 1))
					if (apply (c))
						settle ();
			};
			settleAll ();
			// sizes made equal where neither is known ('|[A(==B)][B]|'), as AppKit's solver shares the room between them: the
			// first is tried at 0 and at 1, and set where the equalities those trials leave unmet (linear in it) are met
			foreach (var c in required.Where (c => Slot (c.FirstAttribute) == 1 && Slot (c.SecondAttribute) == 1).ToList ()) {
				var (a, b) = (span ((NSView)c.FirstItem, Vertical (c.FirstAttribute)), span ((NSView)c.SecondItem, Vertical (c.SecondAttribute)));
				if (a.Size != null || b.Size != null)
					continue;
				var known = spans;
				Func<nfloat, nfloat[]> unmet = t => {
					spans = known.ToDictionary (k => k.Key, k => new Span { Start = k.Value.Start, Size = k.Value.Size, End = k.Value.End, Center = k.Value.Center });
					span ((NSView)c.FirstItem, Vertical (c.FirstAttribute)).Set (1, t);
					settle ();
					var misses = required.Select (e => {
						var one = span ((NSView)e.FirstItem, Vertical (e.FirstAttribute)).Get (Slot (e.FirstAttribute));
						var other = e.SecondItem == null ? (nfloat?)0 : span ((NSView)e.SecondItem, Vertical (e.SecondAttribute)).Get (Slot (e.SecondAttribute));
						return one == null || other == null ? (nfloat)0 : one.Value - e.Multiplier * other.Value - e.Constant;
					}).ToArray ();
					spans = known;
					return misses;
				};
				var (at0, at1) = (unmet (0), unmet (1));
				int i = Enumerable.Range (0, at0.Length).FirstOrDefault (k => at0[k] != at1[k], -1);
				if (i >= 0 && a.Set (1, at0[i] / (at0[i] - at1[i])))
					settle ();
			}
			// what the equalities leave open: the least its inequalities allow, else the frame's value within them
			foreach (var c in unequal.OrderByDescending (c => c.Priority)) {
				var d = bound (c);
				if (d == null)
					continue;
				var (s, slot, _, _) = d.Value;
				var view = spans.First (k => k.Value == s).Key;
				var now = InHolder (view.Item1, holder);
				nfloat start = view.Item2 ? now.Y : now.X, size = view.Item2 ? now.Height : now.Width;
				nfloat value = slot == 0 ? start : slot == 1 ? size : slot == 2 ? start + size : start + size / 2;
				bool atLeast = unequal.Select (bound).Any (e => e != null && e.Value.Span == s && e.Value.Slot == slot && e.Value.Lower);
				if (s.Set (slot, within (s, slot, atLeast ? nfloat.MinValue : value, 0)))
					settle ();
			}

			if (!sized)
				return spans;
			// a place they leave open stays the frame's (the views no equality places from another's first), and the views
			// tied to it follow, as AppKit resolves an ambiguous layout
			foreach (var k in spans.Keys.OrderBy (k => equal.Any (c => c.FirstItem == k.Item1 && Slot (c.FirstAttribute) != 1 && Vertical (c.FirstAttribute) == k.Item2) ? 1 : 0).ToList ()) {
				var (s, now) = (spans[k], InHolder (k.Item1, holder));
				if (s.Start != null || s.End != null || s.Center != null)
					continue;
				// the frame's origin: its bottom edge in a superview not flipped, under the height it is placed at
				nfloat start = !k.Item2 ? now.X : k.Item1.Superview.IsFlipped ? now.Y : now.Bottom - (nfloat)Math.Max (0, s.Size ?? now.Height);
				if (s.Set (0, within (s, 0, start, 0)))
					settleAll ();
			}
			// the outer views first, as the inner ones are placed in them
			foreach (var view in spans.Keys.Select (k => k.Item1).Distinct ().OrderBy (Depth).ToList ()) {
				if (view == holder || view.TranslatesAutoresizingMaskIntoConstraints)
					continue;
				var now = InHolder (view, holder);
				var h = span (view, false);
				var v = span (view, true);
				nfloat width = (nfloat)Math.Max (0, h.Size ?? now.Width), height = (nfloat)Math.Max (0, v.Size ?? now.Height);
				// back from the holder's coordinates to the superview's; a place nothing decides stays the frame's
				var origin = InHolder (view.Superview, holder);
				nfloat x = view.Frame.X, y = view.Frame.Y;
				if (h.Start != null || h.End != null)
					x = (h.Start ?? h.End - width).Value - origin.X;
				if (v.Start != null || v.End != null) {
					y = (v.Start ?? v.End - height).Value - origin.Y;
					if (!view.Superview.IsFlipped)
						y = view.Superview.Bounds.Height - y - height;
				}
				// on whole pixels, as Auto Layout places views (one pixel per point here)
				view.Frame = new CGRect (Math.Round (x), Math.Round (y), Math.Round (x + width) - Math.Round (x), Math.Round (y + height) - Math.Round (y));
			}
			return spans;
		}
	}
}
