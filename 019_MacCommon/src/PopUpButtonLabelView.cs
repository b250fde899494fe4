/*
 * Shows a label and a popup button side by side in one Auto Layout row. The label takes the
 * leading space, then comes a fixed gap, then a popup of fixed width flush with the right edge.
 * Both children match the row's height, with the popup held to 20 points. The properties forward
 * enabled state to the popup and color and alignment to the label.
 */
using Foundation;
using AppKit;
using MacUIControls;
using System;

namespace Mac.Common
{
    public class PopUpButtonLabelView : NSView
    {
        public BBLabel m_oLabel;
        private int _gap;
        private int _popupButtonWidth;

        public PopUpButtonLabelView(string pText, EventHandler pHandler, IControlFactory pControlFactory, int pGap = 0, int pPopupButtonWidth = 100)
        {
            this._gap = pGap;
            this._popupButtonWidth = pPopupButtonWidth;
            // The popup comes from the supplied factory, and the handler is attached to Activated
            // only when it is not null.
            this.PopupButton = pControlFactory.CreateDropdownButton();
            if (pHandler != null)
            {
                this.PopupButton.Activated += pHandler;
            }
            this.AddSubview(this.PopupButton);

            this.m_oLabel = new BBLabel(pText);
            this.AddSubview(this.m_oLabel);

            this.ApplyAutoLayoutConstraints();
        }

        public NSPopUpButton PopupButton { get; private set; }

        private void ApplyAutoLayoutConstraints()
        {
            this.PopupButton.TranslatesAutoresizingMaskIntoConstraints = false;
            this.m_oLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            ConstraintUtilities.ApplyEqualHeightConstraint(this, this.m_oLabel, this);
            ConstraintUtilities.ApplyEqualHeightConstraint(this, this.PopupButton, this);

            NSMutableDictionary views = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { this.m_oLabel, this.PopupButton }, new NSString[] { new NSString("Label"), new NSString("Combo") });

            // With a gap of 17 and a width of 100 the format is "|[Label]-17-[Combo(==100)]|", so
            // the label gets whatever width is left.
            NSLayoutConstraint[] oConstraints = NSLayoutConstraint.FromVisualFormat("|[Label]-" + _gap + "-[Combo(==" + _popupButtonWidth + ")]|", NSLayoutFormatOptions.None, null, views);
            this.AddConstraints(oConstraints);
            ConstraintUtilities.ApplyHeightConstraint(this, this.PopupButton, 20);
        }
        public NSColor TextColor
        {
            get { return this.m_oLabel.TextColor; }
            set { this.m_oLabel.TextColor = value; }
        }
        public bool Enabled
        {
            get { return this.PopupButton.Enabled; }
            set { this.PopupButton.Enabled = value; }
        }

        public NSTextAlignment Alignment
        {
            get { return this.m_oLabel.Alignment; }
            set { this.m_oLabel.Alignment = value; }
        }
        public BBLabel Label
        {
            get { return this.m_oLabel; }
        }
    }
}
