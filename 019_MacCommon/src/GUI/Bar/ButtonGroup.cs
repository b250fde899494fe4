/*
 * ButtonGroup is an AppKit control that serves as one tab of a button bar and holds an ordered
 * list of button items, making itself the parent of each item added or inserted. Its width is
 * fixed in the constructor from the measured title. A mouse-up makes it the bar's active group
 * and, when the bar is collapsed, shows the bar in a transient popover anchored to this tab.
 * Tracking-area enter and exit events toggle a hover flag that DrawRect uses, together with the
 * bar's active group, to pick the background and title colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Foundation.Core.ButtonBar;
using MacUIControls;

namespace Mac.Common.GUI.Bar
{
    /// <summary>
    /// ButtonGroup
    /// </summary>
    public class ButtonGroup : AppKit.NSControl, IButtonGroup
    {
        /// <summary>
        /// Vertical shift, in points, applied to the popover's anchor rectangle in MouseUp.
        /// </summary>
        public const int POPOVER_OFFSET = 13;

        private IButtonBar m_oButtonBar;
        private string m_sKey;
        private string m_sTitle;
        private List<IButtonItem> m_oButtons;
        private CoreGraphics.CGSize m_oTabSize;

        public delegate void ButtonGroupHandler(ButtonGroup pGroup);

        public ButtonGroup (string pKey, IButtonBar pButtonBar, string pTitle)
        {
            m_sKey = pKey;
            m_oButtonBar = pButtonBar;
            m_sTitle = pTitle;
            m_oButtons = new List<IButtonItem>();
            m_bVisible = true;

            Foundation.NSString tabString = new Foundation.NSString(m_sTitle);
            // The width is the title's text width (measured with no attributes and truncated to
            // int) plus padding on both sides; for example, a measured 57.8 with a padding of 10
            // gives 57 + 20 = 77. The height comes from the bar, so m_oButtonBar must be assigned
            // before this line.
            m_oTabSize = new CoreGraphics.CGSize((int)tabString.StringSize(new Foundation.NSDictionary()).Width + 2 * Mac.Common.GUI.Bar.ButtonBar.TAB_H_PADDING, m_oButtonBar.PreferredTabRowHeight);
            // Only the width changes here; the frame's current X, Y and height are kept.
            Frame = new CoreGraphics.CGRect(x: Frame.X, y: Frame.Y, width: m_oTabSize.Width, height: Frame.Height);
            // InVisibleRect makes the tracking area follow the visible rect, so the Bounds passed
            // below do not limit it later. ActiveAlways delivers events even when the window is
            // not key.
            NSTrackingAreaOptions options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;
            NSTrackingArea addTrackingArea = new NSTrackingArea(Bounds, options, this, new Foundation.NSDictionary());
            AddTrackingArea(addTrackingArea);

        }
        #region Properties

        public string Key => m_sKey;

        public IButtonBar ButtonBar 
        { 
            get {
                return m_oButtonBar;
            }
            internal set {
                m_oButtonBar = value;
            }
        }

        public Mirilix.Core.Graphics.BBSize TabSize => m_oTabSize.ToBBSize();

        public string Title => m_sTitle;

        bool m_bVisible;
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
            }
        }
        #endregion

        #region Addition

        public IButtonItem Add(IButtonItem pButtonItem)
        {
            m_oButtons.Add(pButtonItem);
            // Returns the same item so that a caller can keep a typed reference after adding it.
            pButtonItem.AttachParent(this);
            return pButtonItem;
        }
      
        public void AddRange(params IButtonItem[] pButtonItems)
        {
            // The whole array is added first, then each item is attached, so the list order
            // matches the array order.
            m_oButtons.AddRange(pButtonItems);
            foreach(IButtonItem btn in pButtonItems)
            {
                btn.AttachParent(this);
            }
        }

        public void Insert(int pIndex, IButtonItem pButtonItem)
        {
            // pIndex follows List.Insert rules: it may equal Count to append, and any other
            // out-of-range value throws.
            m_oButtons.Insert(pIndex, pButtonItem);
            pButtonItem.AttachParent(this);
        }

        public void InsertRange(int pIndex, params IButtonItem[] pButtonItems)
        {
            m_oButtons.InsertRange(pIndex, pButtonItems);
            foreach(IButtonItem btn in pButtonItems)
            {
                btn.AttachParent(this);
            }
        }

        public void RemoveAt(int pIndex)
        {
            m_oButtons.RemoveAt(pIndex);
        }

        #endregion

        #region List Methods

        public int Count => m_oButtons.Count;

        public IButtonItem this[int pIndex]
        {
            get { return m_oButtons[pIndex]; }
        }

        public IButtonItem this[string pKey]
        {
            // Returns the first item whose Key matches, or null if none does.
            get { return m_oButtons.Find(btn => { return (btn.Key == pKey); }); }
        }

        public int IndexOf(IButtonItem pButtonItem)
        {
            return m_oButtons.IndexOf(pButtonItem);
        }

        public IButtonItem FirstOrDefault()
        {
            return m_oButtons.FirstOrDefault();
        }

        #endregion

        #region IEnumerable

        public IEnumerator<IButtonItem> GetEnumerator()
        {
            foreach (IButtonItem btn in m_oButtons)
            {
                yield return btn;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (IButtonItem btn in m_oButtons)
            {
                yield return btn;
            }
        }

        #endregion

        public override void MouseUp(NSEvent theEvent)
        {
            // MouseUp relies on ButtonBar being the concrete Mac ButtonBar, because it reads
            // Collapsed and hands the bar to the popover.
            Mac.Common.GUI.Bar.ButtonBar bar = this.ButtonBar as Mac.Common.GUI.Bar.ButtonBar;

            // The group is made active before the popover opens, so the redraw requested at the
            // end shows the new state.
            bar.Active = this;

            if (bar.Collapsed)
            {
                var popover = new NSPopover();
                popover.Behavior = NSPopoverBehavior.Transient;
                popover.Appearance = NSPopoverAppearance.HUD;
                // The bar itself is the popover's content, sized to the window content view's
                // width and a fixed height of 50.
                popover.ContentViewController = bar;
                popover.ContentSize = new CoreGraphics.CGSize(Window.ContentView.Frame.Width, 50);

                // The anchor is this control's Bounds shifted by POPOVER_OFFSET along Y, keeping
                // the same size.
                var viewAtPoint = new CoreGraphics.CGRect(
                    x: Bounds.X,
                    y: Bounds.Y + (nfloat) POPOVER_OFFSET,
                    width: Bounds.Width,
                    height: Bounds.Height);

                popover.Show(viewAtPoint, this, NSRectEdge.MinYEdge);
            }

            NeedsDisplay = true;
        }

        bool m_bMouseOver;
        public override void MouseEntered(NSEvent theEvent)
        {
            m_bMouseOver = true;
            NeedsDisplay = true;
        }

        public override void MouseExited(NSEvent theEvent)
        {
            m_bMouseOver = false;
            NeedsDisplay = true;
        }

        public override void DrawRect(CoreGraphics.CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            var bar = this.ButtonBar as Mac.Common.GUI.Bar.ButtonBar;
            CoreGraphics.CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

            // Antialiasing is off for the rectangle fill and switched back on before drawing the
            // text.
            context.SetShouldAntialias(false);

            // The dark grey background appears only for the active group of an expanded bar, so a
            // collapsed bar draws every tab black.
            if (this.ButtonBar.Active == this && !bar.Collapsed)
            {
                context.SetFillColor(Mac.Common.Util.CommonUtilities.GetCGColor(Constants.DARK_GREY));
                context.FillRect(dirtyRect);
            }
            else
            {
                context.SetFillColor(Mac.Common.Util.CommonUtilities.GetCGColor(NSColor.Black));
                context.FillRect(dirtyRect);
            }

            context.SetShouldAntialias(true);

            NSFont font = NSFontManager.SharedFontManager.FontWithFamily("Avenir", 0, 5, 13);

            Foundation.NSString titleString = new Foundation.NSString(Title);
            CoreGraphics.CGSize titleSize = TextRenderingUtilities.MeasureText(Title, font);
            Foundation.NSDictionary attribs = null;
            // The hover color applies only to tabs that are not active; the active tab keeps white
            // text even under the mouse.
            if (ButtonBar.Active != this && m_bMouseOver)
            {
                attribs = Foundation.NSDictionary.FromObjectsAndKeys(new object[]{Constants.JUICY_BLUE, font},
                                                               new object[]{NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.Font});
            }
            else
            {
                attribs = Foundation.NSDictionary.FromObjectsAndKeys(new object[]{
                                                                         NSColor.White,
                                                                         font}, 
                                                               new object[]{NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.Font});
            }
            // The title is centered using Frame's width and height; for example, a 120-wide frame
            // and a 40-wide title put the text at x = 40.
            titleString.DrawString(new CoreGraphics.CGRect(
                (Frame.Width - titleSize.Width) / 2,
                (Frame.Height - titleSize.Height) / 2, 
                titleSize.Width, titleSize.Height), attribs);
        }
    }
}
