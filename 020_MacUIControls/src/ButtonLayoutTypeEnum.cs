using AppKit;
using System.Runtime.CompilerServices;

namespace MacUIControls
{
    /// <summary>
    /// Specifies the layout of a set of buttons in a container.
    /// </summary>
    public enum ButtonLayoutTypeEnum
    {
        /// <summary>
        /// Buttons are centered.
        /// </summary>
        Centered = 0,
        /// <summary>
        /// Buttons are left-aligned. The first button is on the left.
        /// </summary>
        LeftToRight,
        /// <summary>
        /// Buttons are right-aligned. The first button is on the right.
        /// </summary>
        RightToLeft
    }
}
