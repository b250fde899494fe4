/*
 * View model for rectangle annotation properties. The constructor hands the provider to the
 * appearance base, then calls SetupSupportedProperties. That method installs a fresh
 * AnnotationRectangleModel and registers nine supported property names.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationRectangleViewModel : AppearancePropertiesViewModel, IAnnotationRectangleViewModel
    {
        public AnnotationRectangleViewModel(IAnnotationPropertyProvider pPropertyProvider) : base(pPropertyProvider)
        {
            SetupSupportedProperties();
        }
        
        /// <summary>
        /// Because this method is virtual and called from the constructor, an override runs before
        /// the derived constructor's body.
        /// </summary>
        public virtual void SetupSupportedProperties()
        {
            
            Model = new AnnotationRectangleModel();
            
            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("FillOpacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
            SupportProperty("Size");
            SupportProperty("Invert");
        }
    }
}
