/*
 * A properties panel node for rectangle annotations. It builds the Mac rectangle view model from
 * the core annotation property provider and uses that view model's model as its own.
 */
using PlatformCommon;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationRectanglePanelNode : AppearancePropertiesPanelNode
    {
        public AnnotationRectanglePanelNode()
        {
            this.ViewModel = new AnnotationRectangleViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            this.Model = ViewModel.Model as IPropertiesModel;
        }
    }
}
