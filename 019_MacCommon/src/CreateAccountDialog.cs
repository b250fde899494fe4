/*
 * Runs a panel for creating a studio account, with server, e-mail, password, confirmation, a
 * remember-password checkbox and a display name stacked in a fixed vertical layout. E-mail, name
 * and checkbox edits are pushed into the view model as they happen, while both password fields are
 * read only when OK is pressed and handed to the create command inside a PasswordValidator. The
 * view model's IsBusy flag drives the OK button and a spinner; that handler is attached in the
 * constructor and removed in DialogClosed. A third button closes the panel and hands the same
 * callback to the login dialog command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.PDF;
using Foundation;
using MacUIControls;
using CoreGraphics;
using AppKit;
using ObjCRuntime;

namespace Mac.Common
{
    public class CreateAccountDialog : BBPanel
    {
        /// <summary>
        /// Awaited after OK, or forwarded to the login dialog; it may be null, which OkPressed
        /// checks.
        /// </summary>
        private Func<Task> _callback;

		public CreateAccountDialog( CreateAccountViewModel pViewModel, Func<Task> pCallback ) : base( Resources.StrCreateStudioAccount )
        {
            ViewModel = pViewModel;
            ViewModel.PropertyChanged += HandlePropertyChanged;
            _callback = pCallback;

            // The controls must exist before SetupConstraints references them, and Width reads the
            // content view's fitting size, which depends on those constraints, so this order
            // matters.
            AddControls();
            SetupConstraints();

            SetContentSize(new CGSize( Width, Height ));
        }

            public CreateAccountViewModel ViewModel { get; private set; }

		public CheckmarkLabelView RememberPasswordCheck { get; private set; }
		public BBLabelWithTextField ServerField { get; private set; }
		public BBLabelWithTextField UsernameField { get; private set; }
		public BBLabelWithTextField PasswordField { get; private set; }
		public BBLabelWithTextField ConfirmField { get; private set; }
		public BBLabelWithTextField NameField { get; private set; }
        public NSButton LoginButton { get; private set; }

		/// <summary>
		/// A new list is built on every read, but CreateLoginButton makes the login button only
		/// once, so each read returns the same three buttons in the order OK, Cancel, Login.
		/// </summary>
		protected override List<NSButton> Buttons
        {
            get
            {
                CreateLoginButton();
                var list = new List<NSButton>();
                list.Add(OKButton);
                list.Add(CancelButton);
                list.Add(LoginButton);

                return list;
            }
        }

        protected override bool HasCancelButton
        {
            get
            {
                return true;
            }
        }

        protected override int Height
        {
            get
            {
                return 260;
            }
        }

        protected override int Width
        {
            get
            {
                // Forty points wider than the width the content's constraints need, e.g. a fitting
                // width of 360 gives 400.
                return (int)ContentView.FittingSize.Width + 40;
            }
        }

	    /// <summary>
	    /// Only IsBusy is handled: while busy, OK is disabled so the create command cannot be
	    /// started again, and the spinner is shown; when it clears, both are reversed.
	    /// </summary>
	    public void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
	    {
	        switch (e.PropertyName)
	        {
	        case "IsBusy":
	            OKButton.Enabled = !ViewModel.IsBusy;
	            ActivateSpinner();
				break;
	        }
	    }

	    private void ActivateSpinner()
	    {
	        if (ViewModel.IsBusy)
	        {
	            Spinner.StartAnimation(ContentView);
	            Spinner.Hidden = false;
	        }
	        else
	        {
	            Spinner.StopAnimation(ContentView);
                Spinner.Hidden = true;
	        }
	    }

        private void AddControls()
        {
			var factory = new NativeControlFactory();
			var titles = new List<string> { Resources.StrServerColon, Resources.StrEmailColon, Resources.StrPasswordColon,
				Resources.StrConfirmColon, Resources.StrNameWithColon };

            // One shared label width keeps every text field starting at the same horizontal
            // position.
            int maxWidth = TextRenderingUtilities.MeasureMaximumTextWidth(titles, false);

            ServerField = new BBLabelWithTextField( Resources.StrServerColon, factory, maxWidth, false, 8, false);
            ServerField.Label.TextColor = NSColor.Black;
		    // The server comes from preferences, is read-only and is not bound to the view model.
		    ServerField.TextField.Editable = false;
 		    ServerField.StringValue = APreferences.Keg.StudioURL;
		    ContentView.AddSubview(ServerField);

			UsernameField = new BBLabelWithTextField( Resources.StrEmailColon, factory, maxWidth, false, 8, false);
            UsernameField.Label.TextColor = NSColor.Black;
            UsernameField.TextField.StringValue = ViewModel.Username;
            UsernameField.TextField.Changed += delegate {
				ViewModel.Username = UsernameField.TextField.StringValue;
            };
            ContentView.AddSubview(UsernameField);

			// The password rows get no Changed handler; their values are read only in OkPressed.
			PasswordField = new BBLabelWithTextField( Resources.StrPasswordColon, factory, maxWidth, true, 8, false);
            PasswordField.Label.TextColor = NSColor.Black;
            ContentView.AddSubview(PasswordField);

			ConfirmField = new BBLabelWithTextField( Resources.StrConfirmColon, factory, maxWidth, true, 8, false);
            ConfirmField.Label.TextColor = NSColor.Black;
            ContentView.AddSubview(ConfirmField);

 		    // The callback copies the checkbox state into the view model on each toggle.
 		    RememberPasswordCheck = new CheckmarkLabelView( Resources.StrRememberPassword, false, delegate {
 		        ViewModel.RememberPassword = RememberPasswordCheck.State;
            }, factory );
 		    RememberPasswordCheck.TranslatesAutoresizingMaskIntoConstraints = false;
		    ContentView.AddSubview(RememberPasswordCheck);

			NameField = new BBLabelWithTextField( Resources.StrNameWithColon, factory, maxWidth, false, 8, false);
            NameField.Label.TextColor = NSColor.Black;
            NameField.TextField.Changed += delegate {
				ViewModel.DefaultNameForSession = NameField.TextField.StringValue;
            };
            NameField.TextField.StringValue = ViewModel.DefaultNameForSession;
            ContentView.AddSubview(NameField);

            AddSpinner();
        }

        private void SetupConstraints()
        {
            LayoutViewBelowTitle(ServerField);
            AddFullWidthConstraint(ServerField);
            AddFullWidthConstraint(UsernameField);
            AddFullWidthConstraint(PasswordField);
            AddFullWidthConstraint(ConfirmField);
            AddFullWidthConstraint(NameField);

			// Despite its name, this dictionary is passed as the views argument; its keys are the
			// names used in the format string below.
			var metrics = NSMutableDictionary.FromObjectsAndKeys(new NSView[] {ServerField, UsernameField, PasswordField, ConfirmField, RememberPasswordCheck, NameField},
                new NSString[] { new NSString("Server"), new NSString("User"), new NSString("Password"), new NSString("Confirm"), new NSString("Remember"), new NSString("Name")});
			// Stacks the six controls with 10-point gaps. All but the checkbox are fixed at 20
			// high, so the stack is 5×20 + 5×10 = 150 points plus the checkbox's own height.
			var vertical = NSLayoutConstraint.FromVisualFormat("V:[Server(==20)]-10-[User(==20)]-10-[Password(==20)]-10-[Confirm(==20)]-10-[Remember]-10-[Name(==20)]",
                NSLayoutFormatOptions.None, null, metrics);
			ContentView.AddConstraints(vertical);

			// The checkbox has no full-width constraint; instead its left edge lines up with the
			// server text field and it ends 20 points from the right edge.
			var left = NSLayoutConstraint.Create(RememberPasswordCheck, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ServerField.TextField, NSLayoutAttribute.Left, 1, 0);
			var right = NSLayoutConstraint.Create(RememberPasswordCheck, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1, -20);
            ContentView.AddConstraints(new NSLayoutConstraint[]{left, right});
        }

        private void CreateLoginButton()
		{
			if (LoginButton == null)
			{
                LoginButton = new NSButton();
                LoginButton.Title = Resources.StrLoginWithExistingAccount;
                LoginButton.TranslatesAutoresizingMaskIntoConstraints = false;
                LoginButton.BezelStyle = NSBezelStyle.Rounded;
                // The selector must match the Export name on LaunchLogin for the button's
                // target-action to reach it.
                LoginButton.Action = new Selector( "LaunchLogin" );
                LoginButton.Target = this;
			}
		}

        [Export( "LaunchLogin" )]
		public void LaunchLogin()
		{
            // Closes first, then gives the login command the stored callback, so the login flow
            // receives the same continuation.
            Close();
			ViewModel.PresentLoginDialogCommand.Execute( _callback );
		}

        public override async void OkPressed()
		{
			// Raw password and confirmation are wrapped together for the command; the dialog
			// itself does no comparison.
			var validator = new PasswordValidator( PasswordField.StringValue, ConfirmField.StringValue );

			ViewModel.CreateAccountCommand.Execute( validator );

            // The callback is awaited as soon as Execute returns; the command's outcome is not
            // checked here.
            if ( _callback != null )
			{
				await _callback();
			}
		}

        protected override void DialogClosed()
        {
            base.DialogClosed();
            // Detaching here stops a closed dialog from reacting to later IsBusy changes.
            ViewModel.PropertyChanged -= HandlePropertyChanged;
        }
	}
}
