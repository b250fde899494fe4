/*
 * Holds the button groups shown in a bar, tracks which one is active, and computes the horizontal
 * geometry that the bar's view uses for hit testing, tooltips and painting. Buttons of the active
 * group sit left to right, starting BAR_BORDER_PADDING in from the left. Each one takes its own
 * width plus twice the spacing that GetButtonSpacing returns. Changing the active group or the
 * collapsed flag raises an event and then marks the affected views for redraw. The view it creates
 * calls back into this object through its delegate interface for the group, the spacing and hit
 * results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Foundation.Core.ButtonBar;
using Mirilix.Foundation.Core.Features;
using IEvents = Mirilix.PDF.IEvents;
using MacUIControls;
using Mac.Common.Controls;
using Mac.Common.GUI.Toolbars;

using Mirilix.Core.Graphics;

namespace Mac.Common.GUI.Bar
{
    /// <summary>
    /// Acts as controller of the ButtonBarView it creates in its constructor and as that view's
    /// delegate, so the view and this object call each other.
    /// </summary>
    public class ButtonBar : BBViewController, IButtonBar, ButtonBarView.IButtonBarViewDelegate
    {
        /// <summary>
        /// Left and right inset, in points. The first button starts at this x, and the usable row
        /// width is the frame width minus twice this value.
        /// </summary>
        internal static int BAR_BORDER_PADDING = 15;
        internal static int TAB_V_PADDING = 4;
        internal static int TAB_H_PADDING = 20;
        internal static int BUTTON_V_PADDING = 14;
        internal static int TEXT_V_PADDING_TOP = 4;
        internal static int TEXT_V_PADDING_BOTTOM = 2;
        /// <summary>
        /// Preferred gap on each side of a button, so neighbouring buttons are normally 20 apart.
        /// GetButtonSpacing shrinks it when the row would overflow.
        /// </summary>
        internal static int BUTTON_H_PADDING = 10;
        internal static int TEXT_H_PADDING = 2;

        public bool Collapsed { get; private set; }
        private List<IButtonGroup> m_oGroups;
        public ButtonBarView BarView
        {
            get
            {
                return (ButtonBarView) View;
            }
        }


        private int m_iPreferredTabRowHeight;
        public int PreferredTabRowHeight
        {
            get
            {
                return m_iPreferredTabRowHeight;
            }
        }

        private int m_iPreferredHeight;

        private int m_iTextHeight;
        private int m_iImageHeight;

        /// <summary>
        /// While set, GetButtonFromPoint and GetButtonBounds report no button.
        /// </summary>
        private bool m_bSpacerMode = false;

        private NSFont m_oSmallFont;
        public NSFont FontSmall
        {
            get
            {
                return m_oSmallFont;
            }
        }

        public bool ShowText { get; set; }

        public int ImageHeight
        {
            get
            {
                return m_iImageHeight;
            }
            private set
            {
                m_iImageHeight = value;
            }
        }

        /// <summary>
        /// Cleared whenever the active group changes.
        /// </summary>
        private IButtonItem m_oHotButton = null;

        private ButtonGroup m_oActive;

        public int PreferredHeight
        {
            get
            {
                return m_iPreferredHeight;
            }
        }
        public IButtonGroup Active
        {
            get
            {
                return m_oActive;
            }
            set
            {
                // Assigning the group that is already active does nothing, so no event fires and
                // nothing is redrawn.
                if (m_oActive != value)
                {
                    if (OnBeforeGroupActivate != null)
                    {
                        // Listeners run before the switch and receive the incoming group. A value
                        // that isn't a ButtonGroup reaches them as null and is also stored as
                        // null.
                        OnBeforeGroupActivate.Invoke(value as ButtonGroup);
                    }
                    // The outgoing group is kept so its view can be redrawn in its inactive state
                    // after the layout has been refreshed.
                    NSView old = m_oActive;
                    m_oActive = value as ButtonGroup;
                    m_oHotButton = null;
                    UpdateLayout();
                    if (old != null)
                    {
                        old.NeedsDisplay = true;
                    }
                    // Tooltip rectangles follow the active group's buttons, so they are rebuilt
                    // after every switch.
                    BarView.UpdateTooltips();
                    View.NeedsDisplay = true;
                }
            }
        }
        public IButtonGroup ActiveGroup
        {
            get
            {
                return Active;
            }
        }

        public List<IButtonGroup> Groups
        {
            get
            {
                return m_oGroups;
            }
        }

        public ButtonBar()
        {
            View = new ButtonBarView();
            BarView.Delegate = this;
            m_oGroups = new List<IButtonGroup>();

            m_oSmallFont = NSFont.SystemFontOfSize(9);
            ShowText = true;
            m_iPreferredTabRowHeight = 23;
            m_iImageHeight = 32;
            // The text height is measured once with the 9-point font, so later changes to ShowText
            // don't alter the preferred height.
            m_iTextHeight = (int)TextRenderingUtilities.MeasureText("Test", m_oSmallFont).Height;
            // With an image of 32, button padding of 14 above and below, and text padding of 4
            // plus 2, the preferred height is the measured text height plus 66.
            m_iPreferredHeight = m_iTextHeight + m_iImageHeight + BUTTON_V_PADDING * 2 + TEXT_V_PADDING_TOP + TEXT_V_PADDING_BOTTOM;
        }

        public IButtonGroup AddGroup(string pKey, string pTitle)
        {
            ButtonGroup oGroup = new ButtonGroup(pKey, this, pTitle);
            m_oGroups.Add(oGroup);
            // The first group added becomes active. Later additions leave the selection unchanged.
            if (m_oActive == null)
            {
                Active = oGroup;
            }
            return oGroup;
        }

        public IButtonGroup FirstOrDefaultGroup()
        {
            return m_oGroups.FirstOrDefault();
        }

        internal void UpdateLayout()
        {
            BarView.UpdateLayout();
        }

        public IButtonItem GetButtonFromPoint(BBPointF pLocation)
        {
            return GetButtonFromPoint(pLocation.X, pLocation.Y);
        }

        public IButtonItem GetButtonFromPoint(float pX, float pY)
        {
            ButtonGroup activeGroup = m_oActive;
            if (activeGroup == null) { return null; }
            if (m_bSpacerMode) { return null; }
            // Points above or below the view hit nothing.
            if (pY < 0 || pY > View.Frame.Height) { return null; }

            float spacing = GetButtonSpacing(activeGroup);
            float x = BAR_BORDER_PADDING;
            // Only the right edge of each slot is compared, so any x before the first slot ends,
            // including the border padding, maps to the first button. For example, with spacing 8
            // and buttons 80 wide, slots end at 111, 207 and so on, so x = 150 returns the second
            // button.
            foreach (AButtonItem button in activeGroup)
            {
                BBSizeF size = button.Size;
                if (pX < x + size.Width + spacing * 2)
                {
                    return button;
                }
                x += size.Width;
                x += spacing * 2;
            }

            return null;
        }

        /// <summary>
        /// Returns the per-side gap. It is BUTTON_H_PADDING unless the buttons plus their gaps
        /// would overflow the padded row, in which case the leftover width is shared out.
        /// </summary>
        public int GetButtonSpacing(IButtonGroup pGroup)
        {
            int spacing = BUTTON_H_PADDING;
            int width = 0;
            int count = 0;
            if (pGroup != null)
            {
                count = pGroup.Count;
                foreach (IButtonItem button in pGroup)
                {
                    width += (int)button.Size.Width;
                }
            }
            int parentWidth = (int)View.Frame.Width - BAR_BORDER_PADDING * 2;
            int spacingWidth = (count - 1) * spacing * 2;
            // Example: frame 400 gives a row of 370. Four 80-wide buttons take 320, and 3 × 10 × 2
            // = 60 of gaps makes 380, which is too wide. The gaps shrink to 50, and 50 / 6 = 8 by
            // integer division.
            if (count > 1 && spacingWidth + width > parentWidth)
            {
                spacingWidth = parentWidth - width;
                spacing = spacingWidth / ((count - 1) * 2);
            }
            // The floor of 2 holds even when the buttons alone overflow, so the row can still run
            // past the right edge.
            if (spacing < 2) { spacing = 2; }
            return spacing;
        }

        /// <summary>
        /// Returns the slot at y 0, with the button's height and a width that includes the spacing
        /// on both sides. Returns Empty in spacer mode or when the item isn't found in its parent
        /// group.
        /// </summary>
        public BBRectangleF GetButtonBounds(IButtonItem pButtonItem)
        {
            if (!m_bSpacerMode)
            {
                ButtonGroup activeGroup = pButtonItem.Parent as ButtonGroup;
                if (activeGroup.Contains(pButtonItem))
                {
                    float spacing = GetButtonSpacing(activeGroup);
                    float x = BAR_BORDER_PADDING;
                    foreach (AButtonItem button in activeGroup)
                    {
                        BBSizeF size = button.Size;
                        if (button == pButtonItem)
                        {
                            return new BBRectangleF(x, 0, size.Width + spacing * 2, size.Height);
                        }
                        x += size.Width;
                        x += spacing * 2;
                    }
                }
            }

            return BBRectangleF.Empty;
        }

        /// <summary>
        /// Yields groups in the order they were added.
        /// </summary>
        public IEnumerator<IButtonGroup> GetEnumerator()
        {
            foreach (IButtonGroup bg in m_oGroups)
            {
                yield return bg;
            }
        }
        /// <summary>
        /// The non-generic form that IEnumerable requires, yielding the same sequence.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() 
            /* explicit implementation */
        {
            foreach (IButtonGroup bg in m_oGroups)
            {
                yield return bg;
            }
        }

        public event ButtonGroup.ButtonGroupHandler OnBeforeGroupActivate;

        public void ToggleCollapsed()
        {
            // Every group view is marked for redraw so it reflects the new state. The event is
            // raised last, after the flag has already changed.
            Collapsed = !Collapsed;
            foreach (var oGroup in Groups)
            {
                (oGroup as ButtonGroup).NeedsDisplay = true;
            }

            if (OnBarCollapsed != null)
            {
                OnBarCollapsed.Invoke(Collapsed);
            }
        }
        /// <summary>
        /// Carries the new collapsed value. ButtonTabsView listens to it to redraw its triangle.
        /// </summary>
        public event Mirilix.PDF.HandlerBool OnBarCollapsed;

        public delegate void ButtonBarHandler(ButtonBar pButtonBar);

    }
}
