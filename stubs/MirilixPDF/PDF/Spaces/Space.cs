// Stand-in for the PDF engine: Space, a named region of a page (the stand-in reads none from the file).
namespace Mirilix.PDF.Spaces
{
	public partial class Space
	{
	}
}
