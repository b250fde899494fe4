/*
 * Mac perimeter-measure view model that passes the property provider to its base and adds nothing.
 */
using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationPerimeterMeasureViewModelMac : AnnotationPerimeterMeasureViewModel
	{
		public AnnotationPerimeterMeasureViewModelMac(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider)
		{
			
		}
	}
}
