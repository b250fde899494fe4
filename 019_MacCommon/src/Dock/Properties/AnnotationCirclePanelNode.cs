/*
 * Provides the Mac circle annotation panel: a view model subclass that adds nothing, and a panel
 * node that builds it from the application's annotation property provider.
 */
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.Annotations;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationCircleViewModelMac : AnnotationCircleViewModel
	{
		public AnnotationCircleViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
			: base(pPropertyProvider)
		{
		}
	}

	public class AnnotationCirclePanelNode : AppearancePropertiesPanelNode
	{
		public AnnotationCirclePanelNode()
		{
			ViewModel = new AnnotationCircleViewModelMac(PlatformCommon.AApplicationBase.Core.AnnotationPropertyProvider);
			// Model is null if the view model's Model does not implement IPropertiesModel.
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
