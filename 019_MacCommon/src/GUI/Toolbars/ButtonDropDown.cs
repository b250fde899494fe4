/*
 * A toolbar button that opens a drop-down menu instead of running an action, and optionally paints
 * a small arrow beside its image. The button registers itself as the menu's delegate. Executing
 * the button toggles the menu through ProcessDropDown, which shows or dismisses it based on the
 * m_bEnabled flag. DidDismissMenu clears that flag when the menu closes. Whether the button is
 * enabled comes from its own feature if one exists, otherwise from any sub item whose feature is
 * enabled.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;

using Mirilix.Core.Graphics;
using Mirilix.Framework.Menu;
using Mirilix.Types.Core;
using Mirilix.PDF.Controller;
using Mirilix.Apple.PDF;

using Mac.Common.Util;
using Mac.Common.GUI.Bar;
using Mirilix.Core.Utilities;

namespace Mac.Common.GUI.Toolbars
{
    public class ButtonDropDown : ButtonNormal, IMenuDelegate
    {
        /// <summary>
        /// Raised just before the menu is shown, so listeners can adjust the items first.
        /// </summary>
        public event Action<ButtonDropDown> OnBeforeDropdown;
        public bool ShowDropDownArrow { get; set; }

        public IMenuWindow DropDown { get { return m_oDropDown; } }

        /// <summary>
        /// With an image 24 wide and the arrow shown, the width is 24 + 4 + 5 = 33; without the
        /// arrow it is 24.
        /// </summary>
        public override int ButtonBasedWidth
        {
            get
            {
                int dropDownWidth = ShowDropDownArrow ? DropDownTriangleOffset + DropDownTriangleWidth : 0;
                return (int)ImageSize.Width + dropDownWidth;
            }
        }

        protected virtual int DropDownTriangleWidth { get { return 5; } }
        protected virtual int DropDownTriangleOffset { get { return 4; } }

        #region Construction

        public ButtonDropDown(string pKey, string pText, string pImage, IMenuWindow pMenu) : base(pKey, pText, pImage)
        {
            // If no menu is passed, one is created through the factory, so m_oDropDown is set
            // before the delegate is assigned below.
            if ((m_oDropDown = pMenu) == null)
            {
                m_oDropDown = Mirilix.Framework.Redline.Factory.GetMenuWindow(string.Empty);
            }

            // Registering as delegate is what lets DidDismissMenu reset the open flag.
            m_oDropDown.BBMenu.Delegate = this;

            ShowDropDownArrow = true;
        }

        #endregion

        #region Member Variables

        private IMenuWindow m_oDropDown;
        /// <summary>
        /// True while a non-native drop-down is shown; ProcessDropDown uses it to choose between
        /// showing and dismissing.
        /// </summary>
        private bool m_bEnabled;
        #endregion

        public override bool Enabled
        {
            get
            {
                // A feature registered under the button's own key decides alone, even if some sub
                // items are enabled.
                Mirilix.PDF.Framework.User.AFeature feature = Application.AApplicationMac.Core.FeatureManager[Key];
                if (feature != null)
                    return feature.Enabled;

                foreach (IMenuItem subItem in m_oDropDown.BBMenu.SubItems)
                {
                    feature = subItem.Feature as Mirilix.PDF.Framework.User.AFeature;

                    if (feature != null && feature.Enabled)
                        return true;
                }

                // Also reached when the menu has no sub items.
                return false;
            }
        }

        public override bool Toggled
        {
            get
            {
                // A drop-down button never shows as toggled.
                return false;
            }
        }

        protected override void DoExecute(AButtonItem.ExecuteModeEnum pMode)
        {
            ProcessDropDown();
        }

		internal override void Paint(CGContext pGraphics, BBRectangleF pDirtyRect, bool pActive)
		{
			base.Paint(pGraphics, pDirtyRect, pActive);

			if (ShowDropDownArrow)
			{
				// Get bounds.
				BBRectangleF dropDownBounds, imageBounds, textBounds;
				GetButtonLayout(pDirtyRect, out dropDownBounds, out imageBounds, out textBounds);

				// Draw triange, around bounds MinX and center.
				NSColor.White.SetFill();
				NSColor.White.SetStroke(); 

                // For imageBounds at Y 0 with height 20, the tip is at Y 0 + 10 + 1 - 5 = 6,
                // placed 4 points right of the image.
                BBPointF tip = new BBPointF(imageBounds.Right + DropDownTriangleOffset,
				                            imageBounds.Y + imageBounds.Height / 2f + 1 - DropDownTriangleWidth);

				pGraphics.MoveTo(tip.X, tip.Y);
                // The base corners sit 5 points from the tip and 5 / 2 + 1 = 3 points to either
                // side, using integer division.
                pGraphics.AddLineToPoint(tip.X + DropDownTriangleWidth / 2 + 1, tip.Y + DropDownTriangleWidth);
                pGraphics.AddLineToPoint(tip.X - DropDownTriangleWidth / 2 - 1, tip.Y + DropDownTriangleWidth);
				pGraphics.AddLineToPoint(tip.X, tip.Y);
				pGraphics.FillPath();
			}
        }

        /// <summary>
        /// Builds a path that steps one point per iteration away from pTip, so pLength steps give a
        /// diagonal of pLength points. Left steps +1 in both X and Y, and Down steps +1 in X and -1
        /// in Y; any other direction adds no path. Antialiasing is switched on for the drawing and
        /// left off afterwards.
        /// </summary>
        public static void DrawTriangle(CGContext pGraphics, NSColor pColor, TriangleDirectionEnu pDirection, CGPoint pTip, int pLength)
        {
            pGraphics.SetShouldAntialias(true);

            switch (pDirection)
            {
                case TriangleDirectionEnu.Left:
                    pGraphics.MoveTo(pTip.X, pTip.Y);

                    for (int i = 0; i < pLength; i++)
                    {
                        pGraphics.AddLineToPoint(pTip.X + i, pTip.Y + i);
                    }
                    break;

                case TriangleDirectionEnu.Down:
                    pGraphics.MoveTo(pTip.X, pTip.Y);

                    for (int i = 0; i < pLength; i++)
                    {
                        pGraphics.AddLineToPoint(pTip.X + i, pTip.Y - i);
                    }
                    break;
            }

            pColor.SetStroke();
            pColor.SetFill();
            pGraphics.StrokePath();
            pGraphics.FillPath();

            pGraphics.SetShouldAntialias(false);
        }

        #region Legacy Menu Drawing
        /// <summary>
        /// When the menu is closed, this raises OnBeforeDropdown, converts the button bounds into
        /// window coordinates and shows the menu there. When the menu is open, it dismisses it
        /// instead, and the flag is then cleared by DidDismissMenu.
        /// </summary>
        protected void ProcessDropDown()
        {
            if (!m_bEnabled)
            {
                if (OnBeforeDropdown != null)
                    OnBeforeDropdown.Invoke(this);

                BBRectangleF buttonBounds = Parent.ButtonBar.GetButtonBounds(this);

                // Get the layout of the button.
                BBRectangleF dropCaretRect, imageRect, textRect;
                GetButtonLayout(buttonBounds, out dropCaretRect, out imageRect, out textRect);

                // Convert the button bounds from ButtonBar Coordinates to View Coordinates
                var buttonBar = Parent.ButtonBar as ButtonBar;

                CGRect rect;
                CGRect size;
                ConvertUtilities.ConvertToWindowRect(buttonBounds.ToRect(), buttonBar.BarView, out rect, out size);
                var screenRect = rect.ToBBRectF();

                // Before a NativeMenu opens, each item's Toggled state is copied from its
                // feature's Selected value.
                if (m_oDropDown is NativeMenu)
                {
                    foreach (IMenuItem subItem in m_oDropDown.BBMenu.SubItems)
                    {
                        if (subItem.Feature != null)
                            subItem.Toggled = subItem.Feature.Selected;
                    }                    

                    m_oDropDown.BBMenu.Show(new BBRectangleF(screenRect.X, screenRect.Y, (float)size.Width, (float)size.Height), buttonBar.BarView);
                    // The flag stays false after showing a native menu, so the next execute shows
                    // it again rather than dismissing.
                    m_bEnabled = false;
                }
                else
                {
                    m_oDropDown.BBMenu.Show(screenRect, size.Location);
                    // This branch is only reached with the flag false, so it becomes true.
                    m_bEnabled = !m_bEnabled;
                }
            }
            else
            {
                m_oDropDown.BBMenu.Dismiss();		
            }
        }

        /// <summary>
        /// Clearing the flag lets the next execute open the menu again.
        /// </summary>
        public void DidDismissMenu() 
        {
            m_bEnabled = false;
        }
        #endregion
    }
}
