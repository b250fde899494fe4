/*
 * Pairs an empty perimeter measurement model with a view model that installs it and passes
 * SupportProperty the same fourteen names the radius list uses, including Size and Invert and the
 * editable caption with font settings.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.DIContainer;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationPerimeterMeasureModel : AppearancePropertiesModel, IAnnotationPerimeterMeasureModel
    {
        public AnnotationPerimeterMeasureModel()
            : base()
        {
        }
    }
    public class AnnotationPerimeterMeasureViewModel : AppearancePropertiesViewModel, IAnnotationPerimeterMeasureViewModel
    {
        public AnnotationPerimeterMeasureViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            // Each view model instance creates a fresh model of its own here.
            Model = new AnnotationPerimeterMeasureModel();

            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("FillOpacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
            SupportProperty("Size");
            SupportProperty("Invert");
            SupportProperty("EditAndShowCaption");
            SupportProperty("Font");
            SupportProperty("FontSize");
            SupportProperty("TextColor");
            SupportProperty("FontStyle");
        }
    }

}
