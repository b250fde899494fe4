using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// Model for pen (ink) markups. A type of its own, because the Properties tab keeps one panel per
    /// model type: a pen's panel, with its Highlight switch, is not the one other markups show.
    /// </summary>
    public class AnnotationPenModelMac : AppearancePropertiesModel
    {
    }
}
