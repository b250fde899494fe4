/*
 * Hosts the row of group tabs for a button bar, with a triangle toggle pinned to its right edge.
 * The toggle flips the bar's collapsed state through the delegate. The bar's collapse event then
 * makes the toggle redraw its triangle in the new direction. On each constraint pass the view
 * discards the constraints it added last time and hands the bar's groups to the shared layout
 * helper again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.Foundation.Core.ButtonBar;
using SelleTro.Framework;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using Mac.Common.Controls;
using Mirilix.PDF;
using Mirilix.Core.Application;
using MacUIControls;
namespace Mac.Common.GUI.Bar
{
    public class ButtonTabsView : BBViewLayerBacked
    {
        /// <summary>
        /// Held weakly, like the bar view's delegate, so this view doesn't keep its owner alive.
        /// </summary>
        private WeakReference<IButtonTabsViewDelegate> m_oDelegate;

        public IButtonTabsViewDelegate Delegate 
        {
            get
            {
                return WeakReferenceExtensions.GetTarget(m_oDelegate);
            }
            set
            {
                m_oDelegate = new WeakReference<IButtonTabsViewDelegate>(value);
            }
        }
        private List<NSLayoutConstraint> m_oConstraints;
        public ButtonTabsView(IButtonTabsViewDelegate pDelegate)
        {
            // The delegate has to be set before the toggle is built, because the button and both
            // handlers reach the bar through it.
            Delegate = pDelegate;
            m_oConstraints = new List<NSLayoutConstraint>();

            NSButton expandCollapseButton = new TriangleButton(Delegate);
            expandCollapseButton.TranslatesAutoresizingMaskIntoConstraints = false;
            expandCollapseButton.SetButtonType(NSButtonType.Toggle);
            expandCollapseButton.Bordered = false;
            expandCollapseButton.ImagePosition = NSCellImagePosition.ImageOnly;
            expandCollapseButton.Activated += delegate
            {
                // Clicking only flips the bar's state. The triangle redraw comes from the collapse
                // event below.
                Delegate.ButtonBar.ToggleCollapsed();
            };
            AddSubview(expandCollapseButton);
            Delegate.ButtonBar.OnBarCollapsed += delegate (bool collapsed)
            {
                expandCollapseButton.NeedsDisplay = true;
            };
            // The toggle is pinned to the right edge, spans the full height and is fixed at 40
            // wide.
            NSLayoutConstraint constraint = NSLayoutConstraint.Create(expandCollapseButton, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0);
            AddConstraint(constraint);
            ConstraintUtilities.ApplyEqualHeightConstraint(this, expandCollapseButton, this);
            ConstraintUtilities.SetComponentWidth(this, expandCollapseButton, 40);
        }

        public override void UpdateConstraints()
        {
            base.UpdateConstraints();

            // The previous pass's constraints are removed first so repeated passes don't stack
            // conflicting ones. The helper then refills the same list, and whatever it added is
            // installed.
            RemoveConstraints(m_oConstraints.ToArray());
            m_oConstraints.Clear();

            var layout = ConstraintUtilities.GetDefaultFacilitator<IButtonGroup>();
            layout.Parent = this;
            layout.Views = Delegate.ButtonBar.Groups;
            layout.Constraints = m_oConstraints;

            ConstraintUtilities.LayoutControlsLinearly<ButtonGroup, IButtonGroup>(layout);
            AddConstraints(m_oConstraints.ToArray());
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;
        }

        private void DrawTitle()
        {
            NSMutableParagraphStyle style = new NSMutableParagraphStyle();
            style.Alignment = NSTextAlignment.Center;
            NSColor titleColor = NSColor.White;
            NSFont font = NSFontManager.SharedFontManager.FontWithFamily("Avenir", 0, 5, 14);
            NSDictionary att = NSDictionary.FromObjectsAndKeys(
                new NSObject[] { font, titleColor, style },
                new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle });
            NSString str = new NSString("Revu");
            CGSize textSize = str.StringSize(att);
            // Centres the text vertically by offsetting it by half the leftover height, across the
            // full width.
            CGRect textRect = new CGRect(0, (Frame.Height - textSize.Height) / 2, Frame.Width, textSize.Height);
            str.DrawString(textRect, att);
        }

        class TriangleButton : NSButton
        {
            IButtonTabsViewDelegate _buttonBar;

            public TriangleButton(IButtonTabsViewDelegate pBar)
            {
                this._buttonBar = pBar;
            }

            public override void DrawRect(CGRect dirtyRect)
            {
                CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;
                context.SetFillColor(NSColor.White.CGColor);
                context.SetStrokeColor(NSColor.White.CGColor);
                // Draws a 12-wide, 6-tall triangle centred in the button. For a 40 by 20 frame,
                // the collapsed state uses (14,7), (20,13), (26,7). The expanded state mirrors it
                // as (14,13), (20,7), (26,13).
                int size = 12;
                int height = 6;
                if (_buttonBar.ButtonBar.Collapsed)
                {
                    context.MoveTo((this.Frame.Width - size) / 2, (Frame.Height - height) / 2);
                    context.AddLineToPoint(this.Frame.Width / 2, (Frame.Height + height) / 2);
                    context.AddLineToPoint(((Frame.Width + size) / 2), (Frame.Height - height) / 2);
                }
                else
                {
                    context.MoveTo((this.Frame.Width - size) / 2, (Frame.Height + height) / 2);
                    context.AddLineToPoint(this.Frame.Width / 2, (Frame.Height - height) / 2);
                    context.AddLineToPoint(((Frame.Width + size) / 2), (Frame.Height + height) / 2);
                }
                context.DrawPath(CGPathDrawingMode.FillStroke);

            }
        }

        /// <summary>
        /// Gives the tabs view and its toggle access to the bar whose groups and collapsed state
        /// they show.
        /// </summary>
        public interface IButtonTabsViewDelegate
        {
            IButtonBar ButtonBar 
            {
                get;
            }
        }
    }
}
