/*
 * Three placements for a tool strip: bottom, left or right.
 */
namespace Mac.Common.ToolStrip
{
    public enum ToolStripLocation
    {
        Bottom,
        Left,
        Right
    }
}
