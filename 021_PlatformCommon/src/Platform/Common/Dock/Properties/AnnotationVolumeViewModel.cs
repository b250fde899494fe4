/*
 * Defines the volume annotation's empty model subclass and a view model that installs it and names
 * supported properties via SupportProperty. Its fifteen names are those of the area measurement
 * list, with Size and Invert given through the constants below; ShowCentroid separates it from the
 * diameter and radius lists.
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
    public class AnnotationVolumeModel : AppearancePropertiesModel, IAnnotationVolumeModel
    {
        public AnnotationVolumeModel()
            : base()
        {
        }
    }
    
	public class AnnotationVolumeViewModel : AppearancePropertiesViewModel, IAnnotationVolumeViewModel
	{
        /// <summary>
        /// The constant values equal the "Size" and "Invert" literals used elsewhere, so swapping
        /// one form for the other changes nothing passed to SupportProperty.
        /// </summary>
        const string SizeLabel = "Size";
        const string InvertLabel = "Invert";

        public AnnotationVolumeViewModel(IAnnotationPropertyProvider pPropertyProvider) : 
            base(pPropertyProvider)
        {
            Model = new AnnotationVolumeModel();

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
            SupportProperty("ShowCentroid");
            SupportProperty("Font");
            SupportProperty("FontSize");
            SupportProperty("TextColor");
            SupportProperty("FontStyle");
        }
	} 
}
