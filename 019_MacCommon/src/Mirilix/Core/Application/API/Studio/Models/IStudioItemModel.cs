namespace Mirilix.Core.Application.API.Studio.Models
{
    /// <summary>
    /// A Studio session or project as its settings and invitation show it.
    /// </summary>
    public interface IStudioItemModel
    {
        string ID { get; }

        string Name { get; }

        /// <summary>
        /// True when the signed-in user may rename the item.
        /// </summary>
        bool CanChangeName();
    }
}
