/*
 * Hyperlink annotation panel node: builds the Mac hyperlink view model from the shared annotation
 * property provider and exposes its Model as the panel model.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationHyperlinkPanelNode :AppearancePropertiesPanelNode
    {
        public AnnotationHyperlinkPanelNode()
        {
            ViewModel = new AnnotationHyperlinkViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            Model = ViewModel.Model as IPropertiesModel;
        }
    }
}
