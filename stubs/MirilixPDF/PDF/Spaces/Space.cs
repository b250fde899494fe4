// Stand-in for the PDF engine: Space, a named region of a page (the stand-in reads none from the file).
namespace Mirilix.PDF.Spaces
{
	public partial class Space
	{
		/// <summary>The region's outline, corner by corner, in PDF space.</summary>
		public Mirilix.Core.Graphics.BBPointF[] Points { get; set; } = new Mirilix.Core.Graphics.BBPointF[0];

		/// <summary>The region's name.</summary>
		public string Title { get; set; }
	}
}
