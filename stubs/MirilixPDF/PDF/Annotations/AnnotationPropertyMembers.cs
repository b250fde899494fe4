// Stand-in for the PDF engine: the annotation properties that the properties panel reads and sets; each keeps what is set.
using Mirilix.Core.Utilities.Graphics;

namespace Mirilix.PDF.Annotations
{
	public partial class Annotation
	{
		public float FillOpacity { get; set; } = 1f;
		public BlendModeEnum BlendMode { get; set; }
		public bool InvertCloud { get; set; }
	}

	public partial class AnnotationMarkup
	{
		public bool ShowCaption { get; set; }
		public bool ShowCaptionLeaderLine { get; set; }
		public bool ShowAllMeasurements { get; set; }
		public bool ShowCentroid { get; set; }
	}

	public partial class AnnotationLine
	{
		public float StartLineScale { get; set; }
	}

	public partial class AnnotationFreeText
	{
		public float Margin { get; set; }
		public float LineSpace { get; set; }
	}
}
