/*
 * Abstract base for selectable style items: it extends a line style, declares a handler delegate
 * that takes an item, and leaves drawing into a rectangle to subclasses.
 */
using Mirilix.PDF.PDFGraphics.Line;
using Mirilix.Core.Graphics;

namespace Mirilix.IOS.Common.SelectionItems
{
    public abstract class AStyleItem : ALineStyle
    {
        #region delegates

        public delegate void StyleItemHandler(AStyleItem pItem);

        #endregion

        #region constructor

        public AStyleItem()
        {
        }

        #endregion

        #region abstract methods

        public abstract void DrawItem(BBRectangleF pRect);

        #endregion
    }
}
