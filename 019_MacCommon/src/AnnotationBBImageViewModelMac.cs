/*
 * Passes the property provider straight to the base view model and adds no behavior of its own.
 */
using Mirilix.Core.Application.Annotations;
using PlatformCommon;

namespace Mac.Common
{
    public class AnnotationBBImageViewModelMac : AnnotationBBImageViewModel
    {
        public AnnotationBBImageViewModelMac(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider)
        {
        }
    }
}
