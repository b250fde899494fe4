using System.Windows.Input;

namespace Mirilix.Core.Utilities.Eventing
{
    /// <summary>
    /// A command the view models hand to the views.
    /// </summary>
    public interface IBBCommand : ICommand
    {
    }
}
