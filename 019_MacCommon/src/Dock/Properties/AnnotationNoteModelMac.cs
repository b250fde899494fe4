using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// Model for note markups. A type of its own, because the Properties tab keeps one panel per
    /// model type: a note's panel, with its icon, is not the one other markups show.
    /// </summary>
    public class AnnotationNoteModelMac : AppearancePropertiesModel
    {
    }
}
