/*
 * Decides, for an already registered license, whether authorization is finished, should be tried
 * over the web, or needs the user to choose between online and manual authorization. ShowModal
 * checks the license and, on its first pass, runs web authorization without showing the window.
 * Only a later pass shows the radio-button window. The button handlers then set the license's
 * CurrentScreen and _result, which ShowModal returns once RunModal ends. Most paths that return
 * Again set CurrentScreen first, so the next screen is recorded in the license itself. _virgin
 * turns false after the first web attempt that does not send the user back.
 */
namespace ElriLio.Registration
{
    using System;

    // External Libraries
    using AppKit;
    using CoreGraphics;

    using Mirilix.Core.Registration;
    using Mirilix.Core.Registration.Dependencies;
    using Core = Mirilix.Core;
    using Mirilix.Core.Utilities.GUI;

    public class AuthorizationDialog : RegistrationBaseDialog, IAuthorizationDialog
    {
        /// <summary>
        /// Product code passed to the message box shown when no license is supplied.
        /// </summary>
        private const Int32 MsgBoxProductCode = 51;

        /// <summary>
        /// True until the first automatic web authorization that is not sent back; while it is
        /// true, ShowModal runs web authorization without showing the window, and it is also passed
        /// to IsTempAuthorized.
        /// </summary>
        private Boolean _virgin;
        /// <summary>
        /// Set by the button handlers and returned by ShowModal after RunModal ends.
        /// </summary>
        private BBDialogResult _result;
        private RegistrationModel _registrationModel;

        public NSMatrix RadioButtons
        {
            get;
            private set;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public AuthorizationDialog()
            :base(Mirilix.Apple.Resources.Resources.StrAuthorization)
        {
            _virgin = true;
            OKButton.Title = Mirilix.Apple.Resources.Resources.StrContinue;

            DefaultsButton.Title = Mirilix.Apple.Resources.Resources.Back;

            NSButtonCell cell = new NSButtonCell();
            cell.SetButtonType(NSButtonType.Radio);
            // Two rows in one column of radio cells: row 0 is Online and row 1 is Manual.
            // OkPressed compares the selected cell's title with the Online string to choose its
            // path.
            RadioButtons = new NSMatrix(new CGRect(0, 0, 120, 100), NSMatrixMode.Radio, cell, 2, 1);
            RadioButtons.CellSize = new CGSize(100, 20);
            RadioButtons.TranslatesAutoresizingMaskIntoConstraints = false;
            RadioButtons.Cells[0].Title = Mirilix.Apple.Resources.Resources.StrOnline;
            RadioButtons.Cells[1].Title = Mirilix.Apple.Resources.Resources.StrManual;
            RegistrationInfoView.AddSubview(RadioButtons);
            AddFullWidthConstraint(RegistrationInfoView, RadioButtons, 20);
            // Placed directly under TrialLimitLabel, which UpdateUI fills with the authorize
            // prompt.
            LayoutViewBelowView(RegistrationInfoView, RadioButtons, TrialLimitLabel);
        }

        /// <summary>
        /// Turns on the second button, retitled Back, whose click is handled by DefaultsPressed.
        /// </summary>
        protected override bool HasDefaultsButton 
        {
            get
            {
                return true;
            }
        }

        #region ShowModal
        public BBDialogResult ShowModal(IWindow pOwner, Boolean pStayOnTop, IDataLicense pLicense, RegistrationModel pModel)
        {
            _registrationModel = pModel;
            _dataLicense = pLicense;

            try
            {
                if (_dataLicense != null)
                {
                    // A license counts as registered only when Registered is the string "True" and
                    // the serial number has more than five characters with a digit at index 3; for
                    // example "AB1C2345" fails because index 3 is 'C'.
                    if (_dataLicense.Registered == "True" &&
                        _dataLicense.SerialNumber.Length > 5 &&
                        Char.IsDigit(_dataLicense.SerialNumber[3]))
                    {
                        if (_dataLicense.Authorized == "True")
                        {
                            _dataLicense.CurrentScreen = DataLicenseScreens.eFinished;

                            // Already authorized, so CurrentScreen is eFinished, and the result is
                            // OK only when IsTempAuthorized returns "True", otherwise Again.
                            if (_dataLicense.IsTempAuthorized(_virgin) == "True")
                            {
                                return BBDialogResult.OK;
                            }
                            else
                            {
                                return BBDialogResult.Again;
                            }
                        }
                        else
                        {
                            UpdateUI();
                            if (_virgin)
                            {
                                // First pass runs web authorization without showing this window.
                                // Again from it sends the user back to registration and clears
                                // Registered; any other result drops _virgin and re-enters
                                // ShowModal, which then either finishes or shows the window.
                                BBDialogResult response = pModel.DoWebAuthorization(pOwner, _dataLicense, true);
                                if (response == BBDialogResult.Again)
                                {
                                    _dataLicense.CurrentScreen = DataLicenseScreens.eRegistration;
                                    _dataLicense.Registered = "False";
                                    return response;
                                }
                                else
                                {
                                    _virgin = false;
                                    // The recursion ends because _virgin is now false, so the
                                    // second pass cannot take this branch again.
                                    return ShowModal(pOwner, pStayOnTop, pLicense, pModel);
                                }
                            }
                            else
                            {
                                // Blocks until a handler closes the window; _result then holds
                                // what that handler set.
                                RunModal();
                                return _result;
                            }
                        }
                    }
                    else
                    {
                        // Fails the registered check, so control goes back to the registration
                        // screen.
                        _dataLicense.CurrentScreen = DataLicenseScreens.eRegistration;
                        return BBDialogResult.Again;
                    }
                }
                else
                {
                    pModel.MsgBox(pOwner, Core.Registration.Properties.Resources.WARN_PROC_LICENSE_FILE,
                        IUIMsgBoxEnums.MSGBOX_BUTTONS.MSGBOX_OK, IUIMsgBoxEnums.MSGBOX_ICON.MSGBOX_INFORMATION,
                        MsgBoxProductCode, true);
                    return BBDialogResult.Cancel;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and reported as Ignore instead of being rethrown.
                _registrationModel.Log.Err("AuthorizationDialog ProcessShow", null, e);
                return BBDialogResult.Ignore;
            }
        }
        #endregion

        protected override void UpdateUI()
        {
            base.UpdateUI();
            // Clears the subtitle and puts the authorize prompt in TrialLimitLabel, the label the
            // radio buttons sit under.
            SubtitleLabel.StringValue = String.Empty;
            TrialLimitLabel.StringValue = RegistrationStrings.MsgToAuthorize;
        }

        #region UI Callbacks
        public override void OkPressed()
        {
            // Check radio button selected
            if (RadioButtons.SelectedCell.Title == Mirilix.Apple.Resources.Resources.StrOnline)
            {
                // Online path: the web result is kept, but the window closes only if the license
                // became authorized; otherwise it stays open for another try.
                BBDialogResult result = _registrationModel.DoWebAuthorization(this, _dataLicense, true);
                _result = result;
                if (_dataLicense.Authorized == "True")
                {
                    _dataLicense.CurrentScreen = DataLicenseScreens.eFinished;
                    _result = BBDialogResult.Again;
                    Close();
                }
            }
            else
            {
                // Manual path: always closes with Again after pointing the license at the manual
                // screen.
                _dataLicense.CurrentScreen = DataLicenseScreens.eManual;
                _result = BBDialogResult.Again;
                Close();
            }
        }

        public override void DefaultsPressed()
        {
            try
            {
                // Back marks the license unregistered and returns to the registration screen with
                // Again; if this throws, the error is logged and the window stays open.
                _dataLicense.CurrentScreen = DataLicenseScreens.eRegistration;
                _dataLicense.Registered = "False";
                _result = BBDialogResult.Again;
                Close();
            }
            catch (Exception e)
            {
                _registrationModel.Log.Err(this.Class.Name + System.Reflection.MethodInfo.GetCurrentMethod(), null, e);
            }
        }
        #endregion
    }
}
