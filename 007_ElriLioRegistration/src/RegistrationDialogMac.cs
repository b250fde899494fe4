namespace ElriLio.Registration
{
    using System;
    using System.Collections.Generic;

    // External Libraries
    using MacUIControls;
    using AppKit;
    using CoreGraphics;
    using Foundation;

    using Mirilix.Core.Registration;
    using Mirilix.Core.Registration.Dependencies;
    using Core = Mirilix.Core;
    using Mirilix.Core.Utilities.GUI;
    using Mirilix.Core.Utilities;

    /// <summary>
    /// Collects a serial number and product key and registers them against a list of licenses,
    /// starting with the one at the primary index. ShowModal skips the window for a license that
    /// already passes the registered check and sends it to authorization. Otherwise it fills the
    /// fields from the license and shows the window when the license allows a trial display.
    /// OkPressed validates and registers the keys, falling back to each other license in the list,
    /// and PrimaryIndex then tells which license succeeded. _dataLicense, _productKey and _result
    /// are shared between UpdateUI, the button handlers and ShowModal.
    /// </summary>
    public class RegistrationDialogMac : RegistrationBaseDialog, IRegistrationDialog
    {
        #region Attributes
        private const Int32 MsgBoxProductCode = 51;

        private BBDialogResult _result;
        /// <summary>
        /// Unmasked formatted key from the license; the field shows only the masked form, so
        /// OkPressed uses this value unless the user typed a new key.
        /// </summary>
        private String _productKey;
        private RegistrationModel _registrationModel;
        private List<IDataLicense> _dataLicenses;
        /// <summary>
        /// Index into _dataLicenses of the license being registered; OkPressed moves it to a
        /// secondary license that registers.
        /// </summary>
        private Int32 _primaryIndex;
        /// <summary>
        /// Passed to DisplayTrial to decide whether the window is shown at all.
        /// </summary>
        private Boolean _forceDisplay;
        #endregion

        #region Constructors and Destructors

        public BBLabelWithTextField SerialNumberField
        {
            get;
            private set;
        }
        public BBLabelWithTextField ProductKeyField
        {
            get;
            private set;
        }
        public BBLabelWithTextField ComputerNameField
        {
            get;
            private set;
        }
        public BBLabel InstructionLabel
        {
            get;
            private set;
        }
        public NSButton TrialButton
        {
            get;
            private set;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public RegistrationDialogMac()
            :base(Mirilix.Apple.Resources.Resources.RegisterTitle)
        {
            InstructionLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrRegistrationInstructions);
            InstructionLabel.Cell.LineBreakMode = NSLineBreakMode.ByWordWrapping;
            // Kept 40 narrower than the info area so the wrapped text fits inside it.
            InstructionLabel.PreferredMaxLayoutWidth = _registrationInfoWidth - 40;
            InstructionLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            RegistrationInfoView.AddSubview(InstructionLabel);

            // Right below the trial limit label
            AddFullWidthConstraint(RegistrationInfoView, InstructionLabel, 20);
            LayoutViewBelowView(RegistrationInfoView, InstructionLabel, TrialLimitLabel);

            NativeControlFactory factory = new NativeControlFactory();

            List<String> labelStrings = new List<string>()
            {
                Mirilix.Apple.Resources.Resources.StrSerialNumberColon,
                Mirilix.Apple.Resources.Resources.StrProductKeyColon,
                Mirilix.Apple.Resources.Resources.StrComputerNameColon
            };
            // One width, the widest of the three label strings, is used for every label so the
            // text fields line up in a column.
            Int32 labelWidth = TextRenderingUtilities.MeasureMaximumTextWidth(labelStrings);

            SerialNumberField = new BBLabelWithTextField(Mirilix.Apple.Resources.Resources.StrSerialNumberColon, factory, labelWidth, false, 8, false);
            SerialNumberField.SetLabelAlignment(NSTextAlignment.Left);
            SerialNumberField.TextField.UsesSingleLineMode = true;
            RegistrationInfoView.AddSubview(SerialNumberField);
            // Fields stack in order: instruction label, serial number, product key, computer name.
            LayoutViewBelowView(RegistrationInfoView, SerialNumberField, InstructionLabel);
            AddFullWidthConstraint(RegistrationInfoView, SerialNumberField, 20);
            AddStandardHeightConstraint(RegistrationInfoView, SerialNumberField);

            ProductKeyField = new BBLabelWithTextField(Mirilix.Apple.Resources.Resources.StrProductKeyColon, factory, labelWidth, false, 8, false);
            ProductKeyField.TextField.UsesSingleLineMode = true;
            RegistrationInfoView.AddSubview(ProductKeyField);
            ProductKeyField.SetLabelAlignment(NSTextAlignment.Left);
            LayoutViewBelowView(RegistrationInfoView, ProductKeyField, SerialNumberField);
            AddFullWidthConstraint(RegistrationInfoView, ProductKeyField, 20);
            AddStandardHeightConstraint(RegistrationInfoView, ProductKeyField);

            ComputerNameField = new BBLabelWithTextField(Mirilix.Apple.Resources.Resources.StrComputerNameColon, factory, labelWidth, false, 8, false);
            RegistrationInfoView.AddSubview(ComputerNameField);
            ComputerNameField.SetLabelAlignment(NSTextAlignment.Left);
            LayoutViewBelowView(RegistrationInfoView, ComputerNameField, ProductKeyField);

            // Prefilled with the machine name; ComputerName reads back whatever the user leaves
            // here.
            ComputerNameField.StringValue = System.Environment.MachineName;
            AddFullWidthConstraint(RegistrationInfoView, ComputerNameField, 20);
            AddStandardHeightConstraint(RegistrationInfoView, ComputerNameField);

            // Set button title
            OKButton.Title = Mirilix.Apple.Resources.Resources.StrRegister;
        }
        #endregion

        #region ShowModal
        /// <summary>
        /// After OkPressed registers a secondary license, this reports that license's index rather
        /// than the one passed to ShowModal.
        /// </summary>
        public Int32 PrimaryIndex
        {
            get
            {
                return _primaryIndex;
            }
        }
        public BBDialogResult ShowModal(IWindow pOwner, Boolean pStayOnTop, Boolean pForceDisplay, Int32 pPrimaryIndex, List<IDataLicense> pLicenses, RegistrationModel pModel)
        {
            BBDialogResult result = BBDialogResult.OK;
            _registrationModel = pModel;
            _dataLicenses = pLicenses;
            _primaryIndex = pPrimaryIndex;
            _forceDisplay = pForceDisplay;
            // Read before the try block, so an index outside the list throws to the caller instead
            // of being logged.
            _dataLicense = _dataLicenses[_primaryIndex];
            try
            {
                if (_dataLicense != null)
                {
                    UpdateUI();
                    // Same registered check as in OkPressed: Registered is "True", the serial is
                    // longer than five characters, and index 3 is a digit. Such a license skips
                    // this window.
                    if (_dataLicense.Registered == "True" &&
                        _dataLicense.SerialNumber.Length > 5 &&
                        Char.IsDigit(_dataLicense.SerialNumber[3]))
                    {
                        // User needs to log into the web service if they want to get authorized.
                        _dataLicense.CurrentScreen = DataLicenseScreens.eAuthorization;
                        result = BBDialogResult.Again;
                    }
                    else
                    {
                        DisplaySerialNumber();

                        // When DisplayTrial returns false the window is not shown and the result
                        // stays OK.
                        if (_dataLicense.DisplayTrial(_forceDisplay))
                        {
                            RunModal();
                            result = _result;
                        }
                    }
                }
                else
                {
                    // No license at the primary index: the user is told and Cancel is returned.
                    pModel.MsgBox(pOwner, Core.Registration.Properties.Resources.WARN_PROC_LICENSE_FILE,
                        IUIMsgBoxEnums.MSGBOX_BUTTONS.MSGBOX_OK, IUIMsgBoxEnums.MSGBOX_ICON.MSGBOX_INFORMATION,
                        MsgBoxProductCode,
                        true);
                    return BBDialogResult.Cancel;
                }

                return result;
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported as Ignore.
                pModel.Log.Err("RegistrationDialogMac ProcessShow", null, e);
                return BBDialogResult.Ignore;
            }
        }
        #endregion

        #region Working with the Mac UI
        #region Data Handling For Licenses
        protected override void UpdateUI()
        {
            SerialNumberField.StringValue = _dataLicense.SerialNumber;
            // The field shows the masked key while _productKey keeps the formatted key, so an
            // untouched field still registers with the real key.
            ProductKeyField.StringValue = _dataLicense.ProductKeyFormattedMasked;
            _productKey = _dataLicense.ProductKeyFormatted;
            // The trial button is enabled only while trial uses remain.
            TrialButton.Enabled = _dataLicense.TrialRemainingUses > 0;
            base.UpdateUI();

        }

        private void DisplaySerialNumber()
        {
        }
        #endregion

        public String ComputerName
        {
            get
            {
                return ComputerNameField.StringValue;
            }
        }
        #endregion

        #region UI Callbacks
        public override void OkPressed()
        {
            // Trimmed first so surrounding spaces do not break the length checks below.
            SerialNumberField.StringValue = SerialNumberField.StringValue.Trim();
            ProductKeyField.StringValue = ProductKeyField.StringValue.Trim();

            // Do validation here...
            if (SerialNumberField.StringValue.Length != 7 ||
                ProductKeyField.StringValue.Length < 12 ||
                ProductKeyField.StringValue.Length > 13)
            {
                // Rejected input (serial not exactly 7 characters, or key not 12–13) shows a
                // message and returns with the window still open and _result unchanged.
                _registrationModel.MsgBox(this, Core.Registration.Properties.Resources.WARN_INVALID_REGISTRATION,
                        IUIMsgBoxEnums.MSGBOX_BUTTONS.MSGBOX_OK, IUIMsgBoxEnums.MSGBOX_ICON.MSGBOX_INFORMATION,
                        MsgBoxProductCode, true);
                return;
            }

            // An unchanged field still holds the masked text, so the stored key is kept; any edit
            // replaces it with what was typed.
            if (ProductKeyField.StringValue != _dataLicense.ProductKeyFormattedMasked)
            {
                _productKey = ProductKeyField.StringValue;
            }

            // Splits the key into its first five characters and the rest with dashes removed, both
            // uppercased; for example "abcde-fghijk" gives "ABCDE" and "FGHIJK".
            String sVal1 = _productKey.Substring(0, 5).ToUpper();
            String sVal2 = _productKey.Substring(5).Replace("-", String.Empty).ToUpper();

            // On success CurrentScreen moves to eAuthorization only if the license now passes the
            // registered check.
            if (_dataLicense.RegisterKeys(SerialNumberField.StringValue, sVal1, sVal2))
            {
                if (_dataLicense.Registered == "True" &&
                    _dataLicense.SerialNumber.Length > 5 &&
                    Char.IsDigit(_dataLicense.SerialNumber[3]))
                {
                    _dataLicense.CurrentScreen = DataLicenseScreens.eAuthorization;
                }
            }
            else
            {
                // productCodes gathers every secondary license tried; errorMessage starts as the
                // primary's error and is replaced by the latest non-empty secondary error.
                List<ProductCodeEnum> productCodes = new List<ProductCodeEnum>();
                String errorMessage = _dataLicense.ErrorMessage;

                for (Int32 index = 0; index < _dataLicenses.Count; index++)
                {
                    // Look in the other registered products
                    if (index != _primaryIndex)
                    {
                        IDataLicense license = _dataLicenses[index];
                        RegistrationModel.log.Log("Attempting to register secondary license : " + license.ProductName);
                        if (license.RegisterKeys(SerialNumberField.StringValue, sVal1, sVal2))
                        {
                            if (license.Registered == "True" &&
                                license.SerialNumber.Length > 5 &&
                                Char.IsDigit(license.SerialNumber[3]))
                            {
                                // The first secondary license that registers and passes the check
                                // becomes primary, and the method returns at once without setting
                                // _result or calling base.OkPressed.
                                license.CurrentScreen = DataLicenseScreens.eAuthorization;
                                _primaryIndex = index;
                                RegistrationModel.log.Log("Registered secondary license : " + license.ProductName);
                                return;
                            }
                        }
                        else if (!String.IsNullOrEmpty(license.ErrorMessage))
                        {
                            errorMessage = license.ErrorMessage;
                        }

                        // Reached both for failed registrations and for ones that registered but
                        // failed the check.
                        productCodes.Add(license.ProductCode);
                    }
                }

                if (errorMessage == RegistrationStrings.RegErrorPrivileges)
                {
                    // A privileges error from the primary or a secondary license gets its own
                    // message.
                    _registrationModel.MsgBox(this, Core.Registration.Properties.Resources.ERR_USER_PRIVILEGES,
                        IUIMsgBoxEnums.MSGBOX_BUTTONS.MSGBOX_OK, IUIMsgBoxEnums.MSGBOX_ICON.MSGBOX_ERROR,
                        MsgBoxProductCode, true);
                }
                else if (errorMessage == RegistrationStrings.RegErrorPrivileges)
                {
                    _registrationModel.MsgBox(this, Core.Registration.Properties.Resources.ERR_INVALID_VERSION,
                        IUIMsgBoxEnums.MSGBOX_BUTTONS.MSGBOX_OK, IUIMsgBoxEnums.MSGBOX_ICON.MSGBOX_ERROR,
                        MsgBoxProductCode, true);
                }
                else if (_dataLicense.CheckOtherProductCodes(SerialNumberField.StringValue, sVal1, sVal2, productCodes))
                {
                    // Shown when CheckOtherProductCodes, given the codes already tried, returns
                    // true; otherwise the generic invalid-registration message follows.
                    _registrationModel.MsgBox(this, Core.Registration.Properties.Resources.ERR_INVALID_PRODUCT_CODE,
                        IUIMsgBoxEnums.MSGBOX_BUTTONS.MSGBOX_OK, IUIMsgBoxEnums.MSGBOX_ICON.MSGBOX_ERROR,
                        MsgBoxProductCode, true);
                }
                else
                {
                    _registrationModel.MsgBox(this, Core.Registration.Properties.Resources.WARN_INVALID_REGISTRATION,
                        IUIMsgBoxEnums.MSGBOX_BUTTONS.MSGBOX_OK, IUIMsgBoxEnums.MSGBOX_ICON.MSGBOX_INFORMATION,
                        MsgBoxProductCode, true);
                }
            }
            // Reached after primary success or after an error message; the dialog ends with Again
            // either way, and CurrentScreen was moved to eAuthorization only on the success path.
            _result = BBDialogResult.Again;
            base.OkPressed();
        }

        public override void CancelPressed()
        {
            // Recorded before closing so ShowModal returns Cancel after RunModal ends.
            _result = BBDialogResult.Cancel;
            base.CancelPressed();
        }

        protected override bool HasCancelButton 
        {
            get
            {
                return true;
            }
        }

        protected override System.Collections.Generic.List<NSButton> LeftSideButtons
        {
            get
            {
                List<NSButton> buttons = new List<NSButton>();
                // A new trial button is created on each read and stored in TrialButton, which
                // UpdateUI enables or disables; its action is the UseAsTrial selector exported
                // below.
                TrialButton = CreateButton(Mirilix.Apple.Resources.Resources.StrUseAsTrial, new ObjCRuntime.Selector("UseAsTrial"));
                buttons.Add(TrialButton);
                return buttons;
            }
        }

        /// <summary>
        /// Export makes this method reachable through the "UseAsTrial" selector the trial button
        /// sends; it ends the dialog with OK, the same result as when the window is not shown.
        /// </summary>
        [Export("UseAsTrial")]
        public void UseAsTrial()
        {
            _result = BBDialogResult.OK;
            this.Close();
        }
        #endregion
    }
}
