/*
 * Keeps the registry of storage services and their accounts, and answers which service or account
 * owns a given path, prefix, name, hash or local path. Services are kept twice: in a dictionary by
 * name and in a list in registration order. Lookups by path, prefix or account name walk the list,
 * so the first match in registration order wins. Accounts live in each service's Accounts list and
 * also in a map by hash. The Documents service is registered in the constructor, and once the host
 * finishes loading, a Documents account is added if none exists.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using TelbeNix;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Util;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.Framework.Doc.Interface
{
    public class CloudStorageServiceManager : IUserSettings, ICloudStorageServiceManager
    {
        public delegate void ConnectionErrorHandler(ACloudStorageAccount pService);

        #region Member Variables
        /// <summary>
        /// Shared by all manager instances; it is created on first access through Conductor.
        /// </summary>
        private static CloudOperationConductor s_oOperationConductor;
        private Dictionary<string, ACloudStorageService> m_oDocumentInterfaces;
        private List<ACloudStorageService> m_oDocumentInterfaceList;
        private CloudStorageStateManager m_oStateManager;
        /// <summary>
        /// Maps account hash to account; RegisterAccount adds entries alongside the services'
        /// Accounts lists and RemoveAccount takes them out.
        /// </summary>
        private Dictionary<string, ACloudStorageAccount> m_oAccountMapping;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="CloudStorageServiceManager"/> class.
        /// </summary>
        public CloudStorageServiceManager()
        {
            this.m_oDocumentInterfaces = new Dictionary<string, ACloudStorageService>();
            this.m_oDocumentInterfaceList = new List<ACloudStorageService>();
            this.m_oStateManager = new CloudStorageStateManager();
            this.m_oAccountMapping = new Dictionary<string, ACloudStorageAccount>();

            // Subscribing here means every manager instance reacts to the load-complete and
            // register-preferences events.
            Redline.Core.OnRedlineLoadComplete += HandleRedlineCore_OnRedlineLoadComplete;

            Redline.OnRegisterPreferences += new Mirilix.PDF.Handler(this.RedlineCore_OnRegisterPreferences);

            // Registered under its own Name, "Documents", which is the key the load-complete
            // handler checks.
            DocumentsFolderService documentsService = new DocumentsFolderService();
            this.RegisterService
                (documentsService.Name, documentsService);
        }
        #endregion

        #region Events
        public event ConnectionErrorHandler ConnectionError;
        #endregion

        #region Event Handlers

        private void RedlineCore_OnRegisterPreferences()
        {
            this.RegisterPreferences();
        }

        /// <summary>
        /// The constructor has already registered the Documents service, so normally the second
        /// branch runs and adds a Documents account only when the service has none. The first
        /// branch covers a missing key.
        /// </summary>
        private void HandleRedlineCore_OnRedlineLoadComplete()
        {
            ACloudStorageService service;
            if (!this.m_oDocumentInterfaces.TryGetValue(Mirilix.Framework.Doc.Interface.DocumentsFolderAccount.Documents, out service))
            {                                
                this.RegisterService
                    (Mirilix.Framework.Doc.Interface.DocumentsFolderAccount.Documents, new DocumentsFolderService());

                DocumentsFolderAccount account = new DocumentsFolderAccount();
                this.RegisterAccount(account);
            }
            else if (service.Accounts.Count == 0)
            {
                DocumentsFolderAccount account = new DocumentsFolderAccount();
                this.RegisterAccount(account);
            }
        }
        #endregion

        #region IPreferencesMember Methods
        public void RegisterPreferences()
        {
            // The manager is registered with the preference manager under the key
            // DocumentStorageAccounts.
            Mirilix.Framework.Redline.Core.PreferenceManager.Register("DocumentStorageAccounts", this, true);
        }
        #endregion

        #region Properties
        public Dictionary<string, ACloudStorageService> DocumentServices
        {
            get { return this.m_oDocumentInterfaces; }
        }
        public List<ACloudStorageService> DocumentInterfaceList
        {
            get { return this.m_oDocumentInterfaceList; }
        }
        public CloudStorageStateManager StateManager
        {
            get { return this.m_oStateManager; }
        }
        public static CloudOperationConductor Conductor
        {
            get 
            {
                if (s_oOperationConductor == null)
                    s_oOperationConductor = new CloudOperationConductor();

                return s_oOperationConductor; 
            }
        }
        public Mirilix.Apple.PDF.CloudStorageMode Mode {get; set;}
        #endregion

        #region Public Functions
        /// <summary>
        /// An empty or null name returns the accounts of every service; otherwise names are
        /// compared case-insensitively, so "box" matches "Box".
        /// </summary>
        public List<ACloudStorageAccount> GetAccountsIncluding(string pService = "")
        {
            List<ACloudStorageAccount> list = new List<ACloudStorageAccount>();
            foreach (ACloudStorageService service in this.DocumentServices.Values)
            {
                if(string.IsNullOrEmpty(pService) || string.Compare(service.Name, pService, true) == 0)
                {
                    foreach(ACloudStorageAccount account in service.Accounts)
                        list.Add(account);
                }
            }

            return list;
        }
        public List<ACloudStorageAccount> GetAccountsExcluding(string pService)
        {
            List<ACloudStorageAccount> list = new List<ACloudStorageAccount>();
            foreach (ACloudStorageService service in this.DocumentServices.Values)
            {
                if (string.Compare(service.Name, pService, true) != 0)
                {
                    foreach (ACloudStorageAccount account in service.Accounts)
                        list.Add(account);
                }
            }

            return list;
        }
        /// <summary>
        /// Every account of the other services is kept, but for the named service only what
        /// FindAccount returns for pId is added, whatever that is.
        /// </summary>
        public List<ACloudStorageAccount> GetAccountsIncludingOnly(string pService, string pId)
        {
            List<ACloudStorageAccount> list = new List<ACloudStorageAccount>();
            foreach (ACloudStorageService service in this.DocumentServices.Values)
            {
                if (string.Compare(service.Name, pService, true) != 0)
                {
                    foreach (ACloudStorageAccount account in service.Accounts)
                        list.Add(account);
                }
                else
                {
                    list.Add(service.FindAccount(pId));
                }
            }

            return list;
        }
        /// <summary>
        /// A name already present throws ArgumentException, so each service name can be registered
        /// only once.
        /// </summary>
        public void RegisterService(string pName, ACloudStorageService pInterface)
        {
            if(this.m_oDocumentInterfaces.ContainsKey(pName))
            {
                throw new System.ArgumentException("Document Interface already registered");
            }
                            
            if (!m_oDocumentInterfaces.ContainsKey(pName))
            {
                this.m_oDocumentInterfaces.Add(pName, pInterface);
                this.m_oDocumentInterfaceList.Add(pInterface);
            }
        }
        /// <summary>
        /// The display info goes to SupportedCloudStorageServices before the service is added here;
        /// both steps throw on a name already present.
        /// </summary>
        public void LoadService(ACloudStorageService pService)
        {
            SupportedCloudStorageServices.Register(pService.Name, pService.IconFile, pService.IconPinnedFolder);
            this.RegisterService(pService.Name, pService);
        }
        public void OnConnectionError(ACloudStorageAccount pAccount)
        {
            if (ConnectionError != null)
                ConnectionError(pAccount);
        }
        /// <summary>
        /// Exact, case-sensitive match against each account's Prefix, including accounts whose
        /// HasPrefix is false; returns null for an empty prefix or no match.
        /// </summary>
        public ACloudStorageService GetServiceFromPrefix(string pPrefix)
        {
            if (string.IsNullOrEmpty(pPrefix))
                return null;

            foreach(ACloudStorageService service in this.DocumentInterfaceList)
            {
                foreach(ACloudStorageAccount account in service.Accounts)
                {
                   if(string.Compare(pPrefix, account.Prefix) == 0)
                       return service;
                }
            }

            return null;
        }
        /// <summary>
        /// Only accounts with HasPrefix are tested; e.g. "BX!user1:/Work/a.pdf" matches the Box
        /// account whose Prefix is "BX!user1:". pPath must not be null.
        /// </summary>
        public ACloudStorageService GetServiceFromPath(string pPath)
        {
            foreach (ACloudStorageService service in this.m_oDocumentInterfaceList)
            {
                foreach (ACloudStorageAccount account in service.Accounts)
                {
                    if (account.HasPrefix)
                    {
                        if (pPath.StartsWith(account.Prefix))
                            return service;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Compares against account Name, which for BoxAccount is "Box" for every account, so with
        /// several Box accounts the first one registered is returned.
        /// </summary>
        public ACloudStorageAccount GetAccountFromName(string pName)
        {
            if (string.IsNullOrEmpty(pName))
                return null;

            foreach (ACloudStorageService service in this.DocumentInterfaceList)
            {
                 foreach(ACloudStorageAccount account in service.Accounts)
                 {
                     if(string.Compare(pName, account.Name) == 0)
                         return account;
                 }
            }

            return null;
        }
        public ACloudStorageAccount GetAccountFromPath(string pPath)
        {
            foreach (ACloudStorageService service in this.m_oDocumentInterfaceList)
            {
                foreach (ACloudStorageAccount account in service.Accounts)
                {
                    if (account.HasPrefix)
                    {
                        if (pPath.StartsWith(account.Prefix))
                            return account;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Matches by DataStoreLocation for every account, regardless of HasPrefix, and returns the
        /// first account whose location starts the path.
        /// </summary>
        public ACloudStorageAccount GetAccountFromLocalPath(string pPath)
        {
            foreach (ACloudStorageService service in this.m_oDocumentInterfaceList)
            {
                foreach (ACloudStorageAccount account in service.Accounts)
                {
                    if (pPath.StartsWith(account.DataStoreLocation))
                        return account;
                }
            }
            return null;
        }
        /// <summary>
        /// The owning service is found by the account's Name, and an account whose Name is not a
        /// registered service key is ignored. A second account with the same Hash is not added to
        /// the service list again, but the hash map then points to the newer object.
        /// </summary>
        public void RegisterAccount(ACloudStorageAccount pAccount)
        {
            ACloudStorageService service = null;
            if (this.DocumentServices.TryGetValue(pAccount.Name, out service))
            {                
                pAccount.Service = service;

                if (service.Accounts.Find(a => a.Hash == pAccount.Hash) == null)
                {
                    service.Accounts.Add(pAccount);
                }

                this.m_oAccountMapping[pAccount.Hash] = pAccount;
            }
        }
        /// <summary>
        /// Relies on pAccount.Service being set, as RegisterAccount does.
        /// </summary>
        public void RemoveAccount(ACloudStorageAccount pAccount)
        {
            this.m_oAccountMapping.Remove(pAccount.Hash);
            pAccount.Service.Accounts.Remove(pAccount);
        }
        public ACloudStorageAccount GetAccount(string pHash)
        {
            ACloudStorageAccount account;
            if (this.m_oAccountMapping.TryGetValue(pHash, out account))
                return account;

            return null;
        }
        #endregion

        #region IUserSettings Members

        /// <summary>
        /// Any exception is reported and not rethrown; an error while loading accounts also skips
        /// the trusted domains that follow.
        /// </summary>
        public void LoadUserSettings(XElement pXmlNode)
        {
            try
            {
                LoadAccounts(pXmlNode);
                LoadTrustedDomains(pXmlNode);                        
            }
            catch(System.Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }
        }

        private void LoadAccounts(XElement pXmlNode)
        {
            var childElements = pXmlNode.Elements("Service");
            
            foreach (XElement elem in childElements)
            {
                string svcName = elem.Element("Name").Value;
                // The indexer throws for a service name that is not registered, which ends the
                // loop and lands in the catch of LoadUserSettings.
                ACloudStorageService service = this.DocumentServices[svcName];
                ACloudStorageAccount account = service.CreateAccount();

                // Settings are loaded before RegisterAccount, which reads the account's Name and
                // Hash.
                account.LoadUserSettings(elem);
                RegisterAccount(account);
            }
        }

        private static void LoadTrustedDomains(XElement pXmlNode)
        {
            XElement trustedDomainsElem = pXmlNode.Element("TrustedDomains");

            if (trustedDomainsElem != null)
            {
                var trustedDomains = trustedDomainsElem.Elements("Domain");
                foreach (XElement trustedDomain in trustedDomains)
                {
                    // Domains are added to the shared ServerTrustSession set; a missing
                    // TrustedDomains element adds none.
                    ServerTrustSession.TrustedDomains.Add(trustedDomain.Value);
                }
            }
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Accounts come first, written by each service in dictionary order, then the
            // TrustedDomains element that LoadTrustedDomains reads back.
            SaveAccounts(pXmlTextWriter);
            SaveTrustedDomains(pXmlTextWriter);
        }

        private void SaveAccounts(XmlTextWriter pXmlTextWriter)
        {
            foreach (ACloudStorageService service in this.DocumentServices.Values)
            {
                service.SaveUserSettings(pXmlTextWriter);
            }
        }

        private static void SaveTrustedDomains(XmlTextWriter pXmlTextWriter)
        {
            // The element is always written, even when there are no domains.
            pXmlTextWriter.WriteStartElement("TrustedDomains");
            foreach (var trustedDomain in ServerTrustSession.TrustedDomains)
            {
                pXmlTextWriter.WriteElementString("Domain", trustedDomain);
            }
            pXmlTextWriter.WriteEndElement();
        }

        #endregion        
    }
}
