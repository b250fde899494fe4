namespace Mirilix.Framework.Views
{
    /// <summary>
    /// An annotation node whose markup is a reply to another markup.
    /// </summary>
    public interface IReplyNode : IAnnotationNode
    {
    }
}
