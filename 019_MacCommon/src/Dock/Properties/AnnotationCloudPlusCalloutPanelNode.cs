/*
 * Properties panel node for the callout half of a cloud plus markup, bound to the provider in slot
 * 0 of the application's shared targeted provider collection. The base constructor is handed that
 * provider, and the body then swaps in a callout view model and adopts that view model's model.
 */
using Platform.Common.Dock;
using Mirilix.Core.Application.Annotations;
using Mirilix.Framework.Support.Annotations;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationCloudPlusCalloutPanelNode : AppearancePropertiesPanelNode
    {
        /// <summary>
        /// Slot in the shared collection. The collection creates providers on demand and keeps
        /// them, so every lookup of slot 0 yields the same provider.
        /// </summary>
        private const int PROVIDER_INDEX = 0;

        public AnnotationCloudPlusCalloutPanelNode() : base(Application.AApplicationMac.Core.TargetedAnnotationPropertyProviderCollection.GetElementAtIndex(PROVIDER_INDEX))
        {
            // Clear away what the super class created model and view model wise
            Mac.Common.ITargetedAnnotationPropertyProviderMac provider = Application.AApplicationMac.Core.TargetedAnnotationPropertyProviderCollection.GetElementAtIndex(PROVIDER_INDEX);
            ViewModel = new AnnotationCloudPlusCalloutViewModelMac(provider);
            // The `as` cast leaves Model null if the view model's model does not implement
            // IPropertiesModel.
            Model = ViewModel.Model as Mirilix.Tabs.Properties.IPropertiesModel;
        }
    }
}
