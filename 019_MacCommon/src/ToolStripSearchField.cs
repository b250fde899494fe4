/*
 * Hosts an NSSearchField inside a toolbar-strip item view and positions it with Auto Layout. The
 * field is centered on both axes, its width is tied to the container through ConstraintUtilities,
 * and its height is fixed. Enabled and Cell forward to the inner field, and Field exposes it
 * directly.
 */
using CoreGraphics;
using Foundation;
using AppKit;
using Mac.Common.ToolStrip;
using MacUIControls;

namespace Mac.Common
{
    public class ToolStripSearchField : NSView, IToolStripItem
    {
        private NSSearchField m_oField;

        public ToolStripSearchField(CGRect pFrame) : base(pFrame)
        {
            m_oField = new NSSearchField();
            m_oField.TranslatesAutoresizingMaskIntoConstraints = false;
            // A scrollable cell lets text longer than the field scroll horizontally instead of
            // wrapping.
            m_oField.Cell.Scrollable = true;
            AddSubview(m_oField);

            m_oField.TranslatesAutoresizingMaskIntoConstraints = false;

            ConstraintUtilities.ApplyEqualWidthConstraint(this, m_oField, this);

            var oLayoutYConstraint = NSLayoutConstraint.Create(m_oField, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
            AddConstraint(oLayoutYConstraint);

            var oLayoutXConstraint = NSLayoutConstraint.Create(m_oField, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterX, 1, 0);
            AddConstraint(oLayoutXConstraint);

            // A multiplier of 0 with constant 22 fixes the height at 22 whatever the container's
            // height. In a 30-point-high container this leaves 4 points above and 4 below.
            var oLayoutHeightConstraint = NSLayoutConstraint.Create(m_oField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 0, 22);
            AddConstraint(oLayoutHeightConstraint);
        }

        /// <summary>
        /// Empty body. Nothing in this item changes on refresh.
        /// </summary>
        public void RefreshState()
        { }

        public bool Enabled
        {
            get { return m_oField.Enabled; }
            set { m_oField.Enabled = value; }
        }

        public NSSearchFieldCell Cell
        {
            get { return m_oField.Cell; }
            set { m_oField.Cell = value; }
        }

        public NSSearchField Field
        {
            get { return m_oField; }
        }
    }
}
