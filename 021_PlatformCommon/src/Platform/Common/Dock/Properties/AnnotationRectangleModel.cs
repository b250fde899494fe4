/*
 * Model for rectangle annotation properties that adds no members beyond its appearance base.
 */
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationRectangleModel : AppearancePropertiesModel,  IAnnotationRectangleModel
    {
        public AnnotationRectangleModel()
        {
        }
    }
}
