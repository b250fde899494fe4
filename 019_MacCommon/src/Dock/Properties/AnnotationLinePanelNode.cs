/*
 * A properties panel node for line annotations. It builds the Mac line view model from the core
 * annotation property provider and uses that view model's model as its own.
 */
using PlatformCommon;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationLinePanelNode : AppearancePropertiesPanelNode
    {
        public AnnotationLinePanelNode()
        {
            this.ViewModel = new AnnotationLineViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            this.Model = ViewModel.Model as IPropertiesModel;
        }
    }
}
