/*
 * Builds a BBPanel whose content view holds a thin-divider NSSplitView inset 20 points from each
 * side. Subclasses fill it through protected helpers: they add section views at fixed heights and
 * create checkmark controls attached to a chosen parent. They then chain each control under the
 * one above and give it a left offset and fixed width. The split view is created in the
 * constructor, so the helpers work only once base construction is done.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using Foundation;
using PlatformCommon;

namespace Mac.Common
{
    public class SplitViewDialog : BBPanel
    {
        public SplitViewDialog(string pTitle) : base(pTitle)
        {
            SplitView = new NSSplitView()
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                DividerStyle = NSSplitViewDividerStyle.Thin
            };

            ContentView.AddSubview(SplitView);
            SetHorizontalInsets(ContentView, SplitView, 20);
        }


        protected override bool HasDefaultsButton => false;

        protected NSSplitView SplitView { get; set; }



        protected void AddSectionView(NSView pView, int pHeight)
        {
            SplitView.AddSubview(pView);
            ConstraintUtilities.SetComponentHeight(SplitView, pView, pHeight);
        }

        protected CheckmarkLabelView AddNewCheckmarkControl(NSView pParent, string pLabel, bool pState, EventHandler pHandler)
        {
            var items = new CheckmarkLabelView(pLabel, pState, pHandler, new NativeControlFactory())
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };

            pParent.AddSubview(items);
            return items;
        }

        protected void AddTopConstraint(NSView pParent, NSView pView, NSView pViewAbove, int pDistance)
        {
            // The view's top equals the bottom of pViewAbove plus pDistance, which stacks controls
            // downward.
            var newView = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pViewAbove, NSLayoutAttribute.Bottom, 1, pDistance);
            pParent.AddConstraint(newView);
        }

        protected void LayoutComponent(NSView pParent, int pLeft, int pLength, string pName, NSView pView)
        {
            var viewsDictionary = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { pView }, new NSString[] { new NSString(pName) });
            // Example: left 10, length 200 and name "box" build "|-10-[box(==200)]|". This pins
            // the view 10 from the leading edge with width 200, flush to the trailing edge, which
            // fixes the parent's width at 210.
            NSLayoutConstraint[] layoutArray = NSLayoutConstraint.FromVisualFormat("|-" + pLeft + "-[" + pName + "(==" + pLength + ")]|", NSLayoutFormatOptions.None, null, viewsDictionary);
            pParent.AddConstraints(layoutArray);
        }

        private void SetHorizontalInsets(NSView pParent, NSView pChild, int pDistance)
        {
            var leftInset = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Left, 1, pDistance);
            pParent.AddConstraint(leftInset);

            // The right constant is negative because it is measured from the parent's right edge
            // inward. With 20, the child spans the parent's width minus 40.
            var rightInset = NSLayoutConstraint.Create(pChild, NSLayoutAttribute.Right, NSLayoutRelation.Equal, pParent, NSLayoutAttribute.Right, 1, -pDistance);
            pParent.AddConstraint(rightInset);
        }

    }
}
