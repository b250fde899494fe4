/*
 * Builds the properties view model for polygon annotations. After the base class receives the
 * property provider, the constructor assigns a new polygon model. It then calls SupportProperty
 * once for each of nine names: colour, fill, highlight, opacity, line width, style, size and
 * invert.
 */
namespace Platform.Common.Dock.Properties
{
    using Mirilix.Core.Application.Annotations;
    using Mirilix.Tabs.Properties;

    /// <summary>
    /// Properties ViewModel for Polygon Annotations
    /// </summary>
    public class AnnotationPolygonViewModel : AppearancePropertiesViewModel, IAnnotationPolygonViewModel
    {
        private const string SizeLabel = "Size";
        private const string InvertLabel = "Invert";

        /// <summary>
        /// Constructor for the Polygon properties.
        /// </summary>
        public AnnotationPolygonViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            Model = new AnnotationPolygonModel();

            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("FillOpacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
            // Size and Invert come from this class's own constants rather than inline strings.
            SupportProperty(SizeLabel);
            SupportProperty(InvertLabel);
        }
    }
}
