/*
 * Adds visual-format constraints that stretch one view across the full width, the full height, or
 * both, of its superview, and attaches them to the given parent view.
 */
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
    public static class ConstraintUtilities
    {
        static ConstraintUtilities()
        {
                     
        }

        /// <summary>
        /// This covers both axes, so pParent gets four edge constraints.
        /// </summary>
        public static void ApplyFillConstraint(NSView pParent, NSView pLeft, NSView pRight)
        {
            ApplyHorizontalFillConstraint(pParent, pLeft, pRight);
            ApplyVerticalFillConstraint(pParent, pLeft, pRight);
        }

        public static void ApplyHorizontalFillConstraint(NSView pParent, NSView pLeft, NSView pRight)
        {
            // Only Child (pLeft) appears in the format, and the | edges mean Child's superview, so
            // pLeft must already be in a view hierarchy. The Parent entry is never referenced.
            var dictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { pRight, pLeft}, new NSString[] { new NSString("Parent"), new NSString("Child") });

            string constraintDescription = "|[Child]|"; //Makes it fill horizontally in Parent
            var constraints = NSLayoutConstraint.FromVisualFormat(constraintDescription, NSLayoutFormatOptions.None, new NSDictionary(), dictionary);
            pParent.AddConstraints(constraints);
        }

        public static void ApplyVerticalFillConstraint(NSView pParent, NSView pLeft, NSView pRight)
        {
            var dictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { pRight, pLeft }, new NSString[] { new NSString("Parent"), new NSString("Child") });

            string constraintDescription = "V:|[Child]|"; //Makes it fill vertically in Parent
            var constraints = NSLayoutConstraint.FromVisualFormat(constraintDescription, NSLayoutFormatOptions.None, new NSDictionary(), dictionary);
            pParent.AddConstraints(constraints);
        }

    }
}
