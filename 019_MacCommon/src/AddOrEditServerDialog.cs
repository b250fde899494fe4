/*
 * Shows a panel for entering a server URL, email and password, pre-filled from the view model, and
 * writes the edited values back to it when OK is pressed. The constructor builds the controls,
 * pins them with layout constraints and only then sizes the window, so the width can use the
 * fitted layout. Flags on the view model decide what can be changed: an active account locks the
 * URL, and an online account locks the email, the password and the remember-password check. A
 * change-password button is built lazily for the left button area; clicking it closes the panel
 * before the view model's change-password command runs.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using CoreGraphics;
using Foundation;
using MacUIControls;
using ObjCRuntime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mac.Common
{
    public class AddOrEditServerDialog : BBPanel
    {
        private const int LABEL_GAP = 30;
        private AddOrEditServerViewModel _viewModel;

        #region Constructors

        public AddOrEditServerDialog(AddOrEditServerViewModel pViewModel)
            : base(pViewModel.Title)
        {
            _viewModel = pViewModel;
            SetupUI();
            // Runs after SetupUI, so ContentView.FittingSize, which Width reads, already reflects
            // the added controls and their constraints.
            SetContentSize(new CGSize(Width, Height));
        }
        #endregion

        #region private properties

        private BBLabelWithTextField UrlLabelField { get; set; }

        private BBLabelWithTextField EmailLabelField { get; set; }

        private BBLabelWithTextField PasswordLabelField { get; set; }

        private NSButton ChangePasswordButton { get; set; }

        private CheckmarkLabelView RememberPasswordCheck { get; set; }
        #endregion

        protected override bool HasCancelButton
        {
            get { return true; }
        }

        /// <summary>
        /// The panel is at least 500 points wide and grows to the fitted content width when the
        /// labels and fields need more.
        /// </summary>
        protected override int Width => Math.Max(500, (int)ContentView.FittingSize.Width);

        protected override int Height => 250;

        #region Setup

        private void SetupUI()
        {
            InitializeElements();
            SetupConstraints();
        }

        private void InitializeElements() {
            string labelURL = Mirilix.Apple.Resources.Resources.StrServerURLColon;
            string labelEmail = Mirilix.Apple.Resources.Resources.StrEmailColon;
            string labelPassword = Mirilix.Apple.Resources.Resources.StrPasswordColon;
            // The same value, the width of the widest of the three labels, is passed to every
            // label/field row below.
            int maxWidth = TextRenderingUtilities.MeasureMaximumTextWidth(new List<string> { labelURL, labelEmail, labelPassword }, false);

            // The check starts on when the view model already holds a password, and the callback
            // reacts to later toggles.
            RememberPasswordCheck = new CheckmarkLabelView(Mirilix.Apple.Resources.Resources.StrRememberPassword, _viewModel.HasPassword, HandleRememberPasswordChanged, new NativeControlFactory());
            RememberPasswordCheck.TranslatesAutoresizingMaskIntoConstraints = false;
            RememberPasswordCheck.SetState(_viewModel.HasPassword);
            RememberPasswordCheck.Enabled = !_viewModel.AccountIsOnline;
            ContentView.AddSubview(RememberPasswordCheck);

            UrlLabelField = new BBLabelWithTextField(Mirilix.Apple.Resources.Resources.StrServerURLColon, new NativeControlFactory(), maxWidth);
            UrlLabelField.TranslatesAutoresizingMaskIntoConstraints = false;
            // The URL can only be changed while the view model's IsActive is false.
            UrlLabelField.TextField.Enabled = !_viewModel.IsActive;
            UrlLabelField.TextField.StringValue = _viewModel.ServerURL ?? string.Empty;
            ContentView.AddSubview(UrlLabelField);

            EmailLabelField = new BBLabelWithTextField(Mirilix.Apple.Resources.Resources.StrEmailColon, new NativeControlFactory(), maxWidth);
            EmailLabelField.TranslatesAutoresizingMaskIntoConstraints = false;
            EmailLabelField.TextField.StringValue = _viewModel.ServerEmail ?? string.Empty;
			EmailLabelField.TextField.Enabled = !_viewModel.AccountIsOnline;
            ContentView.AddSubview(EmailLabelField);

            PasswordLabelField = new BBLabelWithTextField(Mirilix.Apple.Resources.Resources.StrPasswordColon, new NativeControlFactory(), maxWidth, true);
            PasswordLabelField.TranslatesAutoresizingMaskIntoConstraints = false;
            // The password is editable only when a password is stored and the account is not
            // online; the call below then colours the field to match.
            PasswordLabelField.TextField.Editable = _viewModel.HasPassword && !_viewModel.AccountIsOnline;
            HandlePasswordLabelFieldEditable();
            PasswordLabelField.TextField.StringValue = _viewModel.ServerPassword ?? string.Empty;
            ContentView.AddSubview(PasswordLabelField);

            // The view model's change-password command decides whether the button starts enabled.
            ChangePasswordButton.Enabled = _viewModel.ChangePasswordCommand.CanExecute(null);
        }

        protected override List<NSButton> LeftSideButtons
        {
            get
            {
                // Buttons are listed with the Defaults button first, when the panel has one, and
                // the change-password button after it.
                var buttonsList = new List<NSButton>();
                if (HasDefaultsButton)
                {
                    buttonsList.Add(DefaultsButton);
                }

                // The button is created on the first read only, so later reads return the same
                // instance.
                if (ChangePasswordButton == null)
                {
                    CreateCreateAccountButton();
                }

                buttonsList.Add(ChangePasswordButton);

                return buttonsList;
            }
        }

        /// <summary>
        /// Builds the change-password button once; the Selector ties its click to the method
        /// exported as "ChangePassword" on this panel, which is its Target.
        /// </summary>
        private void CreateCreateAccountButton()
        {
            if (ChangePasswordButton == null)
            {
                ChangePasswordButton = new NSButton();
                ChangePasswordButton.Title = Mirilix.Apple.Resources.Resources.StrChangePassword + "...";
                ChangePasswordButton.TranslatesAutoresizingMaskIntoConstraints = false;
                ChangePasswordButton.BezelStyle = NSBezelStyle.Rounded;
                ChangePasswordButton.Action = new Selector("ChangePassword");
                ChangePasswordButton.Target = this;
            }
        }

        #endregion

        #region Constraints

        private void SetupConstraints() {
            // Rows stack top-down: URL 20 points below TitleField, email 20 below URL, password 20
            // below email, each with 20-point insets on both sides.
            var tfURLTop = NSLayoutConstraint.Create(UrlLabelField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1, 20);

            var tfURLRight = NSLayoutConstraint.Create(UrlLabelField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1, -20);

            var tfURLLeft = NSLayoutConstraint.Create(UrlLabelField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 20);

            // A multiplier of 0 against ContentView's height makes this a fixed height: 0 × height
            // + 20 = 20 points, whatever the window size.
            var tfURLHeight = NSLayoutConstraint.Create(UrlLabelField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);

            var tfEmailTop = NSLayoutConstraint.Create(EmailLabelField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, UrlLabelField, NSLayoutAttribute.Bottom, 1, 20);

            var tfEmailRight = NSLayoutConstraint.Create(EmailLabelField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1, -20);

            var tfEmailLeft = NSLayoutConstraint.Create(EmailLabelField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 20);

            var tfEmailHeight = NSLayoutConstraint.Create(EmailLabelField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);

            var tfPasswordTop = NSLayoutConstraint.Create(PasswordLabelField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, EmailLabelField, NSLayoutAttribute.Bottom, 1, 20);

            var tfPasswordRight = NSLayoutConstraint.Create(PasswordLabelField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1, -20);

            var tfPasswordLeft = NSLayoutConstraint.Create(PasswordLabelField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 20);

            var tfPasswordHeight = NSLayoutConstraint.Create(PasswordLabelField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);

			var rememberPasswordTop = NSLayoutConstraint.Create(RememberPasswordCheck, NSLayoutAttribute.Top, NSLayoutRelation.Equal, PasswordLabelField, NSLayoutAttribute.Bottom, 1, 20);

			// The left edge lines up with the password text field rather than with its label, so
			// the check sits under the input column.
			var rememberPasswordLeft = NSLayoutConstraint.Create(RememberPasswordCheck, NSLayoutAttribute.Left, NSLayoutRelation.Equal, PasswordLabelField.TextField, NSLayoutAttribute.Left, 1, 0);

			// Fixed 14-point height, by the same multiplier-0 pattern as the rows above.
			var rememberPasswordHeight = NSLayoutConstraint.Create(RememberPasswordCheck, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 14);

            ContentView.AddConstraints(new[] 
			{
                tfURLTop,
                tfURLLeft,
                tfURLRight,
                tfURLHeight,
                tfEmailTop,
                tfEmailLeft,
                tfEmailRight,
                tfEmailHeight,
                tfPasswordTop,
                tfPasswordLeft,
                tfPasswordRight,
                tfPasswordHeight,
				rememberPasswordTop,
				rememberPasswordLeft,
                rememberPasswordHeight
            });
        }
        #endregion

        #region Event Handlers

        public override void OkPressed()
        {
            // Values are copied into the view model before FinishCommand runs, so the command sees
            // the edited text; a null field value is stored as an empty string.
            _viewModel.ServerURL = UrlLabelField.StringValue ?? string.Empty;
            _viewModel.ServerEmail = EmailLabelField.StringValue ?? string.Empty;
            _viewModel.ServerPassword = PasswordLabelField.StringValue ?? string.Empty;
            _viewModel.FinishCommand.Execute(null);
            base.OkPressed();
        }

        /// <summary>
        /// Any toggle makes the password field editable exactly when the check is on, and clears
        /// whatever password was in it.
        /// </summary>
        private void HandleRememberPasswordChanged(object sender, EventArgs e)
        {
            PasswordLabelField.Editable = RememberPasswordCheck.State;
            // Editing in progress is discarded before the text is cleared.
            PasswordLabelField.TextField.AbortEditing();
            PasswordLabelField.StringValue = string.Empty;
            HandlePasswordLabelFieldEditable();
        }

        /// <summary>
        /// Marks the state visually: black text on a clear background when editable, grey text on
        /// light grey when not.
        /// </summary>
        private void HandlePasswordLabelFieldEditable()
        {
            if (PasswordLabelField.Editable)
            {
                PasswordLabelField.TextField.TextColor = NSColor.Black;
                PasswordLabelField.TextField.BackgroundColor = NSColor.Clear;
            }
            else
            {
                PasswordLabelField.TextField.TextColor = NSColor.Gray;
                PasswordLabelField.TextField.BackgroundColor = NSColor.LightGray;
            }
        }
        #endregion

        #region Selector methods

        /// <summary>
        /// The exported name matches the selector set on ChangePasswordButton; the panel closes
        /// first, then the view model's change-password command runs.
        /// </summary>
        [Export("ChangePassword")]
        public void CreateAccount()
        {
            Close();
            _viewModel.ChangePasswordCommand.Execute(null);
        }
        #endregion
    }
}
