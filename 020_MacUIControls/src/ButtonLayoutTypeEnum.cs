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
        RightToLeft,
        /// <summary>
        /// Buttons of equal width, placed from the left.
        /// </summary>
        EqualWidths,
        /// <summary>
        /// Buttons placed from the left along the bottom of their container.
        /// </summary>
        BottomAligned,
        /// <summary>
        /// Other names the dialogs use for the layouts above.
        /// </summary>
        Center = Centered,
        Left = LeftToRight,
        Right = RightToLeft,
        RightBottom = RightToLeft,
        DialogFooterRight = RightToLeft
    }
}
