/*
 * View model for this stamp annotation's properties. It pairs a new AnnotationBRXStampModel with
 * the given property provider and registers color, fill color, opacity, line width and style as
 * supported properties.
 */
namespace Platform.Common.Dock.Properties
{
    public class AnnotationBRXStampViewModel : AppearancePropertiesViewModel, Mirilix.Tabs.Properties.IAnnotationBRXStampViewModel
    {
        public AnnotationBRXStampViewModel(Mirilix.Core.Application.Annotations.IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
            Model = new PlatformCommon.AnnotationBRXStampModel();
            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Opacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
        }
    }
}
