/*
 * Callout properties view model that replaces the base text box model with the callout model and
 * lets callers aim its shared provider at one annotation.
 */
using Platform.Common.Dock;
using Mirilix.Core.Application.Annotations;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationCloudPlusCalloutViewModelMac : Platform.Common.Dock.Properties.AnnotationTextBoxViewModel
    {
        public AnnotationCloudPlusCalloutViewModelMac(Mac.Common.ITargetedAnnotationPropertyProviderMac pPropertyProvider) : base(pPropertyProvider)
        {
            Model = new Mac.Common.AnnotationCloudPlusCalloutModelMac();
        }

        /// <summary>
        /// Assigning TargetAnnotation on the provider also clears its cached active list and
        /// recomputes whether the target is a complete cloud plus.
        /// </summary>
        public void SetTarget(Mirilix.PDF.Annotations.Annotation TargetAnnotation)
        {
            (PropertyProvider as ITargetedAnnotationPropertyProviderMac).TargetAnnotation = TargetAnnotation;
        }
    }
}
