// Stand-in for the PDF engine: snapping to a page's content or markups, erasing content, and saving a PDF/A copy.
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Measurement.Vector;

namespace Mirilix.PDF
{
	/// <summary>A page's own content as its file gave it: its content streams decoded and joined, its resources' dictionary
	/// and the objects of its file (decrypted) that the resources name.</summary>
	internal sealed class OwnContent
	{
		public OwnContent (string pStream, string pResources, Dictionary<string, string> pObjects)
		{
			Stream = pStream;
			Resources = pResources;
			Objects = pObjects;
		}

		public string Stream { get; }
		public string Resources { get; }
		public Dictionary<string, string> Objects { get; }
	}

	public partial class Page
	{
		/// <summary>The page's own content from its file; null for a page made blank or built by the stand-in.</summary>
		internal OwnContent OwnContent { get; set; }

		/// <summary>The stand-in reads no page content, so there is nothing to snap to: the point is given back unmoved.</summary>
		public bool TrySnapContent (BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, bool pSnapContent, bool pSnapToSourceOnly, int pDocRotation, float pScale, float pBaseScale, out BBPointF pSnapped, out bool pEndPoint)
		{
			pSnapped = pPoint;
			pEndPoint = false;
			return false;
		}

		/// <summary>The stand-in has no markup geometry to snap to: the point is given back unmoved, with no assists.</summary>
		public bool TrySnapAnnotation (SnapTypeEnum pSnapType, PDFVectorDataSnapAngle pSnapAngle, List<PolyPointItem> pAdditionalPoints, BBPointF pPoint, BBPointF pGridPoint, float pScale, out BBPointF pSnapped, out List<BBPointF> pAssists, out bool pAssistsClipped)
		{
			pSnapped = pPoint;
			pAssists = new List<BBPointF> ();
			pAssistsClipped = false;
			return false;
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
