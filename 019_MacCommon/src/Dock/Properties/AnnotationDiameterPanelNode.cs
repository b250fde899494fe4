/*
 * Creates the diameter annotation's Mac view model from the shared property provider and takes the
 * properties model from it.
 */
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationDiameterPanelNode : AppearancePropertiesPanelNode
	{
		public AnnotationDiameterPanelNode()
		{
			ViewModel = new AnnotationDiameterViewModelMac (AApplicationBase.Core.AnnotationPropertyProvider);
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
