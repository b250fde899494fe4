// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutDimension.
using System;
using Foundation;

namespace AppKit
{
	public class NSLayoutDimension : NSLayoutAnchor<NSLayoutDimension>
	{
		internal NSLayoutDimension (NSView view, NSLayoutAttribute attribute) : base (view, attribute) { }

		NSLayoutConstraint Make (NSLayoutRelation relation, nfloat constant)
		{
			return NSLayoutConstraint.Create (m_view, m_attribute, relation, null, NSLayoutAttribute.NoAttribute, 1, constant);
		}

		public NSLayoutConstraint ConstraintEqualToConstant (nfloat constant) => Make (NSLayoutRelation.Equal, constant);
		public NSLayoutConstraint ConstraintGreaterThanOrEqualToConstant (nfloat constant) => Make (NSLayoutRelation.GreaterThanOrEqual, constant);
		public NSLayoutConstraint ConstraintEqualToAnchor (NSLayoutDimension anchor, nfloat multiplier, nfloat constant)
		{
			return NSLayoutConstraint.Create (m_view, m_attribute, NSLayoutRelation.Equal, anchor.m_view, anchor.m_attribute, multiplier, constant);
		}
	}
}
