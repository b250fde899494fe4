namespace Mirilix.Framework.Views
{
    /// <summary>
    /// A group node inside another group, which the markup list does not let be selected.
    /// </summary>
    public interface ISubGroupNode
    {
    }
}
