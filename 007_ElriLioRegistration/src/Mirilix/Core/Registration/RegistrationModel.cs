namespace Mirilix.Core.Registration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    // Internal Libraries
    using ElriLio.Utilities;
    using Mirilix.Core.Registration.Dependencies;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities.GUI;
    using Mirilix.PDF.Util;

    /// <summary>
    /// Keeps the licence of each product code and runs the registration wizard over the platform's
    /// dialogs (RegistrationFactory.Worker). A product code counts as registered only while its
    /// licence is registered and authorized.
    /// </summary>
    public class RegistrationModel
    {
        /// <summary>
        /// The help topics a message box can point at.
        /// </summary>
        public enum HelpDocumentation
        {
            UnregInstructions,
            Troubleshooting
        }

        #region Attributes
        /// <summary>
        /// The log until the platform's utilities are created; like the platform's logger, it keeps nothing.
        /// </summary>
        private static readonly ILogger _sDefaultLog = new LoggerMac();

        private readonly Dictionary<Int32, IDataLicense> _licenses = new Dictionary<Int32, IDataLicense>();
        #endregion

        #region Constructors and Destructors

        private RegistrationModel()
        {
        }

        public static RegistrationModel Create()
        {
            return new RegistrationModel();
        }

        /// <summary>
        /// The callers pass false for both flags and the one context there is; nothing in the
        /// first commit shows what they change, so none is read.
        /// </summary>
        public static RegistrationModel Create(Boolean pFirstFlag, Boolean pSecondFlag, ApplicationContextType pContext)
        {
            return new RegistrationModel();
        }
        #endregion

        #region Properties

        public static ILogger log
        {
            get
            {
                return UtilitiesFactory.Worker != null ? UtilitiesFactory.Worker.GetLogger() : _sDefaultLog;
            }
        }

        public ILogger Log
        {
            get { return log; }
        }

        /// <summary>
        /// The computer name the registration dialog offers, which is this machine's name.
        /// </summary>
        public String RegistrationDialogComputerName
        {
            get { return Environment.MachineName; }
        }

        #endregion

        #region Licence state

        private IDataLicense GetLicense(Int32 pProductCode)
        {
            IDataLicense license;
            if (!_licenses.TryGetValue(pProductCode, out license))
            {
                IProductInformation info = UtilitiesFactory.Worker != null ? UtilitiesFactory.Worker.GetProductInformation() : null;
                // The Mac product information gives its long name and no version (its other members throw).
                license = new DataLicense(pProductCode, info != null ? info.ProductNameLong : null, null);
                _licenses.Add(pProductCode, license);
            }
            return license;
        }

        private static Boolean IsValid(IDataLicense pLicense)
        {
            return pLicense.Registered == "True" && pLicense.Authorized == "True";
        }

        public EnumLicenseStatus LicenseExists(Int32 pProductCode)
        {
            return IsValid(GetLicense(pProductCode)) ? EnumLicenseStatus.RegisteredRev : EnumLicenseStatus.Unregistered;
        }

        /// <summary>
        /// True when any of the product codes holds a registered and authorized licence.
        /// </summary>
        public Boolean IsRegistered(Int32[] pProductCodes)
        {
            return pProductCodes.Any(code => LicenseExists(code) == EnumLicenseStatus.RegisteredRev);
        }

        /// <summary>
        /// The check the PDF engine asks for; it shows nothing.
        /// </summary>
        public Boolean ProcessIsRegistered(Int32[] pProductCodes)
        {
            return IsRegistered(pProductCodes);
        }

        /// <summary>
        /// Gives the product code to act on: the first one holding a licence, otherwise the
        /// preferred one.
        /// </summary>
        public Int32 FindBestCode(Int32 pPreferredCode, Int32[] pProductCodes, out EnumLicenseStatus pStatus)
        {
            foreach (Int32 code in pProductCodes)
            {
                if (LicenseExists(code) == EnumLicenseStatus.RegisteredRev)
                {
                    pStatus = EnumLicenseStatus.RegisteredRev;
                    return code;
                }
            }
            pStatus = LicenseExists(pPreferredCode);
            return pPreferredCode;
        }

        public Int32 FindBestCode(Int32 pPreferredCode, Int32[] pProductCodes)
        {
            EnumLicenseStatus status;
            return FindBestCode(pPreferredCode, pProductCodes, out status);
        }

        public ProductInfo GetInfo(Int32 pProductCode)
        {
            IDataLicense license = GetLicense(pProductCode);
            return new ProductInfo() { ProductName = license.ProductName, VersionNumber = license.VersionNumberString, SerialNumber = license.SerialNumber };
        }

        #endregion

        #region Licence changes

        /// <summary>
        /// Carries a licence of an earlier revision over to this one; succeeds only when a licence
        /// is held.
        /// </summary>
        public Boolean PushLicense(IWindow pOwner, Int32[] pProductCodes)
        {
            Boolean registered = IsRegistered(pProductCodes);
            if (!registered)
            {
                PDFUtil.Report.MsgSilent("RegistrationModel.PushLicense", "No licence to carry over");
            }
            return registered;
        }

        /// <summary>
        /// Unregistering goes through the licence service, whose exchange is not in the first
        /// commit: it is refused and the licence stays as it is.
        /// </summary>
        public Boolean Unregister(IWindow pOwner, Int32 pProductCode, Boolean pShowMessages)
        {
            PDFUtil.Report.MsgSilent("RegistrationModel.Unregister", "Unregistering refused for product code " + pProductCode);
            return false;
        }

        /// <summary>
        /// Web authorization asks the licence service (pLicense.ContactURL, which points at this
        /// machine). Its exchange is not in the first commit, so nothing is sent and the answer is
        /// always a refusal: the licence stays unauthorized.
        /// </summary>
        public BBDialogResult DoWebAuthorization(Object pOwner, IDataLicense pLicense, Boolean pShowProgress)
        {
            PDFUtil.Report.MsgSilent("RegistrationModel.DoWebAuthorization", "Web authorization refused by " + pLicense.ContactURL);
            return BBDialogResult.Error;
        }

        #endregion

        #region Wizard

        /// <summary>
        /// Runs the wizard over the licences of the product codes, from the registration screen:
        /// each dialog says through CurrentScreen which screen comes next, and the wizard goes on
        /// while a dialog answers Again or ActivationScreen or moves to another screen. Gives back
        /// whether a licence is held afterwards. pArguments is passed empty by every caller and is
        /// not read.
        /// </summary>
        public Boolean ShowInProcess(IWindow pOwner, Boolean pFirstRun, Int32[] pProductCodes, Boolean pForceDisplay, String pArguments)
        {
            ARegistrationFactory factory = RegistrationFactory.Worker;
            if (factory == null)
            {
                PDFUtil.Report.Warn("RegistrationModel.ShowInProcess: no registration factory");
                return IsRegistered(pProductCodes);
            }

            IRegistrationUIProvider ui = factory.GetRegistrationUIProvider();
            List<IDataLicense> licenses = pProductCodes.Select(code => GetLicense(code)).ToList();
            licenses.ForEach(license => license.CurrentScreen = DataLicenseScreens.eRegistration);
            Int32 primary = Array.IndexOf(pProductCodes, FindBestCode(pProductCodes[0], pProductCodes));

            Boolean next = true;
            while (next)
            {
                IDataLicense license = licenses[primary];
                DataLicenseScreens screen = license.CurrentScreen;
                BBDialogResult result;
                switch (screen)
                {
                    case DataLicenseScreens.eAuthorization:
                    case DataLicenseScreens.ActivationScreen:
                    case DataLicenseScreens.MIDDLE_DIALOG_4:
                        result = ui.CreateAuthorationSelectionDialog().ShowModal(pOwner, true, license, this);
                        break;
                    case DataLicenseScreens.eManual:
                        result = ui.CreateManualAuthorizationDialog().ShowModal(pOwner, true, license, this);
                        break;
                    case DataLicenseScreens.eFinished:
                    case DataLicenseScreens.MIDDLE_DIALOG_5:
                        result = ui.CreateFinishRegistrationDialog().ShowModal(pOwner, true, license.ShowFinishScreen, license, this);
                        break;
                    default:
                        IRegistrationDialog dialog = ui.CreateRegistrationDialog();
                        result = dialog.ShowModal(pOwner, true, pForceDisplay, primary, licenses, this);
                        primary = dialog.PrimaryIndex;
                        break;
                }
                next = result == BBDialogResult.Again || result == BBDialogResult.ActivationScreen || licenses[primary].CurrentScreen != screen;
            }
            return IsRegistered(pProductCodes);
        }

        /// <summary>
        /// Shows a registration message in the platform's message box, titled with the product
        /// name. pStayOnTop has no counterpart in the platform's message box.
        /// </summary>
        public BBDialogResult MsgBox(Object pOwner, String pMessage, IUIMsgBoxEnums.MSGBOX_BUTTONS pButtons, IUIMsgBoxEnums.MSGBOX_ICON pIcon, Int32 pHelpId, Boolean pStayOnTop = false)
        {
            PDFUtil.Report.MsgSilent("RegistrationModel.MsgBox", pMessage);
            IProductInformation info = UtilitiesFactory.Worker != null ? UtilitiesFactory.Worker.GetProductInformation() : null;
            IUIMsgBox box = RegistrationFactory.Worker.CreateMsgBox(typeof(Properties.Resources).FullName, String.Empty, info != null ? info.ProductNameLong : String.Empty, Log);
            return box.MsgBox(pOwner as IWindow, pMessage, pButtons, pIcon, pHelpId);
        }

        #endregion
    }
}
