using Mirilix.Core.Graphics;

namespace PlatformCommon
{
	public partial class AddArc
	{
		// The arc is the quarter ellipse from the touch point to the pan point about the corner that
		// shares the pan point's X and the touch point's Y. The dragged rectangle becomes the
		// ellipse's bounds (twice as wide and high, centered on that corner), and the angles name the
		// quarter, e.g. a drag up and right from (0,0) to (10,5) gives the bounds (0,-5,20,10) and the
		// angles 90 to 180.

		private void ProcessArcUpperRight(ref BBRectangleF pRect, out float pAngle1, out float pAngle2)
		{
			pRect = ArcBounds(pRect.Right, pRect.Top, pRect);
			pAngle1 = 90f;
			pAngle2 = 180f;
		}

		private void ProcessArcLowerRight(ref BBRectangleF pRect, out float pAngle1, out float pAngle2)
		{
			pRect = ArcBounds(pRect.Right, pRect.Bottom, pRect);
			pAngle1 = 180f;
			pAngle2 = 270f;
		}

		private void ProcessArcUpperLeft(ref BBRectangleF pRect, out float pAngle1, out float pAngle2)
		{
			pRect = ArcBounds(pRect.Left, pRect.Top, pRect);
			pAngle1 = 0f;
			pAngle2 = 90f;
		}

		private void ProcessArcLowerLeft(ref BBRectangleF pRect, out float pAngle1, out float pAngle2)
		{
			pRect = ArcBounds(pRect.Left, pRect.Bottom, pRect);
			pAngle1 = 270f;
			pAngle2 = 360f;
		}

		private static BBRectangleF ArcBounds(float pCenterX, float pCenterY, BBRectangleF pRect)
		{
			return new BBRectangleF(pCenterX - pRect.Width, pCenterY - pRect.Height, pRect.Width * 2, pRect.Height * 2);
		}
	}
}
