/*
 * Prompts for a file's password using a text-input dialog. A masked field replaces the plain input
 * field. An extra read-only label above it names the file, with the middle of the name cut to 30
 * characters. The constructor sets that label right after the base constructor returns, so the
 * base must already have run AddAdditionalComponents. Pressing OK hands the typed text to the
 * completion callback before the base handling runs.
 */
using System;
using Mirilix.Apple.Resources;
using AppKit;
using PlatformCommon;
using Mac.Common.Application;

namespace Mac.Common
{
    public class InputPasswordDialog : TextInputDialog
    {
        #region Members
        /// <summary>
        /// This name is shown in the informational label, never the full path truncation logic.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// This callback receives the typed password on OK; it may be null and is then skipped.
        /// </summary>
        private Action<string> _completion;
        #endregion
        #region Properties
        public NSTextField InformationalLabel { get; set; }
        #endregion
        #region Constructor
        public InputPasswordDialog (string pFileName, Action<string> pCompletion) : base (Resources.StrPasswordRequired)
        {
            _fileName = pFileName;
            _completion = pCompletion;
            // InformationalLabel has to exist by now, so it must have been created while the base
            // constructor ran.
            InformationalLabel.StringValue = InformationalLabelText;
            // With OK as the window's default button cell, Return activates it.
            DefaultButtonCell = OKButton.Cell;
        }
        #endregion
        #region Interface Methods

        #region Help
        public override void OkPressed ()
        {
            // The value is read before base.OkPressed runs, so the callback sees the text before
            // the base class acts on the dialog.
            string value = InputTextField.StringValue;
            if (_completion != null)
            {
                _completion (value);
            }
            base.OkPressed ();
        }
        #endregion
        #endregion
        #region OS Methods

        #region Component / Constraint Initialization
        protected override void AddAdditionalComponents ()
        {
            InformationalLabel = new NSTextField ();
            // Autoresizing translation is switched off so that only the explicit constraints in
            // SetupConstraints position the label.
            InformationalLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            InformationalLabel.Editable = false;
            InformationalLabel.Bezeled = false;
            InformationalLabel.BackgroundColor = NSColor.Clear;
            ContentView.AddSubview (InformationalLabel);
        }

        protected override void SetupConstraints ()
        {
            // The informational label sits 10 points below the title, with its leading edge 10
            // points after the leading label's trailing edge.
            NSLayoutConstraint toptbconstraint = NSLayoutConstraint.Create (InformationalLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1.0f, 10);
            NSLayoutConstraint leadingtbconstraint = NSLayoutConstraint.Create (InformationalLabel, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, LeadingLabel, NSLayoutAttribute.Trailing, 1.0f, 10);
            // With a multiplier of 0, this gives the label a fixed height of 33.
            NSLayoutConstraint bottomtbconstraint = NSLayoutConstraint.Create (InformationalLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0f, InformationalLabelHeight);

            // The input field goes 10 points below the informational label, and the side labels
            // below share that top. Together they form one row under the message.
            NSLayoutConstraint toptfconstraint = NSLayoutConstraint.Create (InputTextField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, InformationalLabel, NSLayoutAttribute.Bottom, 1.0f, 10);
            NSLayoutConstraint leadingtfconstraint = NSLayoutConstraint.Create (InputTextField, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, LeadingLabel, NSLayoutAttribute.Trailing, 1.0f, 10);
            // The field and both side labels are fixed at 20 points high by the same
            // zero-multiplier form. The side labels' widths come from LeadingLabelWidth and
            // TrailingLabelWidth in the same way.
            NSLayoutConstraint bottomtfconstraint = NSLayoutConstraint.Create (InputTextField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0.0f, 20);

            NSLayoutConstraint topltconstraint = NSLayoutConstraint.Create (LeadingLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, InformationalLabel, NSLayoutAttribute.Bottom, 1.0f, 10);
            NSLayoutConstraint widthltconstraint = NSLayoutConstraint.Create (LeadingLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0.0f, LeadingLabelWidth);
            // The leading label is inset 20 points from the left edge. The trailing label mirrors
            // it with a constant of -20 from the right edge.
            NSLayoutConstraint leadingltconstraint = NSLayoutConstraint.Create (LeadingLabel, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Leading, 1.0f, 20);
            NSLayoutConstraint toplconstraint = NSLayoutConstraint.Create (LeadingLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0.0f, 20);

            NSLayoutConstraint topttconstraint = NSLayoutConstraint.Create (TrailingLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, InformationalLabel, NSLayoutAttribute.Bottom, 1.0f, 10);
            NSLayoutConstraint trailingttconstraint = NSLayoutConstraint.Create (TrailingLabel, NSLayoutAttribute.Trailing, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Trailing, 1.0f, -20);
            NSLayoutConstraint widthttconstraint = NSLayoutConstraint.Create (TrailingLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0.0f, TrailingLabelWidth);
            NSLayoutConstraint bottomttconstraint = NSLayoutConstraint.Create (TrailingLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0.0f, 20);

            // All fourteen constraints are added to the content view in one call.
            ContentView.AddConstraints (toptbconstraint, leadingtbconstraint, bottomtbconstraint,
                toptfconstraint, leadingtfconstraint, bottomtfconstraint, topltconstraint,
                leadingltconstraint, widthltconstraint, toplconstraint, topttconstraint,
                trailingttconstraint, widthttconstraint, bottomttconstraint);
        }
        #endregion

        #region Dialog Appearance
        protected override bool HasCancelButton
        {
            get
            {
                return true;
            }
        }
        protected override int Width
        {
            get
            {
                return 430;
            }
        }
        protected override int Height
        {
            get
            {
                // The height grows by the label's fixed height. For example, a base height of 100
                // becomes 133.
                return base.Height + InformationalLabelHeight;
            }
        }

        protected int InformationalLabelHeight
        {
            get
            {
                return 33;
            }
        }

        protected string InformationalLabelText
        {
            get
            {
                // The resource string receives the middle-truncated file name as its format
                // argument.
                return string.Format (Mirilix.Apple.Resources.Resources.PasswordMessage, StringUtilities.TruncateMiddle (_fileName, 30));
            }
        }
        #endregion
        #endregion
        #region Protected/Private Methods

        protected override void CreateTextField ()
        {
            // NSSecureTextField masks the typed characters. The base class obtains its input field
            // through this override.
            InputTextField = new NSSecureTextField ();
        }
        #endregion
    }
}
