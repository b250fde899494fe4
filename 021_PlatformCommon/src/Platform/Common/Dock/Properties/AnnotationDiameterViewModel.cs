/*
 * Defines the diameter annotation's model, an empty subclass of AppearancePropertiesModel, and its
 * view model, whose constructor installs a new model and hands SupportProperty a list of property
 * names. The list is the same as the radius and perimeter ones: fill settings, Size, Invert, the
 * editable caption and font settings, without ShowCentroid or line ends.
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
    public class AnnotationDiameterModel : AppearancePropertiesModel, IAnnotationDiameterModel
    {
        public AnnotationDiameterModel()
            : base()
        {
        }
    }
    public class AnnotationDiameterViewModel : AppearancePropertiesViewModel, IAnnotationDiameterViewModel
    {
        /// <summary>
        /// These constants hold the same text as the "Size" and "Invert" literals other view models
        /// pass, so both forms reach SupportProperty identically.
        /// </summary>
        const string SizeLabel = "Size";
        const string InvertLabel = "Invert";

        public AnnotationDiameterViewModel(IAnnotationPropertyProvider pPropertyProvider) : 
            base(pPropertyProvider)
        {
            Model = new AnnotationDiameterModel();

            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("FillOpacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
            SupportProperty(SizeLabel);
            SupportProperty(InvertLabel);
            SupportProperty("EditAndShowCaption");
            SupportProperty("Font");
            SupportProperty("FontSize");
            SupportProperty("TextColor");
            SupportProperty("FontStyle");
        }
    }

}
