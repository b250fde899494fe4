/*
 * Shows a login panel for a studio server and keeps its controls in step with a
 * LoginDialogViewModel in both directions. View model changes arrive through PropertyChanged and
 * are copied into the fields, and control changes are pushed back through end-of-editing events,
 * combo box selection notifications, the remember-password handler and OkPressed. SetupUI builds
 * every control, lays them out with auto layout and applies the initial enabled state; it needs
 * ViewModel already assigned because the fields are seeded from it. OkPressed commits the server
 * URL and username, runs the login command with the typed password, and then awaits the optional
 * callback. DialogClosed detaches the PropertyChanged handler.
 */
#region Imports

using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;
using AppKit;
using Foundation;
using CoreGraphics;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Application.ViewModels.Studio;
using MacUIControls;
using Mirilix.Apple.Resources;

#endregion

namespace Mac.Common
{
	/// <summary>
	/// Studio login dialog.
	/// </summary>
	[Register("StudioLoginDialog")]
	public class StudioLoginDialog : BBPanel 
	{
		#region Members

        /// <summary>
        /// Awaited after the login command finishes without throwing, and also handed on to the
        /// create-account command so that flow can run it.
        /// </summary>
        private Func<Task> _callback;
        /// <summary>
        /// Order matters: index 0 is the server label, 1 the email label and 2 the password label;
        /// InitializeLabels reads by these indexes and LeadingLabelWidth measures all three.
        /// </summary>
        private List<string> _labelTextList;

        #endregion

        #region Constructor

        public StudioLoginDialog(LoginDialogViewModel pViewModel, Func<Task> pCallback) 
            : base(Resources.StrStudio)
        {
            // Making the OK button the default cell lets the Return key trigger it.
            DefaultButtonCell = OKButton.Cell;
            ViewModel = pViewModel;
            // Detached again in DialogClosed.
            ViewModel.PropertyChanged += HandlePropertyChanged;
            _callback = pCallback;
            // Runs last because the fields, combo box and initial toggle all read values from
            // ViewModel.
            SetupUI();
        }

        #endregion

        #region Properties

        protected NSTextField StudioServerLabel { get; set; }

        protected NSComboBox StudioServerComboBox { get; set; }

        public NSTextField EmailTextField { get; protected set; }

        protected NSTextField EmailLabel { get; set; }

        /// <summary>
        /// Holds no text and is given zero width; it acts as the right-hand anchor that the email
        /// field's right edge is placed against.
        /// </summary>
        protected NSTextField TrailingLabel { get; set; }

        private NSTextField PasswordLabel { get; set; }

        /// <summary>
        /// Its text is not pushed to the view model on edit; OkPressed reads it directly and passes
        /// it as the login command parameter.
        /// </summary>
        private NSSecureTextField PasswordField { get; set; }

        /// <summary>
        /// Its change handler copies State into ViewModel.RememberPassword, and
        /// HandlePropertyChanged copies it back the other way.
        /// </summary>
        public CheckmarkLabelView RememberPasswordCheck { get; private set; }

        public NSButton CreateAccountButton { get; private set; }

        public NSButton LostPasswordButton { get; private set; }

        LoginDialogViewModel ViewModel { get; set; }

        #endregion

        #region Private Methods

		#region Setup 

        /// <summary>
        /// Sets up UI elements
        /// </summary>
        private void SetupUI() 
        {
            // Must run before InitializeLabels and before SetupConstraints, since both the label
            // texts and LeadingLabelWidth come from this list.
            LoadLabelTextList();
			// Creates the link button, spinner and checkbox; every control must exist before
			// SetupConstraints references it.
			InitializeComponents();
            InitializeLabels();
            InitializeFields();
            SetupConstraints();
            // Kept separate and virtual so the email field's right edge, which the combo box,
            // password field and link button follow, can be placed differently without redoing the
            // rest of the layout.
            SetUpTextBoxRightConstraint();
            // Fields start disabled when UseOpenID is true; passing false leaves the spinner's
            // visibility untouched at setup. ToggleFields also sets CreateAccountButton.Enabled,
            // and that button is created only by the Buttons getter.
            ToggleFields(ViewModel.UseOpenID, false);
        }

        /// <summary>
        /// Loads a list that contains text for all of the labels in the studio login dialog.
        /// </summary>
        private void LoadLabelTextList() 
        {
            // A fresh list on each call, so calling again does not append duplicates.
            _labelTextList = new List<string>();
            _labelTextList.Add(Resources.StrStudioServerColon);
            _labelTextList.Add(Resources.StrEmailColon);
            _labelTextList.Add(Resources.StrPasswordColon);
        }

        /// <summary>
        /// Initializes labels for text fields
        /// </summary>
        private void InitializeLabels()
        {
            // Non-editable, unbezeled and clear-backed, the labels read as static text, and right
            // alignment lines their ends up against the fields.
            StudioServerLabel = new NSTextField
            {
                StringValue = _labelTextList[0],
                TranslatesAutoresizingMaskIntoConstraints = false,
                Editable = false,
                Bezeled = false,
                BackgroundColor = NSColor.Clear,
                Alignment = NSTextAlignment.Right
            };
            this.ContentView.AddSubview(StudioServerLabel);

            EmailLabel = new NSTextField
            {
                StringValue = _labelTextList[1],
                TranslatesAutoresizingMaskIntoConstraints = false,
                Editable = false,
                Bezeled = false,
                BackgroundColor = NSColor.Clear,
                Alignment = NSTextAlignment.Right
            };
            this.ContentView.AddSubview(EmailLabel);

            PasswordLabel = new NSTextField
            {
                StringValue = _labelTextList[2],
                TranslatesAutoresizingMaskIntoConstraints = false,
                Editable = false,
                Bezeled = false,
                BackgroundColor = NSColor.Clear,
                Alignment = NSTextAlignment.Right
            };
            this.ContentView.AddSubview(PasswordLabel);

            TrailingLabel = new NSTextField
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Editable = false,
                Bezeled = false,
                BackgroundColor = NSColor.Clear
            };
            this.ContentView.AddSubview(TrailingLabel);
        }

        /// <summary>
        /// Loads studio login fields and combo box and added them as subviews.
        /// </summary>
        private void InitializeFields() 
        {
            // Seeded from the view model, so a remembered password appears already filled in.
            PasswordField = new NSSecureTextField
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                StringValue = ViewModel.Password
            };
            this.ContentView.AddSubview(PasswordField);

            EmailTextField = new NSTextField
            {
                StringValue = ViewModel.Username,
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            // Pushes the typed email to the view model when editing ends; OkPressed repeats this
            // so text still being edited is also included.
            EmailTextField.EditingEnded += (s, e) => UpdateUsername();
            this.ContentView.AddSubview(EmailTextField);

            // With UsesDataSource set, items come from ServerDataSource rather than an item list
            // stored in the combo box.
            StudioServerComboBox = new NSComboBox
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                UsesDataSource = true
            };
            StudioServerComboBox.DataSource = new ServerDataSource(ViewModel);
            // Setting the weak delegate to this panel is what routes comboBoxSelectionDidChange:
            // and controlTextDidEndEditing: to the exported methods below.
            StudioServerComboBox.WeakDelegate = this;
            // Finds the active server by comparing ServerURL strings; FindIndex gives -1 when no
            // listed server matches.
            var index = ViewModel.ServerList.Servers.FindIndex(s => s.ServerURL == ViewModel.ServerList.Active.ServerURL);
            StudioServerComboBox.SelectItem(index);
            this.ContentView.AddSubview(StudioServerComboBox);
        }

		/// <summary>
		/// Initializes components added to the ContentView
		/// </summary>
		private void InitializeComponents()
		{
            LostPasswordButton = new NSButton();
            // A borderless button that shows the pointing-hand cursor, styled below to look like a
            // link.
            LostPasswordButton = new ButtonWithCursor(NSCursor.PointingHandCursor);
            // Runs the view model's lost-password command with no parameter.
            LostPasswordButton.Activated += (sender, e) => ViewModel.RequestLostPasswordCommand.Execute(null);
            // Builds an attribute set with only a blue foreground colour, applied to the button
            // title so it reads as a hyperlink.
            var attributes = NSDictionary.FromObjectsAndKeys(
                new NSObject[] { NSColor.Blue }, new NSObject[] { NSStringAttributeKey.ForegroundColor }
            );
            var stringAttributes = new NSStringAttributes(attributes);
            NSAttributedString lostPasswordAttributedString = new NSAttributedString(Resources.StrLostPassword, stringAttributes);
            LostPasswordButton.AttributedTitle = lostPasswordAttributedString;
            LostPasswordButton.Bordered = false;
            LostPasswordButton.TranslatesAutoresizingMaskIntoConstraints = false;
            this.ContentView.AddSubview(LostPasswordButton);

            AddSpinner();

            // Starts unchecked; the handler reads RememberPasswordCheck, which has already been
            // assigned by the time the user can click it.
            RememberPasswordCheck = new CheckmarkLabelView(Resources.StrRememberPassword, false, (sender, e) => {
                ViewModel.RememberPassword = RememberPasswordCheck.State;
            }, new NativeControlFactory());
            RememberPasswordCheck.TranslatesAutoresizingMaskIntoConstraints = false;
            this.ContentView.AddSubview(RememberPasswordCheck);
		}

        /// <summary>
        /// Sets autolayout constraints between UI elements within the dialog.
        /// </summary>
        protected virtual void SetupConstraints()
        {
            // Main TextField Labels
            NSLayoutConstraint promptLabelTopConstraint = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1, 10);
            // Pins the invisible trailing label 20 points in from the content view's right edge.
            NSLayoutConstraint promptLabelLeftConstraint = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1, -20);
            // A multiplier of 0 turns this into a fixed width: 0 × content width +
            // TrailingLabelWidth, which is 0 points.
            NSLayoutConstraint promptLabelWidthConstraint = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0, TrailingLabelWidth);
            // The same multiplier-0 trick gives a fixed height of 20 points; the other height and
            // width constraints below use it too.
            NSLayoutConstraint promptLabelHeightConstraint = NSLayoutConstraint.Create(TrailingLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);

            // The first row sits 10 points below TitleField, and each later row is 10 points below
            // the label above it, so with 20-point labels the rows step down 30 points apiece.
            NSLayoutConstraint studioServerLabelTopConstraint = NSLayoutConstraint.Create(StudioServerLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1, 10);
            // Every leading label gets the width of the widest of the three label texts, so the
            // fields after them start at the same x position.
            NSLayoutConstraint studioServerLabelWidthConstraint = NSLayoutConstraint.Create(StudioServerLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0, LeadingLabelWidth); 
            NSLayoutConstraint studioServerLabelLeftConstraint = NSLayoutConstraint.Create(StudioServerLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 20);
            NSLayoutConstraint studioServerLabelHeightConstraint = NSLayoutConstraint.Create(StudioServerLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);

            NSLayoutConstraint emailLabelTopConstraint = NSLayoutConstraint.Create(EmailLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, StudioServerLabel, NSLayoutAttribute.Bottom, 1, 10);
            NSLayoutConstraint emailLabelWidthConstraint = NSLayoutConstraint.Create(EmailLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0, LeadingLabelWidth);
            NSLayoutConstraint emailLabelLeftConstraint = NSLayoutConstraint.Create(EmailLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 20);
            NSLayoutConstraint emailLabelHeightConstraint = NSLayoutConstraint.Create(EmailLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);

            NSLayoutConstraint passwordLabelTopConstraint = NSLayoutConstraint.Create(PasswordLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, EmailLabel, NSLayoutAttribute.Bottom, 1, 10);
            NSLayoutConstraint passwordLabelWidthConstraint = NSLayoutConstraint.Create(PasswordLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0, LeadingLabelWidth);
            NSLayoutConstraint passwordLabelLeftConstraint = NSLayoutConstraint.Create(PasswordLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 20);
            NSLayoutConstraint passwordLabelHeightConstraint = NSLayoutConstraint.Create(PasswordLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);

            // TextBoxes
            NSLayoutConstraint studioServerTextBoxTopConstraint = NSLayoutConstraint.Create(StudioServerComboBox, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1, 10);
            // Each input starts 10 points right of its own label.
            NSLayoutConstraint studioServerRowConstraint = NSLayoutConstraint.Create(StudioServerComboBox, NSLayoutAttribute.Left, NSLayoutRelation.Equal, StudioServerLabel, NSLayoutAttribute.Right, 1, 10);
            NSLayoutConstraint studioServerHeightConstraint = NSLayoutConstraint.Create(StudioServerComboBox, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);
            // The combo box, password field and lost-password link all copy the email field's
            // right edge, so only the email field needs a horizontal end of its own.
            NSLayoutConstraint studioServerRightConstraint = NSLayoutConstraint.Create(StudioServerComboBox, NSLayoutAttribute.Right, NSLayoutRelation.Equal, EmailTextField, NSLayoutAttribute.Right, 1, 0);

            // Positioned from the server label's bottom, not the combo box, so each field row
            // follows the label rows.
            NSLayoutConstraint emailBoxTopConstraint = NSLayoutConstraint.Create(EmailTextField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, StudioServerLabel, NSLayoutAttribute.Bottom, 1, 10);
            NSLayoutConstraint emailTextBoxRowConstraint = NSLayoutConstraint.Create(EmailTextField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, EmailLabel, NSLayoutAttribute.Right, 1, 10);
            NSLayoutConstraint emailTextBoxHeightConstraint = NSLayoutConstraint.Create(EmailTextField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);

            NSLayoutConstraint passwordTextBoxTopConstraint = NSLayoutConstraint.Create(PasswordField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, EmailLabel, NSLayoutAttribute.Bottom, 1, 10);
            NSLayoutConstraint passwordTextBoxRowConstraint = NSLayoutConstraint.Create(PasswordField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, PasswordLabel, NSLayoutAttribute.Right, 1, 10);
            NSLayoutConstraint passwordTextBoxHeightConstraint = NSLayoutConstraint.Create(PasswordField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);
            NSLayoutConstraint passwordFieldRightConstraint = NSLayoutConstraint.Create(PasswordField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, EmailTextField, NSLayoutAttribute.Right, 1, 0);

            // The checkbox sits 10 points under the password field, aligned with its left edge.
            NSLayoutConstraint rememberPasswordCheckTopConstraint = NSLayoutConstraint.Create(RememberPasswordCheck, NSLayoutAttribute.Top, NSLayoutRelation.Equal, PasswordField, NSLayoutAttribute.Bottom, 1, 10);
            NSLayoutConstraint rememberPasswordCheckLeftConstraint = NSLayoutConstraint.Create(RememberPasswordCheck, NSLayoutAttribute.Left, NSLayoutRelation.Equal, PasswordField, NSLayoutAttribute.Left, 1, 0);

            NSLayoutConstraint lostPasswordButtonTopConstraint = NSLayoutConstraint.Create(LostPasswordButton, NSLayoutAttribute.Top, NSLayoutRelation.Equal, PasswordField, NSLayoutAttribute.Bottom, 1, 10);
            NSLayoutConstraint lostPasswordButtonRightConstraint = NSLayoutConstraint.Create(LostPasswordButton, NSLayoutAttribute.Right, NSLayoutRelation.Equal, EmailTextField, NSLayoutAttribute.Right, 1, 0);
            // The link spans from 20 points right of the checkbox to the email field's right edge.
            NSLayoutConstraint lostPasswordButtonLeftConstraint = NSLayoutConstraint.Create(LostPasswordButton, NSLayoutAttribute.Left, NSLayoutRelation.Equal, RememberPasswordCheck, NSLayoutAttribute.Right, 1, 20);

            // The email field's right-edge constraint is missing from this set on purpose;
            // SetUpTextBoxRightConstraint adds it, so an override of either method must still give
            // it one.
            ContentView.AddConstraints(new NSLayoutConstraint[] { 
                promptLabelTopConstraint, promptLabelLeftConstraint, promptLabelWidthConstraint, promptLabelHeightConstraint, 
                studioServerLabelTopConstraint, studioServerLabelWidthConstraint, studioServerLabelLeftConstraint, studioServerLabelHeightConstraint, 
                emailLabelTopConstraint, emailLabelLeftConstraint, emailLabelWidthConstraint, emailLabelHeightConstraint,
                passwordLabelTopConstraint, passwordLabelLeftConstraint, passwordLabelWidthConstraint, passwordLabelHeightConstraint,
                studioServerTextBoxTopConstraint, studioServerRowConstraint, studioServerHeightConstraint, studioServerRightConstraint,
                emailBoxTopConstraint, emailTextBoxRowConstraint, emailTextBoxHeightConstraint, 
                passwordTextBoxTopConstraint, passwordTextBoxRowConstraint, passwordTextBoxHeightConstraint, passwordFieldRightConstraint,
                rememberPasswordCheckTopConstraint, rememberPasswordCheckLeftConstraint,
                lostPasswordButtonTopConstraint, lostPasswordButtonRightConstraint, lostPasswordButtonLeftConstraint
            });
        }

		/// <summary>
        /// Sets the right constraint of the email textbox, which the server combo box and the password textbox follow.
		/// </summary>
        protected virtual void SetUpTextBoxRightConstraint()
        {
			// Worked example: the trailing label is 0 points wide with its right edge 20 points
			// from the content view's right, so the email field ends 10 points further in, 30
			// points from the right edge.
			NSLayoutConstraint defaultTextBoxRightConstraint = NSLayoutConstraint.Create(EmailTextField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, TrailingLabel, NSLayoutAttribute.Left, 1, -10);
			ContentView.AddConstraint(defaultTextBoxRightConstraint);
        }

        /// <summary>
        /// Calls CreateCreateAccountButton on every read; the null check there makes repeated reads
        /// reuse one button.
        /// </summary>
        protected override List<NSButton> Buttons
        {
            get {
                CreateCreateAccountButton();

                var buttons = new List<NSButton>();
                buttons.Add(OKButton);
                buttons.Add(CancelButton);
                buttons.Add(CreateAccountButton);

                return buttons;
            }
        }

        private void CreateCreateAccountButton()
        {
            if(CreateAccountButton == null)
            {
				// The selector name matches the [Export("CreateAccount")] attribute below, so
				// clicking runs CreateAccount on this panel.
				CreateAccountButton = new NSButton
				{
					Title = Mirilix.Apple.Resources.Resources.StrCreateNewAccount,
					TranslatesAutoresizingMaskIntoConstraints = false,
					BezelStyle = NSBezelStyle.Rounded,
					Action = new ObjCRuntime.Selector("CreateAccount"),
					Target = this
				};
            }
        }
		#endregion
		#region Eventhandlers

        /// <summary>
        /// Moves keyboard focus to the email field when the view model asks for it, otherwise to
        /// the password field.
        /// </summary>
        private void HandleFocusUsername()
		{
			if (ViewModel.FocusUsername)
			{
				EmailTextField.BecomeFirstResponder();
			}
			else
			{
                PasswordField.BecomeFirstResponder();
			}
        }

        /// <summary>
        /// updates labels and fields based on changes to view model.
        /// </summary>
        /// <param name="sender">Sender that fire the property changed event</param>
        /// <param name="e">Event args containing property changed argument</param>
        public void HandlePropertyChanged(object sender, PropertyChangedEventArgs e) 
        {
            // Matches the view model's property-name strings exactly; any property not listed here
            // is ignored.
            switch (e.PropertyName) 
            {
                case "IsBusy":
                    // Blocks a second login from the OK button while one is running; ToggleFields
                    // covers the other controls.
                    OKButton.Enabled = !ViewModel.IsBusy;
                    ActivateSpinner();
                    break;
                case "Username":
                    EmailTextField.StringValue = ViewModel.Username;
                    break;
                case "Password":
                    PasswordField.StringValue = ViewModel.Password;
                    break;
                case "RememberPassword":
                    this.RememberPasswordCheck.SetState(ViewModel.RememberPassword);
                    break;
                case "ServerURL":
                    // Sets only the combo box's text, not its selected index.
                    this.StudioServerComboBox.StringValue = ViewModel.ServerURL;
                    break;
                case "FocusUsername":
                    // Set after a server is chosen in the combo box, so focus goes to whichever
                    // field still needs input.
                    HandleFocusUsername();
                    break;
            }
        }

        /// <summary>
        /// Update the URL string value to be that of what is in the textfield.
        /// </summary>
        private void UpdateServerURL()
        {
            // Empty or whitespace-only text is rejected by putting the view model's URL back. For
            // example, clearing the box to "  " redisplays the previous URL, so ServerURL is never
            // blanked here.
            if (string.IsNullOrWhiteSpace(StudioServerComboBox.StringValue))
            {
                StudioServerComboBox.StringValue = ViewModel.ServerURL;
            }
            else
            {
                ViewModel.ServerURL = StudioServerComboBox.StringValue;
            }
        }

        /// <summary>
        /// updates viewmodel username with what is in the email field.
        /// </summary>
        private void UpdateUsername() 
        {
            this.ViewModel.Username = EmailTextField.StringValue;
        }
		
        /// <summary>
        /// Updates fields based on if the spinner is loggingIn the user.
        /// </summary>
        private void ActivateSpinner() 
        {
            // Starts or stops the spinner to match IsBusy, then shows or hides it through
            // ToggleFields' default spinner handling.
            if(ViewModel.IsBusy)
            {
                Spinner.StartAnimation(ContentView);   
            }
            else
            {
                Spinner.StopAnimation(ContentView);   
            }
            ToggleFields(ViewModel.IsBusy);
        }

        /// <summary>
        /// Toggles fields on or off 
        /// </summary>
        /// <param name="pLoggingIn">Boolean pLoggingIn</param>
        private void ToggleFields(bool pLoggingIn, bool pToggleSpinner = true) 
        {
            // Only SetupUI passes false, because the initial toggle reflects UseOpenID rather than
            // a login in progress.
            if (pToggleSpinner) 
            {
                Spinner.Hidden = !pLoggingIn;
            }

            // Every input and secondary action is disabled while logging in; the OK button is
            // handled separately in HandlePropertyChanged.
            this.PasswordField.Enabled = !pLoggingIn;
            this.EmailTextField.Enabled = !pLoggingIn;
            this.StudioServerComboBox.Enabled = !pLoggingIn;

            this.CreateAccountButton.Enabled = !pLoggingIn;
            this.RememberPasswordCheck.Enabled = !pLoggingIn;
            this.LostPasswordButton.Enabled = !pLoggingIn;
        }
        #endregion

        #endregion

        #region Overrides
        protected override bool HasCancelButton { get { return true; } }

        protected override int Height { get { return 180; } }

        protected override int Width { get { return 400; } }

        /// <summary>
        /// Recomputed on every read by measuring the label texts, so _labelTextList must be loaded
        /// before any constraint reads it.
        /// </summary>
        protected int LeadingLabelWidth { get { return TextRenderingUtilities.MeasureMaximumTextWidth(_labelTextList, false); } }

        protected int TrailingLabelWidth { get { return 0; } }

        /// <summary>
        /// OKPressed instance override
        /// </summary>
        public override async void OkPressed()
        {
            // Commits the combo box and email text first, so values typed but not yet ended by an
            // editing event still reach the view model.
            UpdateServerURL();
            UpdateUsername();

            // This is an async void override, so catching here keeps a failed login or callback
            // from escaping the method.
            try
            {
                // The password is passed as the command parameter instead of being stored on the
                // view model here.
                await ViewModel.LoginCommandAsync.ExecuteAsync(PasswordField.StringValue);
                // The callback is optional; without it a finished login has no further step.
                if (_callback != null)
                {
                    await _callback();
                }
            }
            // swallow exception, LoginDialogViewModel already handled it and displayed the error. 
            catch { }
        }
        #endregion

        #region Export functions
        /// <summary>
		/// Wire up selection change event to server combo box
		/// </summary>
		[Export("comboBoxSelectionDidChange:")]
		void OnComboBoxSelectionDidChange(NSNotification pNotification)
		{
			// The panel is the delegate for its own controls, so this check ignores notifications
			// from anything other than the server combo box.
			if (pNotification.Object == StudioServerComboBox)
			{
				// ElementAtOrDefault returns null for -1 (no selection) or any index past the
				// list, so those cases change nothing.
				var newServer = ViewModel.ServerList.Servers.ElementAtOrDefault((int)StudioServerComboBox.SelectedIndex);
				if (newServer != null)
				{
				    ViewModel.ServerURL = newServer.ServerURL;
					// If the username is empty, set focus to username field
					if (String.IsNullOrEmpty(ViewModel.Username))
					{
						// Setting FocusUsername triggers HandlePropertyChanged, which moves focus
						// through HandleFocusUsername.
						ViewModel.FocusUsername = true;
					}
					// Else set focus to password field
					else
					{
						ViewModel.FocusUsername = false;
					}
				}
			}
		}

        /// <summary>
        /// Handles TextEditingEnd notification.
        /// </summary>
        /// <param name="notification">Notification data</param>
        [Export("controlTextDidEndEditing:")]
        void OnTextFieldEditEnding(NSNotification notification)
        {
            var currentObject = notification.Object;
            // Only the combo box is handled here; the email field commits through its own
            // EditingEnded handler.
            if (currentObject == StudioServerComboBox)
            {
                //Update the URL string value to be that of what is in the textfield.
                UpdateServerURL();
            }
        }
        #endregion

        #region Dialog Actions
        /// <summary>
        /// Dialog cleanup
        /// </summary>
        protected override void DialogClosed()
        {
            base.DialogClosed();
            // Detaching stops view model changes from updating controls after the dialog has
            // closed.
            ViewModel.PropertyChanged -= HandlePropertyChanged;
        }

        /// <summary>
        /// Closes dialog and presents the create account dialog
        /// </summary>
        [Export("CreateAccount")]
        public void CreateAccount()
        {
            // Closes this panel first, then hands the same callback to the create-account flow.
            this.Close();
            ViewModel.PresentCreateAccountDialogCommand.Execute(_callback);
        }

        /// <summary>
        /// ComboBoxDataSource for Server URLs
        /// </summary>
        class ServerDataSource : NSComboBoxDataSource
        {
            /// <summary>
            /// Reads the view model's server list on every query rather than keeping a copy, so the
            /// combo box shows the list as it is now.
            /// </summary>
            private readonly LoginDialogViewModel _viewModel;

            public ServerDataSource(LoginDialogViewModel pViewModel)
            {
                _viewModel = pViewModel;
            }

            /// <summary>
            /// Returns the count of the server list.
            /// </summary>
            /// <returns>number of items in combo box.</returns>
            /// <param name="comboBox">reference to combo box object.</param>
            public override nint ItemCount(NSComboBox comboBox)
            {
                return _viewModel.ServerList.Servers.Count;
            }

            /// <summary>
            /// pulls the url associated with its index from the server list.
            /// </summary>
            /// <returns>The <see cref="T:System.Object"/>.</returns>
            /// <param name="comboBox">reference to combo box object.</param>
            /// <param name="index">index in the server list to reference</param>
            public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
            {
                // Returns the server URL at that index, wrapped as an NSString for the combo box.
                return new NSString(_viewModel.ServerList.Servers[(int)index].ServerURL);
            }
        }

        #endregion
	}
}
