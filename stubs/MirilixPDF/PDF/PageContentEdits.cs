// Stand-in for the PDF engine: snapping to a page's content or markups, erasing content, and saving a PDF/A copy.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Measurement.Vector;

namespace Mirilix.PDF
{
	public partial class Page
	{
		/// <summary>The stand-in reads no page content, so there is nothing to snap to: the point is given back unmoved.</summary>
		public bool TrySnapContent (BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, bool pSnapContent, bool pSnapToSourceOnly, int pDocRotation, float pScale, float pBaseScale, out BBPointF pSnapped, out bool pEndPoint)
		{
			pSnapped = pPoint;
			pEndPoint = false;
			return false;
		}

		/// <summary>Snaps the point to the nearest point of a markup shown on the page (a line's ends and a polygon's or
		/// polyline's vertices, another markup's corners) or of the points given, within 8 screen points at the view's scale
		/// (pScale, screen points to a PDF point); false, the point unmoved, when none is that near. No assists are drawn.</summary>
		public bool TrySnapAnnotation (SnapTypeEnum pSnapType, PDFVectorDataSnapAngle pSnapAngle, List<PolyPointItem> pAdditionalPoints, BBPointF pPoint, BBPointF pGridPoint, float pScale, out BBPointF pSnapped, out List<BBPointF> pAssists, out bool pAssistsClipped)
		{
			pSnapped = pPoint;
			pAssists = new List<BBPointF> ();
			pAssistsClipped = false;
			var points = Annotations.OfType<AnnotationMarkup> ().Where (a => !a.Hidden)
				.SelectMany (a => a is AnnotationPolyBase poly ? poly.GetPoints () : new [] { a.Rect.TopLeft, a.Rect.TopRight, a.Rect.BottomRight, a.Rect.BottomLeft })
				.Concat ((pAdditionalPoints ?? new List<PolyPointItem> ()).Select (q => q.Point));
			double nearest = 8 / pScale;
			bool snapped = false;
			foreach (var q in points) {
				double d = Math.Sqrt ((q.X - pPoint.X) * (q.X - pPoint.X) + (q.Y - pPoint.Y) * (q.Y - pPoint.Y));
				if (d <= nearest) {
					nearest = d;
					pSnapped = q;
					snapped = true;
				}
			}
			return snapped;
		}

		/// <summary>The stand-in holds no page content, so nothing is erased.</summary>
		public bool EraseContent (List<BBPointF> pPoints, int pEraseID) => false;
	}

	public partial class Document
	{
		/// <summary>Saves to the path as SaveAs does; the stand-in writes no PDF/A conversion.</summary>
		public bool SaveAsPDFA (string pPath, SaveTypeEnum pSaveType, int pProgressID) => SaveAs (pPath);
	}
}
