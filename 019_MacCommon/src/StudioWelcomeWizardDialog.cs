/*
 * Welcome panel that shows an image beside word-wrapped text, with three buttons repurposed from
 * the base panel: Defaults becomes Skip, Cancel becomes Login, and OK becomes Create account. Skip
 * only closes the panel. Login and Create account run the panel's OK handling and then execute the
 * view model's WelcomeWizardOptionCommand with the matching option. Building the panel turns off
 * the startup preference that shows the welcome dialog.
 */
using System;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.MacCommon.Properties;
using CoreGraphics;
using Foundation;
using AppKit;
using ObjCRuntime;
using PlatformCommon;
using SelleTro.Framework;
using MacUIControls;
using Mac.Common.Application;

namespace Mac.Common
{
    public class StudioWelcomeWizardDialog : BBPanel
    {
        readonly StudioWelcomeWizardViewModel _viewModel;

        BBLabel _welcomeText;
        NSImageView _studioImageView;
        /// <summary>
        /// Fixed panel height in points, returned by the Height override.
        /// </summary>
        const int DIALOG_HEIGHT = 330;

        public StudioWelcomeWizardDialog(StudioWelcomeWizardViewModel pViewModel, string pTitle)
            : base(pTitle)
        {
            _viewModel = pViewModel;
            CreateUI();
            LayoutUI();
            // Runs at construction, so the preference is cleared even if the panel is never shown
            // or is skipped.
            SetShowWelcomeWizardPreferenceToFalse();
        }

        /// <summary>
        /// Returning true makes the base panel provide the DefaultsButton and CancelButton that get
        /// relabelled below.
        /// </summary>
        protected override bool HasDefaultsButton
        {
            get
            {
                return true;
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
                return DIALOG_HEIGHT;
            }
        }

        void CreateUI()
        {
            CreateWelcomeTextView();
            CreateStudioImageView();
            CreateButtons();
        }

        void CreateWelcomeTextView()
        {
            _welcomeText = new BBLabel(Resources.StudioWelcomeDialogText);
            _welcomeText.TranslatesAutoresizingMaskIntoConstraints = false;
            _welcomeText.LineBreakMode = NSLineBreakMode.ByWordWrapping;
            ContentView.AddSubview(_welcomeText);
        }

        void CreateStudioImageView()
        {
            _studioImageView = new NSImageView();
            _studioImageView.TranslatesAutoresizingMaskIntoConstraints = false;
            _studioImageView.Image = ImageUtilities.GetImage(ResourcesMac.StudioSplash);
            ContentView.AddSubview(_studioImageView);
        }

        void CreateButtons()
        {
            CreateSkipButton();
            CreateLoginButton();
            CreateNewAccountButton();
        }

        void CreateSkipButton()
        {
            DefaultsButton.Title = Resources.StrSkip;
            // Selector names must match the Export attributes on the handler methods below.
            DefaultsButton.Action = new Selector("skip");
        }

        void CreateLoginButton()
        {
            CancelButton.Title = Resources.Login;
            CancelButton.Action = new Selector("login");
        }

        void CreateNewAccountButton()
        {
            OKButton.Action = new Selector("createAccount");
            OKButton.Title = Resources.StrCreateAccount;

            // If a width constraint exists, it is widened to the title width plus 20; for example,
            // a 110-point title gives 130. Without one, the button falls back to the small system
            // font.
            var widthConstraint = FindCreateAccountWidthConstraint();
            nfloat titleWidth = OKButton.AttributedTitle.Size.Width;
            if (widthConstraint != null)
                widthConstraint.Constant = titleWidth + 20;
            else
                OKButton.Font = NSFont.SystemFontOfSize(NSFont.SmallSystemFontSize);
        }

        NSLayoutConstraint FindCreateAccountWidthConstraint()
        {
            // Only the superview's constraints are searched, and only those whose first item is
            // the OK button.
            var constraints = OKButton.Superview.Constraints;
            foreach (var constraint in constraints)
            {
                if (constraint.FirstItem == OKButton && constraint.FirstAttribute == NSLayoutAttribute.Width)
                    return constraint;
            }
            return null;
        }

        void LayoutUI()
        {
            var views = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { _studioImageView, _welcomeText }, new NSString[] { new NSString("logo"), new NSString("welcomeText") });
            // Integer division; if Width were 450, the welcome text would be 300 points wide.
            var formatArray = NSLayoutConstraint.FromVisualFormat(String.Format("H:|-[logo]-[welcomeText(=={0})]-|", 2 * Width / 3), NSLayoutFormatOptions.None, null, views);
            // The width of _welcomeText is 2/3's the width of this view.
            ContentView.AddConstraints(formatArray);

            // The text is 300 points tall and pinned to the top; the image is placed vertically
            // between the title and the buttons.
            ConstraintUtilities.ApplyHeightConstraint(ContentView, _welcomeText, 300);
            ConstraintUtilities.SetPositionFromTop(ContentView, _welcomeText, 0);
            LayoutViewBelowTitle(_studioImageView);
            LayoutViewAboveButtons(_studioImageView);
        }

        [Export("skip")]
        void SkipPressed()
        {
            // Closes without OkPressed and without executing any option.
            Close();
        }

        [Export("login")]
        void LoginPressed()
        {
            // The panel's OK handling runs before the Login option is executed.
            OkPressed();
            _viewModel.WelcomeWizardOptionCommand.Execute(StudioWelcomeWizardViewModel.WelcomeWizardOptions.Login);
        }

        [Export("createAccount")]
        void CreateAccountPressed()
        {
            // Same order as Login, but with the CreateAccount option.
            OkPressed();
            _viewModel.WelcomeWizardOptionCommand.Execute(StudioWelcomeWizardViewModel.WelcomeWizardOptions.CreateAccount);
        }

        void SetShowWelcomeWizardPreferenceToFalse()
        {
            // Written directly to the shared preferences object.
            ApplePreferences.Keg.StartupShowWelcomeDialog = false;
        }
    }
}
