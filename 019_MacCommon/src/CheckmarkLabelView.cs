/*
 * Builds a check box paired with a text label in one view, where a click anywhere on the view
 * flips the box and runs the supplied handler. The box and label sit side by side under Auto
 * Layout, with the box fixed at 20 points wide and the label taking the rest of the width. The
 * intrinsic size is worked out once from the measured text plus a fixed padding, and
 * SetIntrinsicContentSize can replace it later.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;
using System;

namespace Mac.Common
{
    /// <summary>
    /// A label with a checkbox on the left side
    /// </summary>
    public class CheckmarkLabelView : NSView
    {
        NSButton m_oCheck;
        BBLabel m_oLabel;
        CGSize _intrinsicContentSize;
        EventHandler _handler;

        /// <summary>
        /// Width added to the measured text width to leave room for the box; text measuring 80
        /// points gives an intrinsic width of 105.
        /// </summary>
        const int CHECKBOX_PADDING = 25;

        public CheckmarkLabelView(string pText, bool pState, EventHandler pHandler, IControlFactory pControlFactory)
        {
            m_oCheck = pControlFactory.CreateCheckBox();
            m_oCheck.SetButtonType(NSButtonType.Switch);
            m_oCheck.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oCheck.Title = string.Empty;
            // The handler is attached to the box and also kept in a field, so that clicks on the
            // rest of the view can run it through Activate.
            m_oCheck.Activated += pHandler;
            _handler = pHandler;
            m_oCheck.State = pState ? NSCellStateValue.On : NSCellStateValue.Off;
            this.AddSubview(m_oCheck);

            m_oLabel = new BBLabel(pText);
            m_oLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oLabel.Target = this;
            this.AddSubview(m_oLabel);

            this.ApplyEqualHeightConstraint(m_oLabel, this);

            var lDict = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { m_oCheck, m_oLabel }, new NSString[] { new NSString("Check"), new NSString("Label") });
            var lHorzConstraint = NSLayoutConstraint.FromVisualFormat("|[Check(==20)][Label]|", 0, null, lDict);
            this.AddConstraints(lHorzConstraint);

            int lTextWidth = (int)pText.MeasureText().Width;
            _intrinsicContentSize = new CGSize(lTextWidth + CHECKBOX_PADDING, this.IntrinsicContentSize.Height);
        }

        public NSColor TextColor
        {
            set
            {
                m_oLabel.TextColor = value;
            }
            get
            {
                return m_oLabel.TextColor;
            }
        }

        /// <summary>
        /// A click on the label or on empty space toggles the box only while it is enabled; the
        /// base handling runs first either way.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            if (this.Enabled)
            {
                Activate();
            }
        }

        public void Activate()
        {
            // The new state comes from what the box currently shows, and the handler gets this
            // view as the sender rather than the box.
            SetState(!State);
            _handler?.Invoke(this, new EventArgs());
        }

        public void SetState(bool pState)
        {
            m_oCheck.State = pState ? NSCellStateValue.On : NSCellStateValue.Off;
        }

        public bool State
        {
            get { return m_oCheck.State == NSCellStateValue.On; }
        }

        public bool Enabled
        {
            set
            {
                m_oCheck.Enabled = value;
            }
            get
            {
                return m_oCheck.Enabled;
            }
        }

        public BBLabel Label
        {
            get
            {
                return m_oLabel;
            }
        }

        /// <summary>
        /// Returns the stored size instead of asking the subviews, so layout uses the text-based
        /// width set in the constructor or by SetIntrinsicContentSize.
        /// </summary>
        public override CGSize IntrinsicContentSize
        {
            get
            {
                return _intrinsicContentSize;
            }
        }

        public void SetIntrinsicContentSize(CGSize pSize)
        {
            _intrinsicContentSize = pSize;
        }
    }
}
