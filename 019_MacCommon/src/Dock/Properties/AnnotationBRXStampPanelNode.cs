/*
 * A properties panel node for BRX stamp annotations that builds the Mac stamp view model on the
 * shared annotation property provider and exposes that model as its panel model.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationBRXStampPanelNode : AppearancePropertiesPanelNode
    {
        public AnnotationBRXStampPanelNode()
            : base()
        {
            ViewModel = new AnnotationBRXStampViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            Model = ViewModel.Model as IPropertiesModel;            
        }
    }
}
