/*
 * Builds a fixed-size panel that gathers sharing options for the view model's current file in its
 * current project: how long to share it, an optional password entered twice, and a flatten flag.
 * The constructor reads the names and builds the option-to-title map, then SetupUI creates both
 * sections, lays them out and syncs the password fields, and only then subscribes to the view
 * model's PropertyChanged. User changes flow into the view model through control delegates, and
 * HandlePropertyChanged mirrors the view model back onto the controls. DialogClosed removes the
 * subscription. OkPressed checks the passwords, runs OkCommand with the password or an empty
 * string, and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Foundation;
using Mac.Common.Application;
using MacUIControls;

namespace Mac.Common
{
    /// <summary>
    /// A panel used for prepping the required information for sharing a file.
    /// </summary>
    public class ShareLinkDialog : BBPanel
    {

        #region Members

        // Constant member variables

        private readonly string FILE_NAME;
        private readonly string PROJECT_NAME;
        private readonly string FILE_NAME_LABEL = Resources.StrFileNameColon;
        private readonly string PROJECT_NAME_LABEL = Resources.StrProjectNameColon;
        /// <summary>
        /// Maps each share option to its localized popup title, and is used in both directions.
        /// CreateFileDurationDropDown and HandlePropertyChanged go from option to title, and
        /// SetDuration searches titles to get back the option, so titles must be distinct. An
        /// option missing from the map yields a null title from TryGetValue.
        /// </summary>
        private readonly Dictionary<ShareLinkViewModel.ShareFileOptionsEnum, string> SHARE_FILE_ENUM_MAPPING;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShareLinkDialog" /> class.
        /// </summary>
        /// <param name="pViewModel">
        /// The view model containing data and business logic to control this share dialog.
        /// </param>
        public ShareLinkDialog(ShareLinkViewModel pViewModel) : base(Resources.StrShareFile)
        {
            // Everything SetupUI reads must be set first: the names feed the labels, and the
            // mapping fills the duration popup.
            ViewModel = pViewModel;
            PROJECT_NAME = ViewModel.CurrentProject.Info.Name;
            FILE_NAME = ViewModel.CurrentNode.ProjectFile.Info.Name;
            SHARE_FILE_ENUM_MAPPING = new Dictionary<ShareLinkViewModel.ShareFileOptionsEnum, string>
            {
                {ShareLinkViewModel.ShareFileOptionsEnum.Project, Resources.StrLifetimeOfProject},
                {ShareLinkViewModel.ShareFileOptionsEnum.OneDay, Resources.StrOneDay}
            };



            // Controls are built before the subscription, so no view-model event can reach a
            // handler while its controls are still null.
            SetupUI();
            // The view model's event now holds a reference to this dialog until DialogClosed
            // unsubscribes.
            ViewModel.PropertyChanged += HandlePropertyChanged;
        }

        #endregion

        #region Properties

        private ShareLinkViewModel ViewModel { get; set; }

        public NSView FileInformationSection { get; private set; }
        public BBLabel ProjectNameLabel { get; private set; }
        public BBLabel ProjectName { get; private set; }
        public BBLabel FileNameLabel { get; private set; }
        public BBLabel FileName { get; private set; }

        public NSView ShareSettingsSection { get; private set; }
        public PopUpButtonLabelView ShareFileDuration { get; private set; }
        public CheckmarkLabelView RequirePassword { get; private set; }
        public BBLabelWithTextField Password { get; private set; }
        public BBLabelWithTextField ConfirmPassword { get; private set; }
        public CheckmarkLabelView Flatten { get; private set; }

        /// <summary>
        /// Asks the base panel for a Cancel button in addition to OK.
        /// </summary>
        protected override bool HasCancelButton
        {
            get { return true; }
        }


        #endregion

        #region Protected Overrides

        // Height in pixels of the panel
        protected override int Height
        {
            get { return 340; }
        }

        // Width in pixels of the panel
        protected override int Width
        {
            // Also feeds the wrap width of the name labels in InitializeFileInformation.
            get { return 450; }
        }

        #endregion

        #region Setup

        /// <summary>
        /// Controls must exist before AddSection and LayoutComponents, because both reference them
        /// and the constraints are built from them.
        /// </summary>
        private void SetupUI()
        {
            InitializeFileInformation();
            InitializeShareSettings();
            AddSpinner();

            // The returned section view becomes the anchor for the settings section, which is
            // stacked below it and above the button strip.
            SectionView fileInformationSection = AddSection(FileInformationSection, Resources.FileInformation, TitleField, 75, null, true);
            AddSection(ShareSettingsSection, Resources.StrShareSettings, fileInformationSection, 0, ButtonStrip, false);
            LayoutComponents();

            // Applies the starting PasswordRequired value to the text fields. The event handler
            // only reacts to later changes, so without this call the fields would start editable
            // and uncolored even when no password is required.
            HandlePasswordToggleChanged();
        }

        private void InitializeFileInformation()
        {
            FileInformationSection = new NSView { TranslatesAutoresizingMaskIntoConstraints = false };

            ProjectNameLabel = new BBLabel(PROJECT_NAME_LABEL) { TranslatesAutoresizingMaskIntoConstraints = false };
            ProjectName = new BBLabel(PROJECT_NAME) { TranslatesAutoresizingMaskIntoConstraints = false, LineBreakMode = NSLineBreakMode.CharWrapping };
            FileNameLabel = new BBLabel(FILE_NAME_LABEL) { TranslatesAutoresizingMaskIntoConstraints = false };
            FileName = new BBLabel(FILE_NAME) { TranslatesAutoresizingMaskIntoConstraints = false, LineBreakMode = NSLineBreakMode.CharWrapping };

            // The widest label decides how much room is left for the values. For example, if the
            // widest label measures 100, each name wraps at 450 - 100 - 20 = 330 points, breaking
            // at any character.
            int maxWidth =
                TextRenderingUtilities.MeasureMaximumTextWidth(new List<string> { PROJECT_NAME_LABEL, FILE_NAME_LABEL });
            ProjectName.PreferredMaxLayoutWidth = Width - maxWidth - 20;
            FileName.PreferredMaxLayoutWidth = Width - maxWidth - 20;

            FileInformationSection.AddSubview(ProjectNameLabel);
            FileInformationSection.AddSubview(FileNameLabel);
            FileInformationSection.AddSubview(ProjectName);
            FileInformationSection.AddSubview(FileName);
        }

        private void InitializeShareSettings()
        {
            // One factory is shared by every control in the settings section.
            var factory = new NativeControlFactory();

            ShareSettingsSection = new NSView { TranslatesAutoresizingMaskIntoConstraints = false };

            string password = Resources.StrPasswordColon;
            string confirmPassword = Resources.StrConfirmPasswordColon;
            string durationTitle = Resources.StrShareFileForColon;
            // The widest of the three titles is passed to both password rows so their labels are
            // the same width. The duration label is later constrained to the Password label's
            // width, so all three line up.
            int maxWidth = TextRenderingUtilities.MeasureMaximumTextWidth(new List<string>
            {
                password, confirmPassword, durationTitle
            });

            // SetDuration runs when the user picks a duration, and it writes the chosen option
            // into the view model.
            ShareFileDuration = CreateFileDurationDropDown(factory, ShareSettingsSection, SetDuration, Resources.StrShareFileForColon);
            // The checkbox starts from the view model's value, and each click writes its state
            // back. When the view model raises PropertyChanged for PasswordRequired,
            // HandlePasswordToggleChanged enables or disables the fields.
            RequirePassword = new CheckmarkLabelView(Resources.StrPasswordRequired, ViewModel.PasswordRequired,
                delegate
                {
                    ViewModel.PasswordRequired = RequirePassword.State;
                }, factory)
            { TranslatesAutoresizingMaskIntoConstraints = false };
            Password = new BBLabelWithTextField(password, factory, maxWidth, isSecureText: true, fieldHeight: 8)
            { TranslatesAutoresizingMaskIntoConstraints = false };
            ConfirmPassword = new BBLabelWithTextField(confirmPassword, factory, maxWidth, isSecureText: true, fieldHeight: 8)
            { TranslatesAutoresizingMaskIntoConstraints = false };
            // Starts unchecked regardless of the view model, and is never refreshed from it. Only
            // clicks are written into ViewModel.Flatten.
            Flatten = new CheckmarkLabelView(Resources.Flatten, false,
                delegate
                {
                    ViewModel.Flatten = Flatten.State;
                }, factory)
            { TranslatesAutoresizingMaskIntoConstraints = false };

            ShareSettingsSection.AddSubview(ShareFileDuration);
            ShareSettingsSection.AddSubview(RequirePassword);
            ShareSettingsSection.AddSubview(Password);
            ShareSettingsSection.AddSubview(ConfirmPassword);
            ShareSettingsSection.AddSubview(Flatten);
        }

        private void LayoutComponents()
        {
            // Fixed height in points given to the password checkbox, both password rows and the
            // flatten row.
            int separator = 22;

            // Views and keys pair up by position, so both arrays must keep the same order. The
            // keys must match the names in the visual-format strings; the text fields are
            // addressed as PasswordTxt and ConfirmPasswordTxt.
            var elementsDictionary = NSMutableDictionary.FromObjectsAndKeys(
                new NSView[]
                {
                    ProjectNameLabel,
                    ProjectName,
                    FileNameLabel,
                    FileName,
                    ShareFileDuration,
                    RequirePassword,
                    Password,
                    Password.TextField,
                    ConfirmPassword,
                    ConfirmPassword.TextField,
                    Flatten,
                },
                new NSString[]
                {
                    new NSString("ProjectNameLabel"),
                    new NSString("ProjectName"),
                    new NSString("FileNameLabel"),
                    new NSString("FileName"),
                    new NSString("ShareFileDuration"),
                    new NSString("RequirePassword"),
                    new NSString("Password"),
                    new NSString("PasswordTxt"),
                    new NSString("ConfirmPassword"),
                    new NSString("ConfirmPasswordTxt"),
                    new NSString("Flatten"),
                });

            // file info vertical
            var fileInfoVConstraints = NSLayoutConstraint.FromVisualFormat("V:|[ProjectNameLabel]-5-[FileNameLabel]", 0, null, elementsDictionary);
            // The label column and the value column are stacked separately. Each is pinned only to
            // the section's top, with 5 points between rows.
            FileInformationSection.AddConstraints(fileInfoVConstraints);

            var projNameVConstraints = NSLayoutConstraint.FromVisualFormat("V:|[ProjectName]-5-[FileName]", 0, null, elementsDictionary);
            FileInformationSection.AddConstraints(projNameVConstraints);

            // file info horizontal
            var projNameHConstraints = NSLayoutConstraint.FromVisualFormat("H:|-[ProjectNameLabel]-[ProjectName]-|", 0, null, elementsDictionary);
            // Each row runs edge to edge with standard spacing, so a long name wraps instead of
            // pushing past the section.
            FileInformationSection.AddConstraints(projNameHConstraints);

            var fileNameHConstraints = NSLayoutConstraint.FromVisualFormat("H:|-[FileNameLabel]-[FileName]-|", 0, null, elementsDictionary);
            FileInformationSection.AddConstraints(fileNameHConstraints);

            // align left
            FileInformationSection.AddConstraint(NSLayoutConstraint.Create(FileName, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ProjectName, NSLayoutAttribute.Left, 1, 0));

            // settings vertical

            var settingsHConstraints = NSLayoutConstraint.FromVisualFormat($"V:|[ShareFileDuration]-[RequirePassword(=={separator})]-[Password(=={separator})]-[ConfirmPassword(=={separator})]-[Flatten(=={separator})]", 0, null, elementsDictionary);
            // Chains the settings vertically from the top: the duration popup, then four rows of
            // fixed height with standard spacing.
            ShareSettingsSection.AddConstraints(settingsHConstraints);
            // The checkbox's label is held 12 points below the popup. This adds to the chain
            // above, which positions the whole checkbox view.
            ShareSettingsSection.AddConstraint(NSLayoutConstraint.Create(RequirePassword.Label, NSLayoutAttribute.Top, NSLayoutRelation.Equal, ShareFileDuration, NSLayoutAttribute.Bottom, 1, 12));
            ShareSettingsSection.AddConstraint(NSLayoutConstraint.Create(Password.Label, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ShareSettingsSection, NSLayoutAttribute.Left, 1, 0));
            ShareSettingsSection.AddConstraint(NSLayoutConstraint.Create(ConfirmPassword.Label, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ShareSettingsSection, NSLayoutAttribute.Left, 1, 0));
            // The text fields end 20 points short of the section's right edge, while their labels
            // sit flush left.
            ShareSettingsSection.AddConstraint(NSLayoutConstraint.Create(Password.TextField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ShareSettingsSection, NSLayoutAttribute.Right, 1, -20));
            ShareSettingsSection.AddConstraint(NSLayoutConstraint.Create(ConfirmPassword.TextField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ShareSettingsSection, NSLayoutAttribute.Right, 1, -20));
            // Keeps the flatten checkbox's label 12 points below the confirm-password row.
            ShareSettingsSection.AddConstraint(NSLayoutConstraint.Create(Flatten.Label, NSLayoutAttribute.Top, NSLayoutRelation.Equal, ConfirmPassword, NSLayoutAttribute.Bottom, 1, 12));

            // settings horizontal
            ShareSettingsSection.AddConstraint(NSLayoutConstraint.Create(RequirePassword, NSLayoutAttribute.Left, NSLayoutRelation.Equal, Password.TextField, NSLayoutAttribute.Left, 1, 0));
            // The checkboxes start where the text fields start, so they form one column with the
            // fields.
            ShareSettingsSection.AddConstraint(NSLayoutConstraint.Create(Flatten, NSLayoutAttribute.Left, NSLayoutRelation.Equal, Password.TextField, NSLayoutAttribute.Left, 1, 0));
            // The duration label takes the Password label's right edge and width, so the popup
            // lines up with the text fields.
            ShareSettingsSection.AddConstraint(NSLayoutConstraint.Create(ShareFileDuration.Label, NSLayoutAttribute.Right, NSLayoutRelation.Equal, Password.Label, NSLayoutAttribute.Right, 1, 0));
            ShareSettingsSection.AddConstraint(NSLayoutConstraint.Create(ShareFileDuration.Label, NSLayoutAttribute.Width, NSLayoutRelation.Equal, Password.Label, NSLayoutAttribute.Width, 1, 0));

        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the property changed event for this view model.
        /// </summary>
        /// <param name="sender">
        /// The sender of the event.
        /// </param>
        /// <param name="pEventArgs">
        /// The property changed event args.
        /// </param>
        public void HandlePropertyChanged(object sender, PropertyChangedEventArgs pEventArgs)
        {
            // Only these three property names are handled; changes to any other property are
            // ignored.
            switch (pEventArgs.PropertyName)
            {
                case nameof(ViewModel.PasswordRequired):
                    HandlePasswordToggleChanged();
                    break;
                case nameof(ViewModel.SelectedShareFileDuration):
                    // Reverse of SetDuration. It moves the popup to the title of the view model's
                    // current option, which also echoes back a choice the user just made.
                    SHARE_FILE_ENUM_MAPPING.TryGetValue(ViewModel.SelectedShareFileDuration, out var itemTitle);
                    ShareFileDuration.PopupButton.SelectItem(itemTitle);
                    break;
                case nameof(ViewModel.IsBusy):
                    // ToggleSpinner reads IsBusy itself rather than taking it from the event.
                    ToggleSpinner();
                    break;
            }
        }

        private void ToggleSpinner()
        {
            // Animation and visibility are switched together, so the spinner is only shown while
            // it is spinning.
            if (ViewModel.IsBusy)
            {
                Spinner.StartAnimation(null);
                Spinner.Hidden = false;
            }
            else
            {
                Spinner.StopAnimation(null);
                Spinner.Hidden = true;
            }
        }

        private void HandlePasswordToggleChanged()
        {
            // When no password is required, any typed text is erased, and editing in progress is
            // ended so the field editor does not restore it.
            if (!ViewModel.PasswordRequired)
            {
                Password.TextField.StringValue = string.Empty;
                Password.TextField.AbortEditing();
                ConfirmPassword.TextField.StringValue = string.Empty;
                ConfirmPassword.TextField.AbortEditing();
            }

            // Disable editing textfields
            Password.TextField.Editable = ViewModel.PasswordRequired;
            // The fields can only be typed in while a password is required.
            ConfirmPassword.TextField.Editable = ViewModel.PasswordRequired;

            // Gray out password textfields
            Password.TextField.BackgroundColor = ViewModel.PasswordRequired ? NSColor.Clear : NSColor.LightGray;
            // Light gray marks the disabled state; the background is clear while editable.
            ConfirmPassword.TextField.BackgroundColor = ViewModel.PasswordRequired ? NSColor.Clear : NSColor.LightGray;
        }

        /// <summary>
        /// Stops listening to property changes of the view model
        /// </summary>
        protected override void DialogClosed()
        {
            // Balances the subscription made in the constructor.
            ViewModel.PropertyChanged -= HandlePropertyChanged;
        }


        /// <summary>
        /// OkPressed only sends a password after the two entries pass the view model's check. The
        /// dialog closes after OkCommand completes.
        /// </summary>
        public override async void OkPressed()
        {
            if (ViewModel.PasswordRequired)
            {
                // PasswordsMatch returns null when the pair is acceptable, and otherwise returns
                // the message shown to the user.
                var passwordError = ViewModel.PasswordsMatch(Password.StringValue, ConfirmPassword.StringValue);

                if (passwordError == null)
                {
                    // The panel closes only after the command's awaited work has finished.
                    await ViewModel.OkCommand.ExecuteAsync(Password.StringValue);
                    Close();
                }
                else
                {
                    // On a mismatch the error is shown and both fields are cleared, but the dialog
                    // stays open for another try.
                    AApplicationMac.Core.ShowErrorAlert(Resources.Error, passwordError);
                    Password.TextField.StringValue = string.Empty;
                    ConfirmPassword.TextField.StringValue = string.Empty;
                }
            }
            else
            {
                // Without a required password, the command always receives an empty string,
                // whatever the fields contain.
                await ViewModel.OkCommand.ExecuteAsync(string.Empty);
                Close();
            }
        }

        /// <summary>
        /// Finds the option by comparing the selected item's title with the map's values. If no
        /// title matches, FirstOrDefault returns a default pair, so the enum's default value is
        /// stored.
        /// </summary>
        private void SetDuration(object sender, EventArgs e)
        {
            ViewModel.SelectedShareFileDuration = SHARE_FILE_ENUM_MAPPING.FirstOrDefault(x =>
                x.Value == ShareFileDuration.PopupButton.SelectedItem.Title).Key;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// The popup is 190 points wide, with its label right-aligned. Items are added in the order
        /// of AvailableShareFileOptions.
        /// </summary>
        private PopUpButtonLabelView CreateFileDurationDropDown(IControlFactory pFactory, NSView pParentView, EventHandler pEventHandler, string pTitle)
        {
            var popUpButtonLabelView = new PopUpButtonLabelView(pTitle, pEventHandler, pFactory, pPopupButtonWidth: 190) { Alignment = NSTextAlignment.Right, TranslatesAutoresizingMaskIntoConstraints = false };

            foreach (ShareLinkViewModel.ShareFileOptionsEnum shareFileDuration in ViewModel.AvailableShareFileOptions)
            {
                // An option without a mapping adds an item whose title is null.
                SHARE_FILE_ENUM_MAPPING.TryGetValue(shareFileDuration, out var itemTitle);
                popUpButtonLabelView.PopupButton.AddItem(itemTitle);
            }

            return popUpButtonLabelView;
        }

        #endregion
    }
}
