/*
 * Cloud properties view model that swaps the base polygon model for the cloud plus model and can
 * retarget its shared provider.
 */
namespace Mac.Common.Dock.Properties
{
    public class AnnotationCloudPlusCloudViewModelMac : Platform.Common.Dock.Properties.AnnotationPolygonViewModel
    {
        public AnnotationCloudPlusCloudViewModelMac(Mac.Common.ITargetedAnnotationPropertyProviderMac pPropertyProvider) : base(pPropertyProvider)
        {
            Model = new Mac.Common.AnnotationCloudPlusModelMac();
        }

        /// <summary>
        /// Goes through the provider's TargetAnnotation setter, which resets the provider's active
        /// annotation list.
        /// </summary>
        public void SetTarget(Mirilix.PDF.Annotations.Annotation TargetAnnotation)
        {
            (PropertyProvider as ITargetedAnnotationPropertyProviderMac).TargetAnnotation = TargetAnnotation;
        }
    }
}
