
/*
 * Arrow model reusing the line annotation model without any additions.
 */
namespace Platform.Common.Dock.Properties {
	public class AnnotationArrowModel : AnnotationLineModel {

	}
}
