namespace Mirilix.Framework.Views
{
    /// <summary>
    /// Marks an annotation node whose markup is a reply to another markup.
    /// </summary>
    public interface IReplyNode
    {
    }
}
