/*
 * Platform drawer for markup list columns: it draws plain or status text in a rectangle,
 * optionally centered, draws a reply marker, and measures text height for a given width.
 */
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace PlatformCommon
{
	public interface IPlatformColumnDrawer
	{
		void DrawText (APDFGraphics pGraphics, string pText, BBRectangleF pRect, bool pCenter);
		void DrawStatusText (APDFGraphics pGraphics, string pText, BBRectangleF pRect, bool pCenter);
		void DrawReply (APDFGraphics pGraphics, BBRectangleF pRect);
		int GetHeight (string pText, int pWidth);
		int GetStatusHeight (string pText, int pWidth);
		int ImageWidth { get; }
		int SubjectTextBuffer { get; }
	}
}
