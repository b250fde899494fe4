// Stand-in for the PDF engine: PDFRectangle, the PDF rectangle type (here only the rectangle two corners span).
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.PDFTypes.Extended
{
	public partial class PDFRectangle
	{
		/// <summary>The rectangle with the two points as opposite corners, whichever way round they are given.</summary>
		public static BBRectangleF GetRectangle (BBPointF pPoint1, BBPointF pPoint2)
			=> BBRectangleF.FromLTRB (System.Math.Min (pPoint1.X, pPoint2.X), System.Math.Min (pPoint1.Y, pPoint2.Y),
				System.Math.Max (pPoint1.X, pPoint2.X), System.Math.Max (pPoint1.Y, pPoint2.Y));
	}
}
