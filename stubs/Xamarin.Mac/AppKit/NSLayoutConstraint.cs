// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutConstraint.
using System;
using System.Collections.Generic;
using System.Globalization;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A constraint keeps its items, attributes, relation, multiplier, constant and priority; NSLayoutEngine solves it.</summary>
	public class NSLayoutConstraint : NSObject
	{
		bool m_active;
		nfloat m_constant;

		public NSLayoutConstraint () : base () { }
		protected NSLayoutConstraint (NSObjectFlag t) : base (t) { }
		protected internal NSLayoutConstraint (IntPtr handle) : base (handle) { }

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant)
		{
			// Nothing is checked here, whereas AppKit throws for a multiplier of 0 or for a
			// location attribute without a second item.
			return new NSLayoutConstraint {
				FirstItem = view1, FirstAttribute = attribute1, Relation = relation,
				SecondItem = view2, SecondAttribute = attribute2, Multiplier = multiplier, Constant = constant,
			};
		}

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2)
		{
			return Create (view1, attribute1, relation, view2, attribute2, 1, 0);
		}

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, nfloat multiplier, nfloat constant)
		{
			return Create (view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, multiplier, constant);
		}

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation)
		{
			return Create (view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, 1, 0);
		}

		static readonly nfloat StandardSpacing = 8, StandardSuperviewSpacing = 20;

		/// <summary>The constraints the visual format describes: sizes of the views, spacing between them and to the
		/// superview's edges, and the alignment the options ask for. A format it cannot read throws, as AppKit does.</summary>
		public static NSLayoutConstraint[] FromVisualFormat (string format, NSLayoutFormatOptions formatOptions, NSDictionary metrics, NSDictionary views)
		{
			var result = new List<NSLayoutConstraint> ();
			string f = (format ?? string.Empty).Replace (" ", string.Empty);
			bool vertical = f.StartsWith ("V:");
			if (f.StartsWith ("H:") || vertical)
				f = f.Substring (2);
			var leading = vertical ? NSLayoutAttribute.Top : NSLayoutAttribute.Leading;
			var trailing = vertical ? NSLayoutAttribute.Bottom : NSLayoutAttribute.Trailing;
			var size = vertical ? NSLayoutAttribute.Height : NSLayoutAttribute.Width;
			int i = 0;
			NSView previous = null;
			bool atSuperview = false;
			string pending = null;
			var placed = new List<NSView> ();

			while (i < f.Length) {
				char c = f[i];
				if (c == '|') {
					i++;
					if (previous == null)
						atSuperview = true;
					else
						Connect (result, previous.Superview, trailing, previous, trailing, pending, StandardSuperviewSpacing, metrics, format);
					pending = null;
				} else if (c == '-') {
					// "-" alone is the standard spacing; "-N-", "->=N-" or "-(predicates)-" a given one
					int j = i + 1;
					if (j < f.Length && f[j] == '(')
						j = f.IndexOf (')', j) + 1;
					else
						while (j < f.Length && (char.IsLetterOrDigit (f[j]) || "_.<>=@".IndexOf (f[j]) >= 0))
							j++;
					if (j > i + 1 && j < f.Length && f[j] == '-') {
						pending = f.Substring (i + 1, j - i - 1);
						i = j + 1;
					} else if (j > i + 1)
						throw new ObjCException ("Unable to parse constraint format: expected '-' in " + format);
					else {
						pending = string.Empty;
						i++;
					}
				} else if (c == '[') {
					int close = f.IndexOf (']', i);
					if (close < 0)
						throw new ObjCException ("Unable to parse constraint format: expected ']' in " + format);
					string body = f.Substring (i + 1, close - i - 1);
					int paren = body.IndexOf ('(');
					string name = paren < 0 ? body : body.Substring (0, paren);
					var view = Lookup (views, name, format);
					if (paren >= 0)
						foreach (var (rel, obj, priority) in Predicates (body.Substring (paren), format)) {
							var other = views != null && views.ContainsKey (new NSString (obj)) ? Lookup (views, obj, format) : null;
							var cons = other != null
								? Create (view, size, rel, other, size, 1, 0)
								: Create (view, size, rel, null, NSLayoutAttribute.NoAttribute, 1, Metric (obj, metrics, format));
							cons.Priority = priority;
							result.Add (cons);
						}
					if (previous != null)
						Connect (result, view, leading, previous, trailing, pending, StandardSpacing, metrics, format);
					else if (atSuperview)
						Connect (result, view, leading, view.Superview, leading, pending, StandardSuperviewSpacing, metrics, format);
					pending = null;
					previous = view;
					placed.Add (view);
					i = close + 1;
				} else
					throw new ObjCException ("Unable to parse constraint format: unexpected '" + c + "' in " + format);
			}

			// alignment of every view with the first, across the direction of the format
			var align = new List<NSLayoutAttribute> ();
			// Only these five options are read; AppKit also aligns by Left, Right, CenterX and
			// baselines, and throws when an alignment lies along the format's own direction.
			if ((formatOptions & NSLayoutFormatOptions.AlignAllTop) != 0) align.Add (NSLayoutAttribute.Top);
			if ((formatOptions & NSLayoutFormatOptions.AlignAllBottom) != 0) align.Add (NSLayoutAttribute.Bottom);
			if ((formatOptions & NSLayoutFormatOptions.AlignAllCenterY) != 0) align.Add (NSLayoutAttribute.CenterY);
			if ((formatOptions & NSLayoutFormatOptions.AlignAllLeading) != 0) align.Add (NSLayoutAttribute.Leading);
			if ((formatOptions & NSLayoutFormatOptions.AlignAllTrailing) != 0) align.Add (NSLayoutAttribute.Trailing);
			for (int v = 1; v < placed.Count; v++)
				foreach (var a in align)
					result.Add (Create (placed[v], a, NSLayoutRelation.Equal, placed[0], a, 1, 0));
			return result.ToArray ();
		}

		// The later item's edge is the earlier one's plus the spacing ("-" standard, "" none, "-N-" or "-(>=N@p)-").
		static void Connect (List<NSLayoutConstraint> result, NSView later, NSLayoutAttribute laterEdge, NSView earlier, NSLayoutAttribute earlierEdge, string spacing, nfloat standard, NSDictionary metrics, string format)
		{
			if (spacing == null) {
				result.Add (Create (later, laterEdge, NSLayoutRelation.Equal, earlier, earlierEdge, 1, 0));
				return;
			}
			if (spacing.Length == 0) {
				result.Add (Create (later, laterEdge, NSLayoutRelation.Equal, earlier, earlierEdge, 1, standard));
				return;
			}
			foreach (var (rel, obj, priority) in Predicates (spacing, format)) {
				var cons = Create (later, laterEdge, rel, earlier, earlierEdge, 1, Metric (obj, metrics, format));
				cons.Priority = priority;
				result.Add (cons);
			}
		}

		static IEnumerable<(NSLayoutRelation, string, float)> Predicates (string text, string format)
		{
			string inner = text.StartsWith ("(") && text.EndsWith (")") ? text.Substring (1, text.Length - 2) : text;
			foreach (var part in inner.Split (',')) {
				var rel = NSLayoutRelation.Equal;
				string p = part;
				if (p.StartsWith ("==")) p = p.Substring (2);
				else if (p.StartsWith (">=")) { rel = NSLayoutRelation.GreaterThanOrEqual; p = p.Substring (2); }
				else if (p.StartsWith ("<=")) { rel = NSLayoutRelation.LessThanOrEqual; p = p.Substring (2); }
				float priority = 1000f;
				int at = p.IndexOf ('@');
				if (at >= 0) {
					if (!float.TryParse (p.Substring (at + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out priority))
						throw new ObjCException ("Unable to parse constraint format: bad priority in " + format);
					p = p.Substring (0, at);
				}
				if (p.Length == 0)
					throw new ObjCException ("Unable to parse constraint format: empty predicate in " + format);
				yield return (rel, p, priority);
			}
		}

		static nfloat Metric (string text, NSDictionary metrics, string format)
		{
			if (double.TryParse (text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
				return (nfloat)d;
			if (metrics != null && metrics.TryGetValue (new NSString (text), out var m) && m is NSNumber n)
				return (nfloat)n.DoubleValue;
			throw new ObjCException ("Unable to parse constraint format: no metric or view named " + text + " in " + format);
		}

		static NSView Lookup (NSDictionary views, string name, string format)
		{
			if (views != null && views.TryGetValue (new NSString (name), out var v) && v is NSView view)
				return view;
			throw new ObjCException ("Unable to parse constraint format: no view named " + name + " in " + format);
		}

		public virtual NSObject FirstItem { get; private set; }
		public virtual NSLayoutAttribute FirstAttribute { get; private set; }
		public virtual NSLayoutRelation Relation { get; private set; }
		public virtual NSObject SecondItem { get; private set; }
		public virtual NSLayoutAttribute SecondAttribute { get; private set; }
		public virtual nfloat Multiplier { get; private set; } = 1;
		/// <summary>A new constant lays out again the view that holds the constraint.</summary>
		public virtual nfloat Constant {
			get { return m_constant; }
			set {
				m_constant = value;
				// Layout runs at once here; AppKit only marks the view as needing layout and lays
				// it out later.
				if (Owner != null)
					NSLayoutEngine.Layout (Owner);
			}
		}
		/// <summary>
		/// Any change is kept here; AppKit throws when an installed constraint switches between
		/// required (1000) and a lower priority.
		/// </summary>
		public virtual float Priority { get; set; } = 1000f;
		public virtual string Identifier { get; set; }

		internal NSView Owner { get; set; }

		/// <summary>An active constraint is held by the nearest common ancestor of its items.</summary>
		public virtual bool Active {
			get { return m_active || Owner != null; }
			set {
				m_active = value;
				// With no common ancestor nothing is installed and nothing is thrown, though
				// Active then reads true; AppKit throws instead.
				if (value && Owner == null)
					CommonAncestor ()?.AddConstraint (this);
				else if (!value)
					Owner?.RemoveConstraint (this);
			}
		}

		NSView CommonAncestor ()
		{
			var a = FirstItem as NSView;
			var b = SecondItem as NSView;
			if (a == null)
				return b;
			if (b == null)
				return a;
			for (var v = a; v != null; v = v.Superview)
				if (b.IsDescendantOf (v))
					return v;
			return null;
		}
	}
}
