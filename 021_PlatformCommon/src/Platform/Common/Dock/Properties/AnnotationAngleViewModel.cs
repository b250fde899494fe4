/*
 * Sets up the property-panel pair for the angle annotation: a model class that adds nothing to
 * AppearancePropertiesModel, and a view model that installs that model and names, through
 * SupportProperty, the appearance properties it handles. Compared with the other view models here,
 * this list has both line-end settings with their scales and the editable caption with font
 * settings, but no Size or Invert.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.DIContainer;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.APreferences;
using ValviDor.ViewModel.Core;
using Mirilix.Tabs.Properties;
using Mirilix.Types;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationAngleModel : AppearancePropertiesModel, IAnnotationAngleModel
    {
        public AnnotationAngleModel()
            : base()
        {
        }
    }

    public class AnnotationAngleViewModel : AppearancePropertiesViewModel, IAnnotationAngleViewModel
    {
        public AnnotationAngleViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            // The model is assigned before any SupportProperty call runs.
            Model = new AnnotationAngleModel();

            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("FillOpacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
            SupportProperty("LineStart");
            SupportProperty("LineEnd");
            SupportProperty("LineStartScale");
            SupportProperty("LineEndScale");
            SupportProperty("EditAndShowCaption");
            SupportProperty("Font");
            SupportProperty("FontSize");
            SupportProperty("TextColor");
            SupportProperty("FontStyle");
        }
    }
}
