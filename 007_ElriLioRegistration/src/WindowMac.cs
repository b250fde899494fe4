/*
 * Implements IWindow and IControl with no members of its own.
 */
namespace ElriLio.Registration
{
    using Mirilix.Core.Utilities.GUI;

    public class WindowMac : IWindow, IControl
    {
        public WindowMac()
        {
        }
    }
}
