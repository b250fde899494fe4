// Stand-in for the PDF engine: PageView, a page as a view shows it, at an offset and a scaled size.
using Mirilix.Core.Graphics;

namespace Mirilix.PDF
{
	public partial class PageView
	{
		public PageView (Page pPage, BBPointF pOffset, float pWidth, float pHeight)
		{
			Page = pPage;
			Offset = pOffset;
			Width = pWidth;
			Height = pHeight;
		}

		public PageView (Page pPage, float x, float y, float pWidth, float pHeight) : this (pPage, new BBPointF (x, y), pWidth, pHeight) { }

		public Page Page { get; }
		public BBPointF Offset { get; }
		public float Width { get; }
		public float Height { get; }
	}
}
