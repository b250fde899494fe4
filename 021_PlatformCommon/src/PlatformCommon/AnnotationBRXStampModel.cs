/*
 * Adds no members. All appearance properties come from AppearancePropertiesModel.
 */
using Mirilix.Tabs.Properties;
using Platform.Common.Dock.Properties;

namespace PlatformCommon
{
    public class AnnotationBRXStampModel : AppearancePropertiesModel, IAnnotationBRXStampModel
    {
    }
}
