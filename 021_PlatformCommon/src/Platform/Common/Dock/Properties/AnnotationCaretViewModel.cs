/*
 * Caret annotation properties view model: sets a new caret model and registers only color and
 * opacity as supported properties.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties {

	public class AnnotationCaretViewModel : AppearancePropertiesViewModel,
		IAnnotationCaretViewModel {

		public AnnotationCaretViewModel (IAnnotationPropertyProvider pPropertyProvider) : base (pPropertyProvider) {
			Model = new AnnotationCaretModel ();

			SupportProperty ("Color");
			SupportProperty ("Opacity");
		}
	}
}
