/*
 * Text underline properties view model: sets a new underline model and registers color, opacity
 * and underline style as its supported properties.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties {

	public class AnnotationTextUnderlineViewModel : AppearancePropertiesViewModel,
		IAnnotationTextUnderlineViewModel {

		public AnnotationTextUnderlineViewModel (IAnnotationPropertyProvider pPropertyProvider) : base (pPropertyProvider) {
			Model = new AnnotationTextUnderlineModel ();

			SupportProperty ("Color");
			SupportProperty ("Opacity");
			SupportProperty ("UnderlineStyle");
		}
	}
}
