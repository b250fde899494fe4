/*
 * Declares the radius annotation's empty model subclass and a view model that installs it and
 * hands SupportProperty its list of names. The list is name-for-name the one the diameter and
 * perimeter view models pass: color and fill with their opacities, highlight, width, style, Size,
 * Invert, the editable caption and font settings.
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

namespace Platform.Common.Dock.Properties
{
    public class AnnotationRadiusModel : AppearancePropertiesModel, IAnnotationRadiusModel
    {
        public AnnotationRadiusModel()
            : base()
        {
        }
    }

    public class AnnotationRadiusViewModel : AppearancePropertiesViewModel, IAnnotationRadiusViewModel
    {
        public AnnotationRadiusViewModel(IAnnotationPropertyProvider pPropertyProvider) : 
            base(pPropertyProvider)
        {
            Model = new AnnotationRadiusModel();

            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("FillOpacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
            // Size and Invert appear here as literals; the diameter and volume view models pass
            // the same text through constants.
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
