/*
 * Mac view model for area measure annotation properties that only passes the property provider on
 * to its base constructor.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;
using Mac.Common.Application;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationAreaMeasureViewModelMac : AnnotationAreaMeasureViewModel
	{
		public AnnotationAreaMeasureViewModelMac(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider) { }
	}
}
