/*
 * Two contracts: a collection of providers read by index, and an annotation property provider
 * extended with a settable target annotation.
 */
using Mirilix.PDF.Annotations;


namespace Mac.Common
{
    public interface ITargetedAnnotationPropertyProviderCollectionMac
    {
        ITargetedAnnotationPropertyProviderMac GetElementAtIndex(int pIndex);
    }

    public interface ITargetedAnnotationPropertyProviderMac : Mirilix.Core.Application.Annotations.IAnnotationPropertyProvider
    {
        Annotation TargetAnnotation { get; set; }
    }
}
