/*
 * Pairs an empty model subclass with a view model for area measurements; the view model's
 * constructor installs the model and passes a fixed list of property names to SupportProperty. Its
 * list matches the volume view model's exactly, including ShowCentroid, which the diameter, radius
 * and perimeter lists lack; it has no line-end settings.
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
    public class AnnotationAreaMeasureModel : AppearancePropertiesModel, IAnnotationAreaMeasureModel
    {
        public AnnotationAreaMeasureModel()
            : base()
        {
        }
    }
    
	public class AnnotationAreaMeasureViewModel : AppearancePropertiesViewModel, IAnnotationAreaMeasureViewModel
	{
        public AnnotationAreaMeasureViewModel(IAnnotationPropertyProvider pPropertyProvider) : 
            base(pPropertyProvider)
        {
            Model = new AnnotationAreaMeasureModel();

            // Names are plain string literals, so a misspelling is not caught at compile time.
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
            SupportProperty("ShowCentroid");
            SupportProperty("Font");
            SupportProperty("FontSize");
            SupportProperty("TextColor");
            SupportProperty("FontStyle");
        }
	}
}
