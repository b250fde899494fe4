/*
 * Presents the manual authorization step of a macOS registration flow. ShowModal receives the
 * license and registration model and decides whether the dialog is needed at all; if it is,
 * ShowModal fills the read-only fields through UpdateUI and runs the dialog modally. The user
 * either opens a prefilled web page or email with the license details, or types an authorization
 * code that OkPressed normalizes and passes to the license object. The outcome is reported by
 * writing the license's CurrentScreen and the _result field, which ShowModal returns once RunModal
 * ends. The button handlers rely on the license and model that ShowModal stores.
 */
using System;
using System.Text;
using Foundation;
using System.Collections.Generic;
using AppKit;
using ObjCRuntime;
using Mirilix.Core.Registration;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Apple.Resources;
using MacUIControls;
using Mirilix.Core.Registration.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;

namespace ElriLio.Registration
{
    /// <summary>
    /// Members used here but not declared here, such as OKButton, RegistrationInfoView,
    /// _dataLicense, CreateButton and the layout helpers, come from RegistrationBaseDialog.
    /// </summary>
    public class ManualRegistrationDialog : RegistrationBaseDialog, IAuthorizationDialog
    {
        /// <summary>
        /// Width in points of the fixed label column. The Web and Email labels are pinned to it in
        /// the visual formats, and the same value goes to each BBLabelWithTextField constructor.
        /// </summary>
        private const int SPACING = 110;

        /// <summary>
        /// Returned by ShowModal after RunModal ends. Only Back and a fully authorized OkPressed
        /// set it, so other exits return whatever value it already holds.
        /// </summary>
        BBDialogResult _result;
        /// <summary>
        /// Set by ShowModal and used for message boxes, logging and the computer name in the
        /// contact links.
        /// </summary>
        RegistrationModel _registrationModel;

        public ManualRegistrationDialog()
            : base(Mirilix.Apple.Resources.Resources.StrManualAuthorization)
        {
        }

        public BBLabel InstructionLabel { get; private set; }
        public NSButton URLButton { get; private set; }
        public NSButton EmailButton { get; private set; }
        public BBLabelWithTextField SerialNumberField { get; private set; }
        public BBLabelWithTextField ProductKeyField { get; private set; }
        public BBLabelWithTextField SecurityIDField { get; private set; }
        public BBLabelWithTextField AuthCodeField { get; private set; }
        public BBLabel WebLabel { get; private set; }
        public BBLabel EmailLabel { get; private set; }
        public NSButton BackButton { get; private set; }
        public NSView LogoView { get; private set; }


        /// <summary>
        /// Builds the content view from top to bottom with Auto Layout. Each view turns off
        /// autoresizing-mask translation so that only the constraints added here place it, and each
        /// row is anchored below the one before it.
        /// </summary>
        protected override void InitRegistrationInfoView()
        {
            var viewFactory = new NativeControlFactory();

            OKButton.Title = Mirilix.Apple.Resources.Resources.StrAuthorize;

            InstructionLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrManualAuthInstructions + ": ");
            InstructionLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            InstructionLabel.LineBreakMode = NSLineBreakMode.ByWordWrapping;
            InstructionLabel.UsesSingleLineMode = false;
            RegistrationInfoView.AddSubview(InstructionLabel);
            // A height of at least 40 points lets the word-wrapped instructions take more than one
            // line.
            RegistrationInfoView.AddConstraint(NSLayoutConstraint.Create(InstructionLabel, NSLayoutAttribute.Height, NSLayoutRelation.GreaterThanOrEqual, null, NSLayoutAttribute.Height, 1f, 40));
            AddFullWidthConstraint(RegistrationInfoView, InstructionLabel);
            RegistrationInfoView.AddConstraint(NSLayoutConstraint.Create(InstructionLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, RegistrationInfoView, NSLayoutAttribute.Top, 1f, 0));

            WebLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrWeb + ": ");
            WebLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            RegistrationInfoView.AddSubview(WebLabel);
            AddStandardHeightConstraint(RegistrationInfoView, WebLabel);
            // The Web label and the URL button share a row: both sit below the instructions, and
            // the horizontal format further down places them side by side.
            LayoutViewBelowView(RegistrationInfoView, WebLabel, InstructionLabel);

            // A borderless button with a pointing-hand cursor, so it reads as a link; its title is
            // set later in UpdateUI.
            URLButton = new ButtonWithCursor(NSCursor.PointingHandCursor);
            URLButton.Activated += URLButton_Activated;
            URLButton.Bordered = false;
            URLButton.TranslatesAutoresizingMaskIntoConstraints = false;
            RegistrationInfoView.AddSubview(URLButton);
            AddStandardHeightConstraint(RegistrationInfoView, URLButton);
            LayoutViewBelowView(RegistrationInfoView, URLButton, InstructionLabel);

            EmailButton = new ButtonWithCursor(NSCursor.PointingHandCursor);
            EmailButton.Activated += EmailButton_Activated;
            EmailButton.Bordered = false;
            EmailButton.TranslatesAutoresizingMaskIntoConstraints = false;
            RegistrationInfoView.AddSubview(EmailButton);
            AddStandardHeightConstraint(RegistrationInfoView, EmailButton);
            LayoutViewBelowView(RegistrationInfoView, EmailButton, URLButton);

            EmailLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrEmail + ": ");
            EmailLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            RegistrationInfoView.AddSubview(EmailLabel);
            AddStandardHeightConstraint(RegistrationInfoView, EmailLabel);
            // In the same way, the Email label and EmailButton both sit below the URL button and
            // form the next row.
            LayoutViewBelowView(RegistrationInfoView, EmailLabel, URLButton);

            // The keys name the views inside the visual format strings below and must match the
            // names used there.
            var btnKvpDict = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { WebLabel, EmailLabel, URLButton, EmailButton }, new NSString[] { new NSString("Web"), new NSString("Email"), new NSString("URL"), new NSString("EmailButton") });

            // The format reads: 20 points from the left edge, the label fixed at SPACING (110)
            // points wide, an 8-point gap, then the button.
            NSLayoutConstraint[] emailButtonConstraint = NSLayoutConstraint.FromVisualFormat(string.Format("|-20-[Email(=={0})]-8-[EmailButton]", SPACING), 0, null, btnKvpDict);
            RegistrationInfoView.AddConstraints(emailButtonConstraint);

            NSLayoutConstraint[] urlButtonConstraint = NSLayoutConstraint.FromVisualFormat(string.Format("|-20-[Web(=={0})]-8-[URL]",SPACING), 0, new NSDictionary(), btnKvpDict);
            RegistrationInfoView.AddConstraints(urlButtonConstraint);

            // Four labelled rows follow, stacked below EmailButton: serial number, product key,
            // security ID and authorization code.
            SerialNumberField = new BBLabelWithTextField(Mirilix.Apple.Resources.Resources.StrSerialNumber + ": ", viewFactory, SPACING, false, 8, false);
            SerialNumberField.SetLabelAlignment(NSTextAlignment.Left);
            // The serial number and product key are display-only.
            SerialNumberField.TextField.Enabled = false;
            RegistrationInfoView.AddSubview(SerialNumberField);
            LayoutViewBelowView(RegistrationInfoView, SerialNumberField, EmailButton);
            AddFullWidthConstraint(RegistrationInfoView, SerialNumberField);
            AddStandardHeightConstraint(RegistrationInfoView, SerialNumberField);

            ProductKeyField = new BBLabelWithTextField(Mirilix.Apple.Resources.Resources.StrProductKey + ": ", viewFactory, SPACING, false, 8, false);
            ProductKeyField.TextField.Enabled = false;
            RegistrationInfoView.AddSubview(ProductKeyField);
            ProductKeyField.SetLabelAlignment(NSTextAlignment.Left);
            LayoutViewBelowView(RegistrationInfoView, ProductKeyField, SerialNumberField);
            AddFullWidthConstraint(RegistrationInfoView, ProductKeyField);
            AddStandardHeightConstraint(RegistrationInfoView, ProductKeyField);

            SecurityIDField = new BBLabelWithTextField(Mirilix.Apple.Resources.Resources.StrSecurityID + ": ", viewFactory, SPACING, false, 8, false);
            // The field is enabled and selectable but not editable, so the user can copy the
            // security ID without changing it.
            SecurityIDField.TextField.Enabled = true;
            SecurityIDField.TextField.Editable = false;
            SecurityIDField.TextField.Selectable = true;
            RegistrationInfoView.AddSubview(SecurityIDField);
            SecurityIDField.SetLabelAlignment(NSTextAlignment.Left);
            LayoutViewBelowView(RegistrationInfoView, SecurityIDField, ProductKeyField);
            AddFullWidthConstraint(RegistrationInfoView, SecurityIDField);
            AddStandardHeightConstraint(RegistrationInfoView, SecurityIDField);

            // The authorization code is the only editable field; OkPressed reads it.
            AuthCodeField = new BBLabelWithTextField(Mirilix.Apple.Resources.Resources.StrAuthorizationCode + ": ", viewFactory, SPACING, false, 8, false);
            RegistrationInfoView.AddSubview(AuthCodeField);
            AuthCodeField.SetLabelAlignment(NSTextAlignment.Left);
            LayoutViewBelowView(RegistrationInfoView, AuthCodeField, SecurityIDField);
            AddFullWidthConstraint(RegistrationInfoView, AuthCodeField);
            AddStandardHeightConstraint(RegistrationInfoView, AuthCodeField);
        }

        /// <summary>
        /// Each read creates a new Back button and stores it in BackButton. Its action selector
        /// "Back" matches the Export on Back().
        /// </summary>
        protected override List<NSButton> LeftSideButtons
        {
            get
            {
                var list = new List<NSButton>();
                BackButton = CreateButton(Mirilix.Apple.Resources.Resources.Back, new Selector("Back"));
                list.Add(BackButton);
                return list;
            }
        }

        /// <summary>
        /// Sends the flow back a step: CurrentScreen becomes MIDDLE_DIALOG_4 and ShowModal returns
        /// Cancel.
        /// </summary>
        [Export("Back")]
        public void Back()
        {
            _dataLicense.CurrentScreen = DataLicenseScreens.MIDDLE_DIALOG_4;
            _result = BBDialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Trims the code and writes it back to the field. An empty code selects the contact route
        /// instead: the web page is tried first, and email only if building or opening the URL
        /// threw. Paths that return early leave the dialog open. Every other path, including a
        /// logged exception, reaches Close at the end.
        /// </summary>
        [Export("OkPressed")]
        public override async void OkPressed()
        {
            try
            {
                AuthCodeField.TextField.StringValue = AuthCodeField.TextField.StringValue.Trim();

                if (string.IsNullOrWhiteSpace(AuthCodeField.TextField.StringValue))
                {
                    if (!GotoManualURL())
                    {
                        GotoManualEmail();
                    }
                }
                else
                {
                    // Dashes and case are ignored: the code is stripped of dashes and uppercased,
                    // and exactly 21 characters must remain.
                    string unregKey = AuthCodeField.TextField.StringValue.Replace("-", string.Empty).ToUpper();

                    if (unregKey.Length != 21)
                    {
                        // A wrong length disables OK and returns without closing, so the dialog
                        // stays up.
                        SetButtons(false);
                        return;
                    }
                    else
                    {
                        // Regroups the code into three blocks of seven. For ABCDEFGHIJKLMNOPQRSTU,
                        // inserting at 7 gives ABCDEFG-HIJKLMNOPQRSTU. Index 15 of that string
                        // falls after N, which gives ABCDEFG-HIJKLMN-OPQRSTU.
                        unregKey = unregKey.Insert(7, "-");
                        unregKey = unregKey.Insert(15, "-");
                    }

                    // If CheckUnregKey accepts the code, the WARN_UNREG_KEY warning is shown with
                    // the UnregInstructions help topic, and the method returns without closing.
                    if (_dataLicense.CheckUnregKey(unregKey))
                    {
                        _registrationModel.MsgBox(this, Mirilix.Core.Registration.Properties.Resources.WARN_UNREG_KEY, IUIMsgBoxEnums.MSGBOX_BUTTONS.BUTTON_OK, IUIMsgBoxEnums.MSGBOX_ICON.BB_ICON_WARNING, (int)RegistrationModel.HelpDocumentation.UnregInstructions, true);
                        return;
                    }

                    if (_dataLicense != null)
                    {
                        if (_dataLicense.AuthorizeKeys(unregKey))
                        {
                            // Authorized is compared as the string "True". When it matches, the
                            // flow moves to MIDDLE_DIALOG_5. If the keys were accepted but the
                            // license is still not authorized, Display is called before the dialog
                            // closes below.
                            if (_dataLicense.Authorized == "True")
                            {
                                _dataLicense.CurrentScreen = DataLicenseScreens.MIDDLE_DIALOG_5;
                                _result = BBDialogResult.Cancel;
                            }
                            else
                            {
                                Display();
                            }
                        }
                        else
                        {
                            // A privileges error gets its own message with the troubleshooting
                            // topic, while any other failure only disables OK. Both cases then
                            // fall through to Close.
                            if (_dataLicense.ErrorMessage == RegistrationStrings.RegErrorPrivileges)
                            {
                                _registrationModel.MsgBox(this, Mirilix.Core.Registration.Properties.Resources.ERR_USER_PRIVILEGES, IUIMsgBoxEnums.MSGBOX_BUTTONS.BUTTON_OK, IUIMsgBoxEnums.MSGBOX_ICON.BB_ICON_ERROR, (int)RegistrationModel.HelpDocumentation.Troubleshooting, true);
                            }
                            else
                            {
                                SetButtons(false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under the name ButtonAuth_Click, and the dialog still
                // closes.
                _registrationModel.Log.Err("ButtonAuth_Click", null, ex);
            }

            Close();
        }


        /// <summary>
        /// Toggles only the OK button; the other buttons are untouched.
        /// </summary>
        void SetButtons(bool pEnabled)
        {
            OKButton.Enabled = pEnabled;
        }

        /// <summary>
        /// A click on either link button opens the same route that OkPressed uses for an empty
        /// code; the true/false result is ignored here.
        /// </summary>
        void URLButton_Activated(object sender, EventArgs e)
        {
            GotoManualURL();
        }

        void EmailButton_Activated(object sender, EventArgs e)
        {
            GotoManualEmail();
        }

        #region IAuthorizationDialog Members

        /// <summary>
        /// Decides whether this dialog appears at all. With no license, a warning is shown on the
        /// owner and Exit is returned. The license must be registered, with a serial longer than
        /// five characters whose fourth character is a digit; otherwise the flow goes to
        /// MIDDLE_DIALOG_1. An already authorized license skips straight to MIDDLE_DIALOG_5. Only
        /// the remaining case runs the dialog and returns _result, and any exception is logged and
        /// yields Error.
        /// </summary>
        public BBDialogResult ShowModal(IWindow pOwner, bool pStayOnTop, IDataLicense pLicense, RegistrationModel pModel)
        {
            // The model is stored before the try block so that the catch can log through it.
            _registrationModel = pModel;
            _dataLicense = pLicense;
            try
            {
                if (_dataLicense != null)
                {
                    // Example: the serial 123456 passes, with length 6 and '4' at index 3. ABC-12
                    // fails because index 3 is '-'.
                    if (_dataLicense.Registered == "True" && _dataLicense.SerialNumber.Length > 5 && Char.IsDigit(_dataLicense.SerialNumber[3]))
                    {
                        // The fields are filled before the authorization check, although only the
                        // modal branch shows them.
                        UpdateUI();
                        if (_dataLicense.Authorized == "True")
                        {
                            _dataLicense.CurrentScreen = DataLicenseScreens.MIDDLE_DIALOG_5;
                            return BBDialogResult.Cancel;
                        }
                        else
                        {
                            RunModal();

                            return _result;
                        }
                    }
                    else
                    {
                        _dataLicense.CurrentScreen = DataLicenseScreens.MIDDLE_DIALOG_1;
                        return BBDialogResult.Cancel;
                    }
                }
                else
                {
                    pModel.MsgBox(pOwner, Mirilix.Core.Registration.Properties.Resources.WARN_PROC_LICENSE_FILE, IUIMsgBoxEnums.MSGBOX_BUTTONS.BUTTON_OK, IUIMsgBoxEnums.MSGBOX_ICON.BB_ICON_WARNING, (int)RegistrationModel.HelpDocumentation.Troubleshooting);
                    return BBDialogResult.Exit;
                }
            }
            catch (Exception ex)
            {
                _registrationModel.Log.Err("Manual Auth Dialog ProcessShow", null, ex);
                return BBDialogResult.Error;
            }

        }

        /// <summary>
        /// Copies license details into the controls that InitRegistrationInfoView creates, so it
        /// must run after those exist. The contact URL and email become blue button titles, and the
        /// product key is shown masked.
        /// </summary>
        private void UpdateUI()
        {
            // Show the contact links in blue.
            NSDictionary linkPropertiesDict = NSDictionary.FromObjectsAndKeys(new object[] { NSColor.Blue }, new object[] { NSStringAttributeKey.ForegroundColor });
            NSStringAttributes linkProperties = new NSStringAttributes(linkPropertiesDict);
            NSAttributedString str = new NSAttributedString(_dataLicense.ContactURL, linkProperties);
            URLButton.AttributedTitle = str;
            str = new NSAttributedString(_dataLicense.ContactEmail, linkProperties);
            EmailButton.AttributedTitle = str;

            SerialNumberField.StringValue = _dataLicense.SerialNumber;
            ProductKeyField.StringValue = _dataLicense.ProductKeyFormattedMasked;
            SecurityIDField.StringValue = _dataLicense.ComputerID;
        }
        #endregion

        protected override bool HasCancelButton
        {
            get { return true; }
        }

        /// <summary>
        /// Opens the manual web page in the default browser. The address is the contact URL with
        /// every "/api" removed, plus query parameters for the serial, the unmasked formatted
        /// product key, the security ID, the computer name, a fixed OF=N and the version. If
        /// anything throws, the error is logged and false is returned, which lets OkPressed fall
        /// back to email.
        /// </summary>
        private bool GotoManualURL()
        {
            try
            {
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append(_dataLicense.ContactURL.Replace("/api", string.Empty));

                strBuilder.Append("?SN=");
                strBuilder.Append(_dataLicense.SerialNumber);
                strBuilder.Append("&PK=");
                strBuilder.Append(_dataLicense.ProductKeyFormatted);
                strBuilder.Append("&CID=");
                strBuilder.Append(_dataLicense.ComputerID);
                strBuilder.Append("&EM=");
                strBuilder.Append(_registrationModel.RegistrationDialogComputerName);
                strBuilder.Append("&OF=N");
                strBuilder.Append("&VN=");
                strBuilder.Append(_dataLicense.VersionNumberString);
                
                var url = new NSUrl(strBuilder.ToString());
                NSWorkspace.SharedWorkspace.OpenUrl(url);
            }
            catch (Exception ex)
            {
                _registrationModel.Log.Err("Manul Auth Dialog GoToManualURL", null, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a mailto link and hands it to Process.Start. The subject names the product and
        /// version, and the body lists the product, serial, masked product key, security ID and
        /// computer name on lines separated by \r. Unlike the web link, the email shows only the
        /// masked key. If building or starting throws, the error is logged and false is returned.
        /// </summary>
        private bool GotoManualEmail()
        {
            try
            {
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append("mailto:");
                strBuilder.Append(_dataLicense.ContactEmail);
                strBuilder.Append("?Subject=");
                strBuilder.Append("Authorize ");
                strBuilder.Append(_dataLicense.ProductName);
                strBuilder.Append(" version ");
                strBuilder.Append(_dataLicense.VersionNumberString);

                strBuilder.Append("&Body=");
                strBuilder.Append("Please Authorize my computer.\r"); // \r = new line.
                strBuilder.Append("\r  Product      : ");
                strBuilder.Append(_dataLicense.ProductName);
                strBuilder.Append(" version ");
                strBuilder.Append(_dataLicense.VersionNumberString);
                strBuilder.Append("\r  Serial Number: ");
                strBuilder.Append(_dataLicense.SerialNumber);
                strBuilder.Append("\r  Product Key  : ");
                strBuilder.Append(_dataLicense.ProductKeyFormattedMasked);
                strBuilder.Append("\r  Security ID  : ");
                strBuilder.Append(_dataLicense.ComputerID);
                strBuilder.Append("\r  Computer     : ");
                strBuilder.Append(_registrationModel.RegistrationDialogComputerName);
                strBuilder.Append("\r\r");
                
                System.Diagnostics.Process.Start(strBuilder.ToString());
            }
            catch (Exception ex)
            {
                _registrationModel.Log.Err("GoToManualEmail", null, ex);
                return false;
            }
            return true;
        }
    }
}
