/*
 * A toolstrip item that wraps a factory-made combo box in a container view and forwards a chosen
 * set of the box's properties. The constructor sizes and centres the box inside the container,
 * fixes its height at 18 points and makes it draw its items from a data source. Callers then wire
 * the data source, delegate, target and action through the accessors.
 */
using AppKit;
using Foundation;
using MacUIControls;
using System;

namespace Mac.Common
{
    public class ToolStripComboBox : NSView, Mac.Common.ToolStrip.IToolStripItem
    {
        private NSComboBox m_oComboBox;

        public ToolStripComboBox(IControlFactory pControlFactory)
        {
            this.TranslatesAutoresizingMaskIntoConstraints = false;

            m_oComboBox = pControlFactory.CreateComboBox();
            m_oComboBox.TranslatesAutoresizingMaskIntoConstraints = false;
            this.AddSubview(m_oComboBox);

            // Width is tied to this view by the helper, and the two centre constraints that follow
            // keep the box centred on both axes.
            ConstraintUtilities.ApplyEqualWidthConstraint(this, m_oComboBox, this);

            NSLayoutConstraint lCenterYConstraint = NSLayoutConstraint.Create(
                m_oComboBox,
                NSLayoutAttribute.CenterY,
                NSLayoutRelation.Equal,
                this,
                NSLayoutAttribute.CenterY,
                1.0f,
                0.0f);
            this.AddConstraint(lCenterYConstraint);

            NSLayoutConstraint lCenterXConstraint = NSLayoutConstraint.Create(
                m_oComboBox,
                NSLayoutAttribute.CenterX,
                NSLayoutRelation.Equal,
                this,
                NSLayoutAttribute.CenterX,
                1.0f,
                0.0f);
            this.AddConstraint(lCenterXConstraint);

            // A multiplier of 0 and a constant of 18 give 0 × container height + 18, so the height
            // stays 18 however tall the container is.
            NSLayoutConstraint lHeightConstraint = NSLayoutConstraint.Create(
                m_oComboBox,
                NSLayoutAttribute.Height,
                NSLayoutRelation.Equal,
                this,
                NSLayoutAttribute.Height,
                0.0f,
                18.0f);
            this.AddConstraint(lHeightConstraint);

            // With this set, items come from DataSource instead of the box's internal list, so a
            // data source must be assigned before the items are needed.
            m_oComboBox.UsesDataSource = true;
        }
        public void RefreshState()
        {
        }

        /// <summary>
        /// Flipped coordinates put the origin at the top-left, with y growing downward.
        /// </summary>
        public override bool IsFlipped => true;

        #region ControlAccessors
        public INSComboBoxDataSource DataSource
        {
            get { return m_oComboBox.DataSource; }
            set { m_oComboBox.DataSource = value; }
        }

        public string StringValue
        {
            get { return m_oComboBox.StringValue; }
            set { m_oComboBox.StringValue = value; }
        }

        /// <summary>
        /// The delegate is not retained through this property, so the caller must keep the object
        /// alive.
        /// </summary>
        public NSObject WeakDelegate
        {
            get { return m_oComboBox.WeakDelegate; }
            set { m_oComboBox.WeakDelegate = value; }
        }

        /// <summary>
        /// Read-only, exposing the inner combo box's cell.
        /// </summary>
        public NSCell Cell
        {
            get { return m_oComboBox.Cell; }
        }

        public ObjCRuntime.Selector Action
        {
            get { return m_oComboBox.Action; }
            set { m_oComboBox.Action = value; }
        }

        public NSObject Target
        {
            get { return m_oComboBox.Target; }
            set { m_oComboBox.Target = value; }
        }

        public bool Enabled
        {
            get { return m_oComboBox.Enabled; }
            set { m_oComboBox.Enabled = value; }
        }

        #endregion
    }
}
