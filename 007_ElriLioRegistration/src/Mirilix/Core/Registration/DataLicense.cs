// The rules that make a serial number, product key, authorization code or stored licence valid are
// not in the first commit. None is invented here: every key and code is refused, nothing stored is
// read as a licence, and no trial use is granted, so a licence is never registered or authorized.
namespace Mirilix.Core.Registration
{
    using System;
    using System.Collections.Generic;

    using Mirilix.PDF.Util;

    /// <summary>
    /// The licence of one product code. It starts unregistered on the registration screen.
    /// </summary>
    public class DataLicense : IDataLicense
    {
        /// <summary>
        /// The licence service's address; the setting VALVIDOR_LICENSE_SERVICE changes it, and by
        /// default it points at this machine.
        /// </summary>
        internal static String ContactUrlSetting = Environment.GetEnvironmentVariable("VALVIDOR_LICENSE_SERVICE") ?? "http://127.0.0.1/api";

        private const String FALSE = "False";

        public DataLicense(Int32 pProductCode, String pProductName, String pVersion)
        {
            ProductCode = (ProductCodeEnum)pProductCode;
            ProductName = pProductName ?? String.Empty;
            VersionNumberString = pVersion ?? String.Empty;
            Registered = FALSE;
            CurrentScreen = DataLicenseScreens.eRegistration;
            ErrorMessage = String.Empty;
        }

        #region Properties

        public ProductCodeEnum ProductCode { get; private set; }

        public String ProductName { get; private set; }

        public String Registered { get; set; }

        /// <summary>
        /// Only a successful AuthorizeKeys could authorize the licence, and it refuses every code.
        /// </summary>
        public String Authorized
        {
            get { return FALSE; }
        }

        public String SerialNumber
        {
            get { return String.Empty; }
        }

        public DataLicenseScreens CurrentScreen { get; set; }

        public String TrialSubtitle
        {
            get { return String.Empty; }
        }

        public String InfoFormated
        {
            get { return String.Empty; }
        }

        public Int32 TrialRemainingUses
        {
            get { return 0; }
        }

        public String VersionNumberString { get; private set; }

        public String VersionNumberStringFormated
        {
            get { return VersionNumberString; }
        }

        public String ProductKeyFormatted
        {
            get { return String.Empty; }
        }

        public String ProductKeyFormattedMasked
        {
            get { return String.Empty; }
        }

        public String ComputerID
        {
            get { return String.Empty; }
        }

        public String ComputerKey
        {
            get { return String.Empty; }
        }

        public String ContactURL
        {
            get { return ContactUrlSetting; }
        }

        public String ContactEmail
        {
            get { return String.Empty; }
        }

        public String ErrorMessage { get; private set; }

        public Boolean ShowFinishScreen
        {
            get { return true; }
        }

        #endregion

        #region Checks

        /// <summary>
        /// The wizard is shown when forced or while the licence is not registered and authorized.
        /// </summary>
        public Boolean DisplayTrial(Boolean pForceDisplay)
        {
            return pForceDisplay || Registered != "True" || Authorized != "True";
        }

        public Boolean RegisterKeys(String pSerialNumber, String pKey1, String pKey2)
        {
            Registered = FALSE;
            ErrorMessage = Properties.Resources.WARN_INVALID_REGISTRATION;
            PDFUtil.Report.MsgSilent("DataLicense.RegisterKeys", "Keys refused for product code " + (Int32)ProductCode);
            return false;
        }

        /// <summary>
        /// No key is known to belong to another product.
        /// </summary>
        public Boolean CheckOtherProductCodes(String pSerialNumber, String pKey1, String pKey2, List<ProductCodeEnum> pProductCodes)
        {
            return false;
        }

        /// <summary>
        /// No code is known to be an unregister key.
        /// </summary>
        public Boolean CheckUnregKey(String pKey)
        {
            return false;
        }

        public Boolean AuthorizeKeys(String pKey)
        {
            ErrorMessage = Properties.Resources.WARN_INVALID_REGISTRATION;
            PDFUtil.Report.MsgSilent("DataLicense.AuthorizeKeys", "Authorization refused for product code " + (Int32)ProductCode);
            return false;
        }

        public String IsTempAuthorized(Boolean pFirstCheck)
        {
            return Authorized;
        }

        #endregion
    }
}
