namespace Mirilix.Core.Utilities.GUI
{
    /// <summary>
    /// A platform window, passed to the shared dialogs as their owner.
    /// </summary>
    public interface IWindow
    {
    }
}
