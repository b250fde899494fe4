namespace Platform.Common.Dock.Properties
{
    using Mirilix.Core.Application.Annotations;

    /// <summary>
    /// Properties ViewModel for callout markups: a text box with a leader line, so the text box
    /// properties plus the leader's start style and its fill colour.
    /// </summary>
    public class AnnotationCalloutViewModel : AnnotationTextBoxViewModel
    {
        public AnnotationCalloutViewModel(IAnnotationPropertyProvider pPropertyProvider) :
            base(pPropertyProvider)
        {
            SupportProperty("LineStart");
            SupportProperty("LineStartScale");
            SupportProperty("LeaderFillColor");
        }
    }
}
