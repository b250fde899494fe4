/*
 * Shrinks a CGRect by an equal amount on every side; a negative amount grows it.
 */
using CoreGraphics;
namespace Mac.Common.Extensions
{
	public static class RectangleExtensions
	{
		public static CGRect Deflate(this CGRect pRectangle, float pAmount)
		{
			return new CGRect(pRectangle.X + pAmount, pRectangle.Y + pAmount, pRectangle.Width - (pAmount * 2), pRectangle.Height - (pAmount * 2));
		}
	}
}
