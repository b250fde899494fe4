// Stand-in for the PDF engine: DrawParams, the options of drawing a page or an annotation.
namespace Mirilix.PDF.PDFGraphics
{
	public partial class DrawParams
	{
		public int DocRotation { get; set; }
		public bool DrawPage { get; set; } = true;
		public bool DrawAnnotations { get; set; } = true;
		public bool Dim { get; set; }
		public byte DimValue { get; set; }

		/// <summary>Options for drawing a page's content: dimmed or not, with or without its annotations and text selection.</summary>
		public static DrawParams Page (bool EnablePagingDisplay, bool EnableAnnotation, bool EnableForms)
			=> new DrawParams { Dim = EnablePagingDisplay, DrawAnnotations = EnableAnnotation };
	}
}
