/*
 * Callback taking an annotation and an integer; the markup list's reply-added event uses it.
 */
using Mirilix.PDF.Annotations;

namespace PlatformCommon
{
	public delegate void HandlerAnnotationInt(Annotation pAnnotation, int pInt);
}
