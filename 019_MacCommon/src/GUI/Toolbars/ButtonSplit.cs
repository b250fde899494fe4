/*
 * A toolbar drop-down button split into a main part, which performs the click, and a drop-down
 * part, which opens the menu. DoMouseMove and DoMouseUp both test the pointer with
 * PointOverDropdown, which measures it against the image rectangle from this button's layout in
 * the parent bar. The last mouse-move result is kept in m_bMouseOverDropdown, and
 * DrawSelectionOutline reads it to choose which of its two outlines gets the highlight blue.
 */
using Mirilix.Foundation.Core.ButtonBar;
using Mirilix.Framework.Menu;
using Mirilix.Core.Graphics;
using CoreGraphics;
using Mac.Common.GUI.Toolbars;
using Mirilix.Apple.PDF;
using AppKit;

namespace Mac.Common.GUI.Toolbars
{
    public class ButtonSplit : ButtonDropDown
    {
        private bool m_bMouseOverDropdown;

        public ButtonSplit(string pKey, string pText, string pImage, IMenuWindow pMenu)
        : base(pKey, pText, pImage, pMenu)
        {
        }

        public ButtonSplit(string pKey, string pText, string pImage, ButtonBarDropDown pDropDown)
        : base(pKey, pText, pImage, pDropDown)
        {
        }
        /// <summary>
        /// A release over the drop-down part opens the menu even when the button is disabled;
        /// anywhere else, the click is performed only if Enabled.
        /// </summary>
        public override void DoMouseUp(BBPointF pLocation)
        {
            if (PointOverDropdown(pLocation))
                ProcessDropDown();
            else if (Enabled)
                PerformClick();
        }

        protected override void DrawSelectionOutline(CGContext pContext, BBRectangleF pButtonRect, BBRectangleF pImageRect)
        {
            if (Enabled)
            {
                if (m_bMouseOverDropdown)
                {
                    NSColor.LightGray.SetStroke();
                }
                else
                {
                    Constants.JUICY_BLUE.SetStroke();
                }
                pContext.StrokeRectWithWidth(pImageRect.ToRect(), 1.0f);
                // The colours swap for the second rectangle, so exactly one of the two outlines is
                // drawn in blue and the other in light grey.
                if (m_bMouseOverDropdown)
                {
                    Constants.JUICY_BLUE.SetStroke();
                }
                else
                {
                    NSColor.LightGray.SetStroke();
                }
                // The second outline starts 2 points right of the image and is the triangle width
                // plus the 7-point offset minus 1 wide; e.g. a triangle width of 10 gives a
                // 16-point-wide box.
                pContext.StrokeRectWithWidth(new CGRect(pImageRect.Right + 2.0f, pImageRect.Y, DropDownTriangleWidth + DropDownTriangleOffset - 1.0f, pImageRect.Height), 1.0f);
            }
        }

        protected override int DropDownTriangleOffset
        {
            get { return 7; }
        }

        private bool PointOverDropdown(BBPointF pLocation)
        {
            var bbr = m_oParent.ButtonBar.GetButtonBounds(this);
            
            BBRectangleF imageRect;
            BBRectangleF ddRect;
            BBRectangleF textRect;
            GetButtonLayout(bbr, out ddRect, out imageRect, out textRect);

            // Only X is tested: the drop-down part is the last DropDownTriangleWidth points of the
            // image rectangle, and a point exactly on that boundary still counts as the main part.
            return pLocation.X > imageRect.X + imageRect.Width - DropDownTriangleWidth;
        }
        
        /// <summary>
        /// Only records the hover state; nothing is redrawn here, so the outline colours change on
        /// the next draw.
        /// </summary>
        public override void DoMouseMove(BBPointF pLocation)
        {
            if(PointOverDropdown(pLocation))
            {
                m_bMouseOverDropdown = true;
            }
            else
            {
                m_bMouseOverDropdown = false;
            }
        }
    }
}
