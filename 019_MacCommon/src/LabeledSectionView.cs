using AppKit;
using Foundation;
using MacUIControls;

namespace Mac.Common
{
    /// <summary>
    /// This class provides a basic labeled component that can be dropped into any NSView to provide a
    /// basic method for grouping controls/content in a View.   The view passed to this class will be offset from the
    /// passed label by the offset value.
    /// </summary>
    public class LabeledSectionView : NSView
    {
        #region Private Members
        private BBLabel _sectionLabel;
        private NSView _sectionView;
        private int _labelTop;
        private int _labelRight;
        private int _viewWidth;
        private int _viewTopOffset;
        private string _viewName;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Mac.Common.LabeledSectionView"/> class.  This may be used for any simply
        /// labeled view section.
        /// <para>The view passed as a parameter will be inset from  the label by the constant LABEL_VIEW_DISTANCE.</para>
        /// <para>Provide a view with NSLayoutConstraints unset.</para>
        /// </summary>
        /// <param name="pLabel">The string to use for the label</param>
        /// <param name="pView">The view to inset from the passed label.  Provide a view with NSLayoutConstraints unset.</param>
        /// <param name="pLabelTop">The top position of the label from the top of the enclosing view</param>
        /// <param name="pLabelRight">The right justification of the label from the right justification of the enclosing view.</param>
        /// <param name="pViewTopOffset">The offset from the bottom of the label to the pViewView upper position.</param>
        /// <param name="pViewWidth">The width of the view</param>
        public LabeledSectionView (string pLabel, NSView pView, int pLabelTop, int pLabelRight, int pViewTopOffset, int pViewWidth, string pName) : base()
        {
            _sectionView = pView;
            // A colon is always appended, so callers pass the label text without one.
            _sectionLabel = new BBLabel(pLabel + ":");
            _labelTop = pLabelTop;
            _labelRight = pLabelRight;
            _viewWidth = pViewWidth;
            _viewTopOffset = pViewTopOffset;
            _viewName = pName;

            // Auto Layout positions this view, so autoresizing masks must not generate competing
            // constraints.
            TranslatesAutoresizingMaskIntoConstraints = false;
            // Both subviews must be added before LayoutControls, because constraints that
            // reference views outside the hierarchy cannot be installed.
            SetupControls();
            LayoutControls();
        }

        /// <summary>
        /// Gets the BBLabel instance
        /// </summary>
        public BBLabel Label
        {
            get { return _sectionLabel; }
        }

        /// <summary>
        /// Gets the Section view passed to this type
        /// </summary>
        public NSView SectionView
        {
            get { return _sectionView; }
        }

        private void SetupControls()
        {
            _sectionLabel.Font = NSFont.BoldSystemFontOfSize(12);
            _sectionLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            // The supplied view is switched to constraints here, which is why it should arrive
            // without layout constraints of its own.
            _sectionView.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(_sectionLabel);
            AddSubview(_sectionView);
        }

        private void LayoutControls()
        {
            // Horizontal gap between the label's right edge position and the section view's left
            // edge.
            const int LABEL_VIEW_DISTANCE = 15;
            ConstraintUtilities.RightJustifyToPosition(this, _sectionLabel, _labelRight);
            ConstraintUtilities.SetPositionFromTop(this, _sectionLabel, _labelTop);

            // The view's left edge is measured from the same value as the label's right alignment.
            // For example, with pLabelRight 100 the label ends at 100 and the view starts at 115.
            ConstraintUtilities.SetPositionFromLeft(this, _sectionView, _labelRight + LABEL_VIEW_DISTANCE);
            // The vertical offset is added to the label's top, not to its bottom.
            ConstraintUtilities.SetPositionFromTop(this, _sectionView, _labelTop + _viewTopOffset);

            // Pins the view to the trailing edge of this container at a fixed width. With the
            // left position above, this sets the container's width to that position plus the
            // width.
            LayoutComponent(_viewWidth, _viewName, _sectionView);
        }

        private void LayoutComponent(int pLength, string pName, NSView pView)
        {
            // pName is the key used in the visual format, so it must be a valid format identifier
            // that is unique within this call.
            NSDictionary viewsDictionary = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { pView }, new NSString[] { new NSString(pName) });
            // Example: name "list" and length 200 produce "[list(==200)]|".
            NSLayoutConstraint[] layoutArray = NSLayoutConstraint.FromVisualFormat("[" + pName + "(==" + pLength + ")]|", NSLayoutFormatOptions.None, null, viewsDictionary);
            this.AddConstraints(layoutArray);
        }
    }
}
