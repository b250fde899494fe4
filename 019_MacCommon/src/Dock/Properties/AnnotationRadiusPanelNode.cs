/*
 * Creates the radius annotation's Mac view model from the shared property provider and takes the
 * model from it.
 */
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationRadiusPanelNode : AppearancePropertiesPanelNode
	{
		public AnnotationRadiusPanelNode()
		{
			ViewModel = new AnnotationRadiusViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
