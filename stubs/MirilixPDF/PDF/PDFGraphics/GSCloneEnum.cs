// Stand-in for the PDF engine: GSCloneEnum, which parts of the graphics state PushGS saves.
namespace Mirilix.PDF.PDFGraphics
{
	public enum GSCloneEnum { All, AppearanceStream, ClipAndCtm, Clone, CloneAll, CloneNone, Colors, Default, EVERYTHING, FillColor, FontState, Full, NotModified, StrokeColor, gsClone, gsClone_Color, Clone_Context }
}
