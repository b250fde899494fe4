namespace Mirilix.Core.Utilities.GUI
{
    /// <summary>
    /// A platform control, passed to the shared dialogs as an owner or help anchor.
    /// </summary>
    public interface IControl
    {
    }
}
