using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// View model for note markups: the note's colour, opacity and icon.
    /// </summary>
    public class AnnotationNoteViewModelMac : AppearancePropertiesViewModel
    {
        public AnnotationNoteViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
            Model = new AnnotationNoteModelMac();
            SupportProperty("Color");
            SupportProperty("Opacity");
            SupportProperty("Icon");
        }
    }
}
