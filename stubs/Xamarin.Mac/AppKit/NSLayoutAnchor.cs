// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutAnchor.
using System;
using Foundation;

namespace AppKit
{
	/// <summary>One attribute of one view; its Constraint* methods make the matching NSLayoutConstraint.</summary>
	public class NSLayoutAnchor<AnchorType> : NSObject
	{
		internal readonly NSView m_view;
		internal readonly NSLayoutAttribute m_attribute;

		internal NSLayoutAnchor (NSView view, NSLayoutAttribute attribute)
		{
			m_view = view;
			m_attribute = attribute;
		}

		NSLayoutConstraint Make (NSLayoutRelation relation, NSLayoutAnchor<AnchorType> anchor, nfloat constant)
		{
			return NSLayoutConstraint.Create (m_view, m_attribute, relation, anchor?.m_view, anchor == null ? NSLayoutAttribute.NoAttribute : anchor.m_attribute, 1, constant);
		}

		public NSLayoutConstraint ConstraintEqualToAnchor (NSLayoutAnchor<AnchorType> anchor) => Make (NSLayoutRelation.Equal, anchor, 0);
		public NSLayoutConstraint ConstraintEqualToAnchor (NSLayoutAnchor<AnchorType> anchor, nfloat constant) => Make (NSLayoutRelation.Equal, anchor, constant);
	}
}
