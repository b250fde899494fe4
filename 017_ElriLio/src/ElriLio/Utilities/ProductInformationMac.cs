/*
 * Supplies product strings for the Mac build: a few fixed names and addresses, trial-registration
 * texts read from the resource class, and NotImplementedException for everything else. Callers
 * reach it through FactoryUtilitiesMac.GetProductInformation, which reuses one instance. Any code
 * that reads the version, build, log folder, OS string, user agent or edition names throws here
 * unless it catches the exception.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.Core.Utilities.Dependencies;

namespace ElriLio.Utilities
{
    public class ProductInformationMac : IProductInformation
    {
        public ProductInformationMac()
        {

        }

        /// <summary>
        /// Throws, as do the user-agent method and every property below that has no fixed value.
        /// </summary>
        public string GetAdditionalDotNetVersion()
        {
            throw new NotImplementedException();
        }

        public string GetUserAgentString(bool pForWebService)
        {
            throw new NotImplementedException();
        }

        public string ProductNameShort
        {
            get { throw new NotImplementedException(); }
        }

        public string SubProductPDFLibrary
        {
            get { throw new NotImplementedException(); }
        }

        public string CompanyNameLong
        {
            // Fixed literal, returned as is on every read.
            get { return "Example Software Company"; }
        }

        public string MajorVersion
        {
            get { throw new NotImplementedException(); }
        }

        public string OSVersionString
        {
            get { throw new NotImplementedException(); }
        }

        public string URLProductUpdates
        {
            get { throw new NotImplementedException(); }
        }

        public string Build
        {
            get { throw new NotImplementedException(); }
        }

        public string LogFolderLocation
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The four trial-registration texts are read from the Resources class on each access.
        /// </summary>
        public string RegTrialSubtitle
        {
            get { return Resources.StrRegTrialSubtitle; }
        }

        public string RegTrialNormalInfo
        {
            get { return Resources.StrRegTrialNormalInfo; }
        }

        public string RegTrialLastInfo
        {
            get { return Resources.StrRegTrialLastInfo; }
        }

        public string RegTrialExpiredInfo
        {
            get { return Resources.StrRegTrialExpiredInfo; }
        }

        public string ProductNameLong
        {
            get { return "Example Revu"; }
        }

        public string ProductNameLongPro
        {
            get { throw new NotImplementedException(); }
        }

        public string ProductNameLongScript
        {
            get { throw new NotImplementedException(); }
        }

        public string ProductNameLongServer
        {
            get { throw new NotImplementedException(); }
        }

        public string ProductNameLongStudio
        {
            get { throw new NotImplementedException(); }
        }

        public string ProductNameLongReader
        {
            get { throw new NotImplementedException(); }
        }

        public string CompanyURL
        {
            get { return "http://www.vendor.example"; }
        }

        public string PurchaseURL
        {
            get { return "http://www.vendor.example/lite"; }
        }

        public string PurchaseURLExtreme
        {
            get { throw new NotImplementedException(); }
        }

        public string PurchaseURLPro
        {
            get { throw new NotImplementedException(); }
        }

        public string PurchaseURLServer
        {
            get { throw new NotImplementedException(); }
        }

        public string PurchaseURLStudio
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// A fixed label rather than a numeric version; MajorVersion and Build throw instead.
        /// </summary>
        public string ProductVersionRevu
        {
            get { return "Revu Mac"; }
        }
    }
}
