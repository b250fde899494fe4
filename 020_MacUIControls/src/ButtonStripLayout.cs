using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace MacUIControls
{
    /// <summary>
    /// Base for strategies that size each button in a ButtonStripView and position it through Auto
    /// Layout constraints. Each subclass keeps running position state, which Reset rebuilds for
    /// each pass.
    /// </summary>
    public abstract class ButtonStripLayoutBase
    {
        #region Member Variables

        protected ButtonStripView m_oButtonView;

        #endregion // Member Variables

        #region Abstract Methods

        public abstract void Reset(List<NSButton> pButtons);

        #endregion // Abstract Methods

        #region Constructors

        public ButtonStripLayoutBase(ButtonStripView pView)
        {
            m_oButtonView = pView;
        }

        #endregion // Constructors

        #region Public Methods

        public void AddConstraints(List<NSButton> pButtons)
        {
            // Reset must run before any button is added, because subclasses rebuild their running
            // offset here.
            Reset(pButtons);
            // Buttons are placed in list order, and each call to the per-button overload moves the
            // subclass's running position forward.
            foreach (var oButton in pButtons)
            {
                AddConstraints(oButton);
            }
        }

        public virtual void AddConstraints(NSButton pButton)
        {
            // Auto Layout positions the button, so the autoresizing mask must not produce
            // constraints that would conflict with the ones added below.
            pButton.TranslatesAutoresizingMaskIntoConstraints = false;
            pButton.BezelStyle = NSBezelStyle.Rounded;
            m_oButtonView.AddSubview(pButton);

            float fButtonWidth = m_oButtonView.GetButtonWidth(pButton);
            // The button is never narrower than its content needs. For example, if GetButtonWidth
            // returns 80 and the intrinsic width is 95, the constraint uses 95.
            nfloat fConstraintWidth = fButtonWidth > pButton.IntrinsicContentSize.Width ? fButtonWidth : pButton.IntrinsicContentSize.Width;

            // With a multiplier of 0 the strip's width drops out, so this fixes the width to the
            // constant alone. The height constraint below works the same way.
            NSLayoutConstraint oWidth = NSLayoutConstraint.Create(pButton, NSLayoutAttribute.Width, NSLayoutRelation.Equal, m_oButtonView, NSLayoutAttribute.Width, 0, fConstraintWidth);

            NSLayoutConstraint oHeight = NSLayoutConstraint.Create(pButton, NSLayoutAttribute.Height, NSLayoutRelation.Equal, m_oButtonView, NSLayoutAttribute.Height, 0, (nfloat)m_oButtonView.Height);

            m_oButtonView.AddConstraints(new NSLayoutConstraint[] { oWidth, oHeight });
        }


        #endregion // Public Methods

    }

    public class JustifiedButtonsLayout : ButtonStripLayoutBase
    {
        #region Member Variables

        /// <summary>
        /// Left offset for the next button in left-to-right mode. It is the sum of GetButtonWidth
        /// plus Spacing over the buttons already placed.
        /// </summary>
        private float m_fCurrentOffset;
        /// <summary>
        /// Anchor for the next button's right edge in right-to-left mode. It is null before the
        /// first button.
        /// </summary>
        private NSButton m_oPreviousButton;

        #endregion // Member Variables

        #region Constructors

        public JustifiedButtonsLayout(ButtonStripView pView) : base(pView) { }

        #endregion // Constructors

        #region Public Methods

        public override void Reset(List<NSButton> pButtons)
        {
            m_fCurrentOffset = 0;
            m_oPreviousButton = null;
        }

        public override void AddConstraints(NSButton pButton)
        {
            base.AddConstraints(pButton);

            // The constraint is built before the offset advances, so the first button gets offset
            // 0 and no previous button.
            NSLayoutConstraint oX = CreateXConstraint(pButton, m_fCurrentOffset, m_oPreviousButton);

            m_oPreviousButton = pButton;
            m_fCurrentOffset += m_oButtonView.GetButtonWidth(pButton) + m_oButtonView.Spacing;

            m_oButtonView.AddConstraint(oX);
        }

        #endregion // Public Methods

        #region Private Methods

        private NSLayoutConstraint CreateXConstraint(NSButton pButton, float pX, NSButton pPrevButton)
        {
            NSLayoutConstraint oConstraint;
            if (m_oButtonView.LayoutType == ButtonLayoutTypeEnum.RightToLeft)
            {
                if (pPrevButton == null)
                {
                    // The first right-to-left button sits 20 points in from the strip's right
                    // edge. Each later one ends Spacing to the left of the previous button's left
                    // edge.
                    oConstraint = NSLayoutConstraint.Create(pButton, NSLayoutAttribute.Right, NSLayoutRelation.Equal, m_oButtonView, NSLayoutAttribute.Right, 1, -20);
                }
                else
                {
                    oConstraint = NSLayoutConstraint.Create(pButton, NSLayoutAttribute.Right, NSLayoutRelation.Equal, pPrevButton, NSLayoutAttribute.Left, 1, -m_oButtonView.Spacing);
                }
            }
            else
            {
                // Widths 80 and 100 with Spacing 10 give left offsets 0 and 90.
                oConstraint = NSLayoutConstraint.Create(pButton, NSLayoutAttribute.Left, NSLayoutRelation.Equal, m_oButtonView, NSLayoutAttribute.Left, 1, pX);
            }

            return oConstraint;
        }

        #endregion // Private Methods
    }

    public class CenteredButtonsLayout : ButtonStripLayoutBase
    {
        #region Member Variables

        private float m_fTotalButtonLength;
        private float m_fPrecedingLength;

        #endregion // Member Variables

        #region Constructors

        public CenteredButtonsLayout(ButtonStripView pView) : base(pView) { }

        #endregion // Constructors

        #region Public Methods

        public override void Reset(List<NSButton> pButtons)
        {
            m_fTotalButtonLength = 0;
            m_fPrecedingLength = 0;

            foreach (var oButton in pButtons)
            {
                // The total width of the group counts one Spacing per gap. With widths 80 and 100
                // and Spacing 10, the loop gives 200, and the subtraction below makes it 190.
                m_fTotalButtonLength += m_oButtonView.GetButtonWidth(oButton) + m_oButtonView.Spacing;
            }
            m_fTotalButtonLength -= m_oButtonView.Spacing;
        }

        public override void AddConstraints(NSButton pButton)
        {
            base.AddConstraints(pButton);

            float fWidth = m_oButtonView.GetButtonWidth(pButton) + m_oButtonView.Spacing;
            // The offset is measured from the strip's horizontal center. Continuing the example,
            // the first button's left edge goes at -95 and the second at -5, so the group spans
            // -95 to 95.
            float fOffset = m_fPrecedingLength - (m_fTotalButtonLength / 2f);
            m_fPrecedingLength += fWidth;

            NSLayoutConstraint oConstraint = NSLayoutConstraint.Create(pButton, NSLayoutAttribute.Left, NSLayoutRelation.Equal, m_oButtonView, NSLayoutAttribute.CenterX, 1, fOffset);
            m_oButtonView.AddConstraint(oConstraint);
        }

        #endregion // Public Methods

    }
}
