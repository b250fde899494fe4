namespace Platform.Common.Dock.Properties
{
    using Mirilix.Core.Application.Annotations;

    /// <summary>
    /// Properties ViewModel for text box markups (the TextBox and Variable free-text types): the
    /// box's border and fill, its shape, and the text's font, colour, style and alignment.
    /// </summary>
    public class AnnotationTextBoxViewModel : AppearancePropertiesViewModel
    {
        public AnnotationTextBoxViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            Model = new AnnotationTextBoxModel();

            SupportProperty("Color");
            SupportProperty("FillColor");
            SupportProperty("Opacity");
            SupportProperty("FillOpacity");
            SupportProperty("LineWidth");
            SupportProperty("Style");
            SupportProperty("Shape");
            SupportProperty("Font");
            SupportProperty("FontSize");
            SupportProperty("TextColor");
            SupportProperty("FontStyle");
            SupportProperty("ScriptStyle");
            SupportProperty("HorizontalAlignment");
            SupportProperty("VerticalAlignment");
            SupportProperty("AutoFontSize");
            SupportProperty("LineSpace");
            SupportProperty("Margin");
        }
    }
}
