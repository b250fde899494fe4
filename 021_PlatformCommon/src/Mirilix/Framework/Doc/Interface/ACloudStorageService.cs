using System;
using System.Xml;
using TelbeNix;

namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// represents a generic service type.
    /// </summary>
    public abstract class ACloudStorageService
    {
        /// <summary>
        /// generic constructor
        /// </summary>
        protected ACloudStorageService()
        {
            // The account list is created before GetAuthenticator runs, because GetAuthenticator
            // is a virtual call made from the constructor.
            m_oAccounts = new CloudStorageAccounts();

            // This runs in the base constructor, so subclass fields are not yet initialized when
            // an override of GetAuthenticator executes.
            Authenticator = GetAuthenticator();
        }
        /// <summary>
        /// type of service
        /// </summary>
        public abstract string Name
        {
            get;
        }
        /// <summary>
        /// path to a service-specific overlay icon (path to a location on disk under Bundle.Main.MainResourcesPath)
        /// </summary>
        public abstract string IconFile
        {
            get;
        }

        /// <summary>
        /// whether or not the service supports rearranging other than Name A...Z.
        /// </summary>
        public virtual SortOrder SortOrder
        {
            get
            {
                return SortOrder.None;
            }
        }
        /// <summary>
        /// key and secret for the API in some instances.
        /// </summary>
        public virtual CloudStorageAccessInfo ApiAccessInfo
        {
            get
            {
                // A new object is returned on each read, so setting its fields changes nothing.
                return new CloudStorageAccessInfo { ApiKey = string.Empty, ApiSecret = string.Empty };
            }
        }

        /// <summary>
        /// path to service-specific pinned icon (path to resource on disk)
        /// </summary>
        public abstract string IconPinnedFolder { get; }
        /// <summary>
        /// all accounts we own.
        /// </summary>
        protected CloudStorageAccounts m_oAccounts;
        public virtual CloudStorageAccounts Accounts
        {
            get { return m_oAccounts; }
        }
        /// <summary>
        /// creates a new account object with the authenticator utilized in this object's object graph.
        /// </summary>
        /// <returns></returns>
        public abstract ACloudStorageAccount CreateAccount();
        /// <summary>
        /// creates a new account object with an actual login, apparently.
        /// </summary>
        /// <param name="pCreds"></param>
        /// <returns></returns>
        public abstract ACloudStorageAccount CreateAccount(CloudStorageServiceCredentials pCreds);

        /// <summary>
        /// an authenticator that may not be OAuth at all
        /// </summary>
        /// <returns></returns>
        public virtual IOAuthAuthenticator GetAuthenticator()
        {
            return null;
        }

        /// <summary>
        /// finds an account with the user (U/N) and URL strings matching
        /// </summary>
        /// <param name="pUserName"></param>
        /// <param name="pUrl"></param>
        /// <returns></returns>
        public virtual ACloudStorageAccount FindAccount(string pUserName, string pUrl)
        {
            ACloudStorageAccount ret = null;
            foreach (ACloudStorageAccount caccount in Accounts)
            {
                // The URL is only compared when the account's service uses URLs; otherwise the
                // user name alone decides. Both comparisons ignore case.
                if (caccount.Service.SupportsUrl)
                {
                    if (string.Compare(pUserName, caccount.Credentials.Username, true) == 0 &&
                       string.Compare(pUrl, caccount.Url, true) == 0)
                    {
                        ret = caccount;
                        // The first match wins, so duplicate user names return the earliest
                        // account.
                        break;
                    }
                }
                else
                {
                    if (string.Compare(pUserName, caccount.Credentials.Username, true) == 0)
                    {
                        ret = caccount;
                        break;
                    }
                }
            }
            // Returns null when nothing matches.
            return ret;
        }
        /// <summary>
        /// find account based on CloudStorageServiceCredentials.
        /// </summary>
        /// <param name="pCreds"></param>
        /// <returns></returns>
        public virtual ACloudStorageAccount FindAccount(CloudStorageServiceCredentials pCreds)
        {
            // This throws if pCreds is null.
            return FindAccount(pCreds.Username, pCreds.Url);
        }

        /// <summary>
        /// find account based on a service-specific id, as determined by the connector; no useful mac impl at this time, so nothing really worth fleshing out at this point
        /// (and is null)
        /// </summary>
        /// <param name="pId"></param>
        /// <returns></returns>
        public virtual ACloudStorageAccount FindAccount(string pId)
        {
            // The base class always returns null.
            return null;
        }
        /// <summary>
        /// trus if this service has/needs an account URL.
        /// </summary>
        public virtual bool SupportsUrl
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// trus if this service uses token-based authentication
        /// </summary>
        public virtual bool SupportsTokenAuthentication
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// set to true when the service itself is able to identify accounts from now on, using an account id
        /// </summary>
        public virtual bool SupportsID
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// set to true when the account opon which this is based requires checkout (Required chceckout accounts
        /// cannot deal with multiple users sharing a file concurrently).
        /// </summary>
        public virtual bool RequiresCheckout
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// whether or not this service uses password.
        /// </summary>
        public virtual bool RequiresPassword
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// the object that handles dealing with providing our authenticate stuffs.
        /// </summary>
        public virtual IOAuthAuthenticator Authenticator
        {
            get;
            // Set only once, in the constructor.
            private set;
        }

        /// <param name="pSucceed"></param>
        /// <param name="pFail"></param>
        public virtual void TryLoginBeforeAction(Action pSucceed, Action pFail)
        {
            // The base class has no login step, so pSucceed runs immediately and pFail never runs.
            pSucceed();
        }

        /// <summary>
        /// persists by asking all accounts to do so first, then ourselves.
        /// </summary>
        /// <param name="pXmlTextWriter"></param>
        public virtual void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            foreach (ACloudStorageAccount account in this.Accounts)
            {
                // Accounts write in list order; the service itself writes nothing here.
                account.SaveUserSettings(pXmlTextWriter);
            }
        }
        /// <summary>
        /// allows subclasses to continue to provide JS to the browser control - when set, after the user provides username/pass after
        /// whatever button is clicked to add an account
        /// </summary>
        public virtual string JavaScriptForPopulatingAccount
        {
            get { return string.Empty; }
        }
        /// <summary>
        /// allows subclasses to continue to provide JS to the browser control - this will be executed after the browser loads the form page,
        /// then the u/n/p text will enter pre-populated (thanks couch).
        /// </summary>
        public virtual string JavaScriptForSettingPasswordFocus
        {
            get { return string.Empty; }
        }
    }
}
