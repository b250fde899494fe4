using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// View model for pen (ink) markups: the same stroke settings the highlighter panel offers,
    /// whose Highlight switch turns the pen into a highlighter.
    /// </summary>
    public class AnnotationPenViewModelMac : AppearancePropertiesViewModel
    {
        public AnnotationPenViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
            Model = new AnnotationPenModelMac();
            SupportProperty("Color");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("LineWidth");
        }
    }
}
