/*
 * Shows the last step of registration. ShowModal checks the license it is given. If the license is
 * registered, has a well-formed serial number and its keys authorize, the method fills three
 * labels and may run the window modally. Otherwise it sends the caller back to the serial-number
 * or activation screen through the license's CurrentScreen and the returned result. It warns when
 * there is no license, and logs and cancels on any exception. The base constructor builds the
 * label layout through the overridden InitRegistrationInfoView, so the labels exist before
 * ShowModal can be called.
 */
namespace ElriLio.Registration
{
    using Mirilix.Apple.Resources;
    using Mirilix.Core.Registration;
    using Mirilix.Core.Registration.Dependencies;
    using Mirilix.Core.Registration.Properties;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.GUI;
    using MacUIControls;
    using System;

    public class FinishRegistrationDialog : RegistrationBaseDialog, IRegistrationFinishDialog, Mirilix.Core.Utilities.GUI.IWindow, Mirilix.Core.Utilities.GUI.IControl
    {
        /// <summary>
        /// Set on each ShowModal call and used for the warning box when no license is passed.
        /// </summary>
        private RegistrationModel _registrationModel;

        public FinishRegistrationDialog() : base(Mirilix.Apple.Resources.Resources.StrFinishRegistration)
        {
        }

        public BBLabel AuthSuccessfulLabel { get; private set; }

        /// <summary>
        /// Hides the base class SubtitleLabel, which this class never assigns.
        /// </summary>
        public BBLabel SubtitleLabel { get; private set; }

        public BBLabel UninstallNoteLabel { get; private set; }

        /// <summary>
        /// The base constructor calls this before this class's constructor body runs. It replaces
        /// the base layout, so only these three labels are created and the base ProductLabel,
        /// VersionLabel and TrialLimitLabel stay unset in this dialog.
        /// </summary>
        protected override void InitRegistrationInfoView()
        {
            this.AuthSuccessfulLabel = new BBLabel(string.Empty);
            this.AuthSuccessfulLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            this.RegistrationInfoView.AddSubview(this.AuthSuccessfulLabel);
            base.AddFullWidthConstraint(this.RegistrationInfoView, this.AuthSuccessfulLabel, 20);
            base.AddStandardHeightConstraint(this.RegistrationInfoView, this.AuthSuccessfulLabel);
            this.RegistrationInfoView.AddConstraint(AppKit.NSLayoutConstraint.Create(this.AuthSuccessfulLabel, AppKit.NSLayoutAttribute.Top, AppKit.NSLayoutRelation.Equal, this.RegistrationInfoView, AppKit.NSLayoutAttribute.Top, 1f, 0f));
            this.SubtitleLabel = new BBLabel(string.Empty);
            this.SubtitleLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            this.RegistrationInfoView.AddSubview(this.SubtitleLabel);
            base.AddFullWidthConstraint(this.RegistrationInfoView, this.SubtitleLabel, 20);
            // The fixed height of 50 leaves room for the two-line thank-you text that UpdateUI
            // writes.
            ConstraintUtilities.SetComponentHeight(this.RegistrationInfoView, this.SubtitleLabel, 50);
            base.LayoutViewBelowView(this.RegistrationInfoView, this.SubtitleLabel, this.AuthSuccessfulLabel);
            this.UninstallNoteLabel = new BBLabel(string.Empty);
            this.UninstallNoteLabel.Cell.LineBreakMode = AppKit.NSLineBreakMode.ByWordWrapping;
            this.UninstallNoteLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            this.RegistrationInfoView.AddSubview(this.UninstallNoteLabel);
            base.AddFullWidthConstraint(this.RegistrationInfoView, this.UninstallNoteLabel, 20);
            ConstraintUtilities.SetComponentHeight(this.RegistrationInfoView, this.UninstallNoteLabel, 50);
            base.LayoutViewBelowView(this.RegistrationInfoView, this.UninstallNoteLabel, this.SubtitleLabel);
        }

        public BBDialogResult ShowModal(IWindow pOwner, bool pStayOnTop, bool pShowFinish, IDataLicense pLicense, RegistrationModel pModel)
        {
            this._registrationModel = pModel;
            base._dataLicense = pLicense;
            try
            {
                if (base._dataLicense != null)
                {
                    // Registered is a string flag. The serial must be longer than five characters
                    // with a digit at index 3, so "ABC4XYZ" passes and "ABC" fails on length. A
                    // null SerialNumber throws here and ends in Cancel.
                    if ((base._dataLicense.Registered == "True") && ((base._dataLicense.SerialNumber.Length > 5) && char.IsDigit(base._dataLicense.SerialNumber[3])))
                    {
                        // AuthorizeKeys is evaluated first, and Authorized is read only if it
                        // returns true.
                        if (base._dataLicense.AuthorizeKeys(base._dataLicense.ComputerKey) && (base._dataLicense.Authorized == "True"))
                        {
                            this.UpdateUI();
                            // Yes is returned whether or not the window is shown.
                            if (base._dataLicense.ShowFinishScreen)
                            {
                                this.RunModal();
                                return BBDialogResult.Yes;
                            }
                            return BBDialogResult.Yes;
                        }
                        // The keys did not authorize, so the license is pointed at the activation
                        // screen.
                        base._dataLicense.CurrentScreen = DataLicenseScreens.ActivationScreen;
                        return BBDialogResult.ActivationScreen;
                    }
                    // The serial check failed, so the registered flag is cleared and the serial
                    // screen is selected. The result is still ActivationScreen, so callers must
                    // read CurrentScreen to tell the two cases apart.
                    base._dataLicense.Registered = "False";
                    base._dataLicense.CurrentScreen = DataLicenseScreens.SerialNumberScreen;
                    return BBDialogResult.ActivationScreen;
                }
                // No license was given, so the user is warned and the result is No.
                this._registrationModel.MsgBox(pOwner, Mirilix.Core.Registration.Properties.Resources.WARN_PROC_LICENSE_FILE, IUIMsgBoxEnums.MSGBOX_BUTTONS.MSGBOX_OK, IUIMsgBoxEnums.MSGBOX_ICON.MSGBOX_ICON_WARNING, 0x33, true);
                return BBDialogResult.No;
            }
            catch (Exception exception)
            {
                // Any exception, including one thrown by a license getter, is logged and mapped to
                // Cancel.
                RegistrationModel.log.Err("FinishRegistrationDialog ProcessShow", null, exception);
                return BBDialogResult.Cancel;
            }
        }

        /// <summary>
        /// Hides the base UpdateUI rather than overriding it, and fills only the labels this class
        /// created.
        /// </summary>
        private void UpdateUI()
        {
            this.AuthSuccessfulLabel.StringValue = RegistrationStrings.MsgAuthSuccessful;
            // Gives the thank-you text, a colon, then a new line indented by four spaces holding
            // product name, version word and version number.
            this.SubtitleLabel.StringValue = string.Concat(new object[] { RegistrationStrings.MsgThankYou, ":\n    ", base._dataLicense.ProductName, " ", Mirilix.Apple.Resources.Resources.StrVersion, " ", base._dataLicense.VersionNumberStringFormated });
            this.UninstallNoteLabel.StringValue = Mirilix.Apple.Resources.Resources.StrUnregisterBeforeUninstallWarning;
        }
    }
}
