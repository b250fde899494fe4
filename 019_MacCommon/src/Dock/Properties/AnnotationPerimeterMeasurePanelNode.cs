/*
 * Creates the perimeter-measure Mac view model from the shared property provider and takes the
 * model from it.
 */
using Mirilix.Tabs.Properties;
using PlatformCommon;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationPerimeterMeasurePanelNode : AppearancePropertiesPanelNode
	{
		public AnnotationPerimeterMeasurePanelNode()
		{
			ViewModel = new AnnotationPerimeterMeasureViewModelMac(AApplicationBase.Core.AnnotationPropertyProvider);
			Model = ViewModel.Model as IPropertiesModel;
		}
	}
}
