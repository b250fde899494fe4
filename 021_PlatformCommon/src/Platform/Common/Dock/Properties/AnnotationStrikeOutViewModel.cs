/*
 * Strike-out annotation properties view model: sets a new strike-out model and registers only
 * color and opacity as supported properties.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties {

	public class AnnotationStrikeOutViewModel : AppearancePropertiesViewModel,
		IAnnotationStrikeOutViewModel {

		public AnnotationStrikeOutViewModel (IAnnotationPropertyProvider pPropertyProvider) : base (pPropertyProvider) {
			Model = new AnnotationStrikeOutModel ();

			SupportProperty ("Color");
			SupportProperty ("Opacity");
		}
	}
}
