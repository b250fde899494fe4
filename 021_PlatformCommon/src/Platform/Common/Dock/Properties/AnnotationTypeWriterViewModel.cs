namespace Platform.Common.Dock.Properties
{
    using Mirilix.Core.Application.Annotations;

    /// <summary>
    /// Properties ViewModel for typewriter markups: text without a box, so only the text's font,
    /// colour, style and opacity.
    /// </summary>
    public class AnnotationTypeWriterViewModel : AppearancePropertiesViewModel
    {
        public AnnotationTypeWriterViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            SupportProperty("Opacity");
            SupportProperty("Font");
            SupportProperty("FontSize");
            SupportProperty("TextColor");
            SupportProperty("FontStyle");
            SupportProperty("ScriptStyle");
        }
    }
}
