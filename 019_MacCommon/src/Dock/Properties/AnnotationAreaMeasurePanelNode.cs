/*
 * Creates the area-measure Mac view model from the shared property provider and takes the model
 * from it.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationAreaMeasurePanelNode : AppearancePropertiesPanelNode
	{
		public AnnotationAreaMeasurePanelNode()
		{
			ViewModel = new AnnotationAreaMeasureViewModelMac (AApplicationBase.Core.AnnotationPropertyProvider);
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
