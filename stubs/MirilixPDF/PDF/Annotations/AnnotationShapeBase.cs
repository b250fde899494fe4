// Stand-in for the PDF engine: AnnotationShapeBase, the common base of the rectangle and ellipse markups.
namespace Mirilix.PDF.Annotations
{
	public abstract partial class AnnotationShapeBase : AnnotationMarkup
	{
		protected AnnotationShapeBase (AnnotationTypeEnu pType) : base (pType) { }
	}
}
