// Stand-in for Apple's Foundation (Xamarin.Mac): NSValue.
using CoreGraphics;

namespace Foundation
{
	/// <summary>Boxes a geometry value and gives it back.</summary>
	public class NSValue : NSObject
	{
		object m_boxed;

		public NSValue() { }

		public static NSValue FromCGRect(CGRect rect) => new NSValue { m_boxed = rect };
		public static NSValue FromCGPoint(CGPoint point) => new NSValue { m_boxed = point };
		public static NSValue FromCGSize(CGSize size) => new NSValue { m_boxed = size };

		public CGRect CGRectValue => m_boxed is CGRect r ? r : CGRect.Empty;
		public CGPoint CGPointValue => m_boxed is CGPoint p ? p : CGPoint.Empty;
		public CGSize CGSizeValue => m_boxed is CGSize s ? s : CGSize.Empty;

		protected override bool IsEqualTo(NSObject other) => other is NSValue v && m_boxed != null && m_boxed.Equals(v.m_boxed);
	}
}
