/*
 * Sets up the properties view model for arc annotations. The constructor hands the property
 * provider to the base class and gives the view model a new arc model. It then passes nine
 * property names to SupportProperty in a fixed sequence.
 */
namespace Platform.Common.Dock.Properties
{
    using Mirilix.Core.Application.Annotations;
    using Mirilix.Tabs.Properties;

    /// <summary>
    /// Properties ViewModel for Arc Annotations
    /// </summary>
    public class AnnotationArcViewModel : AppearancePropertiesViewModel, IAnnotationArcViewModel
    {
        /// <summary>
        /// Size and Invert are the only two names kept as constants; the other seven are passed as
        /// literal strings.
        /// </summary>
        private const string SizeLabel = "Size";
        private const string InvertLabel = "Invert";

        /// <summary>
        /// Constructor for the Arc properties.
        /// </summary>
        public AnnotationArcViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            Model = new AnnotationArcModel();

            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Highlight");
            SupportProperty("Opacity");
            SupportProperty("FillOpacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
            SupportProperty(SizeLabel);
            SupportProperty(InvertLabel);
        }
    }
}
