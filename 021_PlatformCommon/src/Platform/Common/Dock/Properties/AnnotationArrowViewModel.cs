/*
 * Arrow annotation properties view model: sets a new arrow model and registers ten supported
 * properties, covering colors, highlight, opacity, line width, style and both line ends with
 * scales.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties {
	public class AnnotationArrowViewModel : AppearancePropertiesViewModel, IAnnotationArrowViewModel {

		public AnnotationArrowViewModel (IAnnotationPropertyProvider pPropertyProvider) : base (pPropertyProvider) {
			Model = new AnnotationArrowModel ();

			SupportProperty ("Color");
			SupportProperty ("FillColor");
			SupportProperty ("Highlight");
			SupportProperty ("Opacity");
			SupportProperty ("LineWidth");
			SupportProperty ("Style");
			SupportProperty ("LineStart");
			SupportProperty ("LineStartScale");
			SupportProperty ("LineEnd");
			SupportProperty ("LineEndScale");
		}
	}
}
