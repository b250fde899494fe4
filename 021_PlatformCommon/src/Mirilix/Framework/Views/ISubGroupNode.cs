using Mirilix.PDF.Annotations;

namespace Mirilix.Framework.Views
{
    /// <summary>
    /// A group node nested inside another group. It stands for the markups of the subgroup and
    /// cannot be selected or edited on its own.
    /// </summary>
    public interface ISubGroupNode : IGroupNode
    {
    }
}
