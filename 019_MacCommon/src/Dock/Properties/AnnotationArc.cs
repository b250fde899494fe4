/*
 * Supplies the Mac view model and the properties panel node for arc annotations. The panel node
 * builds the view model from the application's annotation property provider and exposes that view
 * model's model as the panel's properties model.
 */
using Mirilix.Core.Application.Annotations;
using PlatformCommon;
using PlatformCommon.Preferences;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationArcViewModelMac : Platform.Common.Dock.Properties.AnnotationArcViewModel
    {
        public AnnotationArcViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base (pPropertyProvider)
        {

        }
    }

    public class AnnotationArcPanelNode : AppearancePropertiesPanelNode
    {
        public AnnotationArcPanelNode()
            : base()
        {
            ViewModel = new AnnotationArcViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
            // The as cast yields null if the view model's model does not implement
            // IPropertiesModel, so the panel would then have no properties model.
            Model = ViewModel.Model as Mirilix.Tabs.Properties.IPropertiesModel;
        }
    }
}
