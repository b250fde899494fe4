// Stand-in for the PDF engine: the angles a drawn line snaps to.
namespace Mirilix.PDF.Measurement.Vector
{
	public enum PDFVectorDataSnapAngle { None, Free, E45, E90, E135, E180, UpLeft, DownLeft, RB_DownRight, RB_DownLeft, HorizontalGlobalGrid, VerticalGlobalGrid }
}
