/*
 * Dock positions, where None marks no side and takes the default value three.
 */
namespace Mac.Common.Dock
{
    public enum DockSideEnu
    {
        Left,
        Right,
        Bottom,
        None
    }
}
