/*
 * Builds the highlight annotation's view model, which installs an AnnotationHighlightModel and
 * supports only color, highlight, opacity and line width, with no fill, style or text settings.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.DIContainer;
using Mirilix.Tabs.Properties;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationHighlightViewModel : AppearancePropertiesViewModel, IAnnotationHighlightViewModel
    {
        public AnnotationHighlightViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            Model = new AnnotationHighlightModel();

            SupportProperty("Color");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("LineWidth");
        }
    }
}
