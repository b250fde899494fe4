/*
 * Properties panel node for the cloud half of a cloud plus markup, bound to slot 1 of the shared
 * targeted provider collection. The base constructor gets that provider, and the body then
 * replaces the base's view model with a cloud view model and takes its model.
 */
using Platform.Common.Dock;
using Mirilix.Core.Application.Annotations;
using Mirilix.Framework.Support.Annotations;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationCloudPlusCloudPanelNode : AppearancePropertiesPanelNode
    {
        /// <summary>
        /// Second slot. Asking for index 1 on an empty collection makes it create both slot 0 and
        /// slot 1.
        /// </summary>
        private const int PROVIDER_INDEX = 1;

        public AnnotationCloudPlusCloudPanelNode() : base(Application.AApplicationMac.Core.TargetedAnnotationPropertyProviderCollection.GetElementAtIndex(PROVIDER_INDEX))
        {
            // Clear away what the super class created model and view model wise
            Mac.Common.ITargetedAnnotationPropertyProviderMac provider = Application.AApplicationMac.Core.TargetedAnnotationPropertyProviderCollection.GetElementAtIndex(PROVIDER_INDEX);
            ViewModel = new AnnotationCloudPlusCloudViewModelMac(provider);
            Model = ViewModel.Model as IPropertiesModel;
        }
    }
}
