/*
 * Prompts for a PDF document's password in a masked field and reports the outcome through the
 * shared password event arguments. The constructor first marks those arguments as a cancelled load
 * with an empty password. As a result, every way of closing except a successful OK leaves the load
 * cancelled. OK checks the password against the document. Only on success does it store the
 * password, clear the cancel flag and close. An informational label sits between the title and the
 * input row, and the panel height grows by that label's height.
 */
using System.IO;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.PDF;
using static Mirilix.PDF.Documents;
using CoreGraphics;

namespace Mac.Common
{
	public class DocumentPasswordDialog : TextInputDialog
	{
		#region Constructors

		/// <summary>
		/// The base constructor runs first and calls the overridden CreateTextField,
		/// AddAdditionalComponents and SetupConstraints. InformationalLabel therefore already
		/// exists here, but Doc is still unset while those overrides run.
		/// </summary>
		public DocumentPasswordDialog(Document pDoc, PromptPasswordEventArgs e) : base(Resources.StrPasswordRequired)
		{
			Doc = pDoc;
			PasswordArgs = e;

			// The arguments start as cancelled so that closing without a successful authentication
			// cancels the load.
			PasswordArgs.Password = string.Empty;
			PasswordArgs.CancelLoad = true;

			// This must follow the assignment of Doc, because InformationalLabelText reads
			// Doc.FileName.
			InformationalLabel.StringValue = InformationalLabelText;

            DefaultButtonCell = OKButton.Cell; 
		}

		#endregion

		#region Properties

        /// <summary>
        /// Assigned by AddAdditionalComponents during base construction, not by this class's
        /// constructor.
        /// </summary>
        public NSTextField InformationalLabel { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Runs inside the base constructor before SetupConstraints, so the label exists when the
        /// constraints below refer to it.
        /// </summary>
        protected override void AddAdditionalComponents()
        {
            InformationalLabel = new NSTextField();
            InformationalLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            InformationalLabel.Editable = false;
            InformationalLabel.Bezeled = false;
            InformationalLabel.BackgroundColor = NSColor.Clear;
            ContentView.AddSubview(InformationalLabel);
        }

        /// <summary>
        /// Replaces the base layout so the input row sits 10 points below the informational label
        /// instead of below the title. Constraints on the content view's height or width with a
        /// multiplier of 0 act as fixed sizes equal to their constant.
        /// </summary>
        protected override void SetupConstraints()
        {
            NSLayoutConstraint infoLabelTop = NSLayoutConstraint.Create(InformationalLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1.0f, 10);
            NSLayoutConstraint infoLabelLeft = NSLayoutConstraint.Create(InformationalLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, LeadingLabel, NSLayoutAttribute.Right, 1.0f, 10);
            // Despite its name, this fixes the label's height at InformationalLabelHeight (33
            // points), because the multiplier is 0.
            NSLayoutConstraint infoLabelRight = NSLayoutConstraint.Create(InformationalLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0.0f, InformationalLabelHeight);

            NSLayoutConstraint labelTop = NSLayoutConstraint.Create(InputTextField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, InformationalLabel, NSLayoutAttribute.Bottom, 1.0f, 10);
            NSLayoutConstraint labelLeft = NSLayoutConstraint.Create(InputTextField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, LeadingLabel, NSLayoutAttribute.Right, 1.0f, 10);
            NSLayoutConstraint labelRight = NSLayoutConstraint.Create(InputTextField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0.0f, 20);

            NSLayoutConstraint leadingLabelTop = NSLayoutConstraint.Create(LeadingLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, InformationalLabel, NSLayoutAttribute.Bottom, 1.0f, 10);
            // LeadingLabelWidth is not overridden here, so it is 0. The informational label and
            // the input field therefore start 20 + 0 + 10 = 30 points from the left edge.
            NSLayoutConstraint leadingLabelWidth = NSLayoutConstraint.Create(LeadingLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0.0f, LeadingLabelWidth);
            NSLayoutConstraint leadingLabelLeft = NSLayoutConstraint.Create(LeadingLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1.0f, 20);
            NSLayoutConstraint leadingLabelHeight = NSLayoutConstraint.Create(LeadingLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0.0f, 20);


            NSLayoutConstraint trailingLabelTop = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, InformationalLabel, NSLayoutAttribute.Bottom, 1.0f, 10);
            NSLayoutConstraint trailingLabelRight = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1.0f, -20);
            // TrailingLabelWidth is also 0 here, so the trailing label collapses against the right
            // margin.
            NSLayoutConstraint trailingLabelWidth = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0.0f, TrailingLabelWidth);
            NSLayoutConstraint trailingLabelHeight = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0.0f, 20);

            ContentView.AddConstraints(new NSLayoutConstraint[]
            {
                infoLabelTop, infoLabelLeft, infoLabelRight,
                labelTop, labelLeft, labelRight,
                leadingLabelTop, leadingLabelLeft, leadingLabelWidth, leadingLabelHeight,
                trailingLabelTop, trailingLabelRight, trailingLabelWidth, trailingLabelHeight
            });
        }

        /// <summary>
        /// Shared with the caller that raised the prompt; this dialog writes its result into it.
        /// </summary>
        private PromptPasswordEventArgs PasswordArgs { get; set; }
        private Document Doc { get; set; }
        protected override bool HasCancelButton => true;
        protected override int Width => 430;
        /// <summary>
        /// 100 from TextInputDialog plus 33 gives a panel height of 133.
        /// </summary>
        protected override int Height => base.Height + InformationalLabelHeight;
        protected int InformationalLabelHeight => 33;
        /// <summary>
        /// Builds the message from the document's bare file name, passed through TruncateMiddle
        /// with a limit of 30.
        /// </summary>
        protected string InformationalLabelText => string.Format(Resources.PasswordMessage, PlatformCommon.StringUtilities.TruncateMiddle(Path.GetFileName(Doc.FileName), 30));

        /// <summary>
        /// Called from the base constructor, so the password is masked from the moment the field is
        /// created.
        /// </summary>
        protected override void CreateTextField()
        {
            InputTextField = new NSSecureTextField();
        }

        /// <summary>
        /// A wrong password shows an alert and leaves the dialog open for another try, with the
        /// arguments still marked as cancelled.
        /// </summary>
        public override void OkPressed()
        {
            var password = InputTextField.StringValue;
            if (!Doc.Authenticate(password))
            {
                NSAlert alert = NSAlert.WithMessage(Resources.IncorrectPassword, Resources.Okay, string.Empty, string.Empty, string.Empty);
                alert.RunModal();
            }
            else
            {
                PasswordArgs.Password = password;
                PasswordArgs.CancelLoad = false;
                Close();
            }
        }

        /// <summary>
        /// Re-marks the load as cancelled explicitly before closing.
        /// </summary>
        public override void CancelPressed()
        {
            PasswordArgs.CancelLoad = true;
            Close();
        }

        #endregion
    }
}
