/*
 * Sets up an appearance properties panel whose view model comes from the application's annotation
 * property provider.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;
using Mac.Common.Dock.Properties;

namespace Mac.Common
{
    public class AnnotationBBImagePanelNode : AppearancePropertiesPanelNode
    {
        public AnnotationBBImagePanelNode()
        {
            ViewModel = new AnnotationBBImageViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // Uses an as-cast, so Model is null when the view model's Model is not an
            // IPropertiesModel.
            Model = ViewModel.Model as IPropertiesModel;
        }
    }
}
