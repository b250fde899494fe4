// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutConstraint.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A constraint keeps its items, attributes, relation, multiplier, constant and priority; nothing solves it here.</summary>
	public class NSLayoutConstraint : NSObject
	{
		bool m_active;

		public NSLayoutConstraint () : base () { }
		protected NSLayoutConstraint (NSObjectFlag t) : base (t) { }
		protected internal NSLayoutConstraint (IntPtr handle) : base (handle) { }

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant)
		{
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

		/// <summary>The visual format language is not parsed here: no constraints come back (nothing lays views out).</summary>
		public static NSLayoutConstraint[] FromVisualFormat (string format, NSLayoutFormatOptions formatOptions, NSDictionary metrics, NSDictionary views)
		{
			return new NSLayoutConstraint[0];
		}

		public virtual NSObject FirstItem { get; private set; }
		public virtual NSLayoutAttribute FirstAttribute { get; private set; }
		public virtual NSLayoutRelation Relation { get; private set; }
		public virtual NSObject SecondItem { get; private set; }
		public virtual NSLayoutAttribute SecondAttribute { get; private set; }
		public virtual nfloat Multiplier { get; private set; } = 1;
		public virtual nfloat Constant { get; set; }
		public virtual float Priority { get; set; } = 1000f;
		public virtual string Identifier { get; set; }

		internal NSView Owner { get; set; }

		/// <summary>An active constraint is held by the nearest common ancestor of its items.</summary>
		public virtual bool Active {
			get { return m_active || Owner != null; }
			set {
				m_active = value;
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
