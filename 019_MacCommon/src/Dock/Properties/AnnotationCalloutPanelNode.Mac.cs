/*
 * Defines the Mac view model for callout annotation properties and a panel node that builds it
 * from the application's annotation property provider. The node then takes its properties model
 * from that view model.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;
using Mac.Common.Application;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationCalloutViewModelMac : AnnotationCalloutViewModel
    {
        public AnnotationCalloutViewModelMac(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider) { }
    }

    public class AnnotationCalloutPanelNode : AppearancePropertiesPanelNode
	{
		public AnnotationCalloutPanelNode()
		{
			ViewModel = new AnnotationCalloutViewModelMac(PlatformCommon.AApplicationBase.Core.AnnotationPropertyProvider);
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
