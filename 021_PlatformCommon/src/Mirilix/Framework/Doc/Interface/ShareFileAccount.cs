/*
 * Account type that builds documents and folders from connector entries, creates its connector
 * from the current authentication token, and resolves single entries and files through a
 * DirectoryCrawler. Settings are saved to XML with an empty password, and the authentication token
 * is reloaded along with the base settings.
 */
namespace Mirilix.Framework.Doc.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Xml;
    using System.Xml.Linq;

    using TelbeNix;

    public class ShareFileAccount : CloudStorageAccountBase
    {
        public ShareFileAccount()
        {
        }

        public ShareFileAccount(CloudStorageServiceCredentials pCreds) : base(pCreds)
        {
        }

        public override string Name
        {
            get { return "Citrix ShareFile"; }
        }

        public override bool AuthenticationNeeded()
        {
            // Authentication is needed when there is no token or when its ExpireTime has passed,
            // compared against local time.
            return (AuthenticationToken == null) || (DateTime.Now > AuthenticationToken.ExpireTime);
        }

        public override ACloudStorageEntity CreateCloudStorageEntity(ICloudEntry pEntry)
        {
            if (pEntry is ShareFileDirectory)
            {
                // A directory entry becomes a folder whose ID is copied from the entry and whose
                // contents hold one document per child entry; its sync file is cached before
                // returning.
                CloudStorageFolder result = new CloudStorageFolder { Folder = new BoxDocument(this, pEntry.FullPath) };
                (result.Folder as BoxDocument).ID = pEntry.ID;
                result.Contents = new List<ACloudStorageDocument>();
                foreach (ICloudEntry entry in (pEntry as ICloudDirectory).Entries)
                {
                    result.Contents.Add(new DropboxDocument(this, entry.FullPath));
                }
                result.Folder.CacheSyncFile();
                return result;
            }
            else
            {
                ShareFileDocument document = new ShareFileDocument(this, pEntry.FullPath);
                var e = pEntry as CloudFileEntry;
                document.ID = e.ID;
                return document;
            }
        }

        public override ACloudStorageEntity CreateCloudStorageEntity(string pServerPath)
        {
            // Path-only entities are not supported here; only CreateCloudStorageDocument accepts a
            // plain server path.
            throw new NotSupportedException();
        }

        public override ACloudStorageDocument CreateCloudStorageDocument(ICloudEntry pEntry)
        {
            ShareFileDocument result = new ShareFileDocument(this, pEntry.FullPath);
            var e= pEntry as CloudFileEntry;
            // The entry ID is copied so ShareFileDocument can store it in its sync file and pass
            // it back from GetCloudDocument.
            result.ID = e.ID;
            return result;
        }

        public override ACloudStorageDocument CreateCloudStorageDocument(string pServerPath)
        {
            return new ShareFileDocument(this, pServerPath);
        }

        /// <summary>
        /// Each call builds a new executor and connector from the token held at that moment.
        /// </summary>
        public override CloudClient GetCloudConnector()
        {
            var executor = ConnectorExecutorFactory.Factory.CreateExecutor();
            ICloudConnector svc = new ShareFileConnector(AuthenticationToken, executor);
            return new CloudClient(svc);
        }

        public override void GetEntity(string pEntity, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
        {
            // Lookups go through a crawler that is given the failure callback and token, so errors
            // are reported through pFailed.
            var crawler = new DirectoryCrawler(pFailed, this, pToken);
            crawler.GetEntity(pEntity, pComplete);
        }

        public override void GetFile(string pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken)
        {
            var crawler = new DirectoryCrawler(pFailed, this, pToken);
            crawler.GetFile(pFile, pComplete);
        }

        protected override void SaveBody(XmlTextWriter pXmlTextWriter)
        {
            SaveServiceNameElement(pXmlTextWriter);
            SaveUsernameElement(pXmlTextWriter, Credentials.Username);
            SaveDownloadOnlyElement(pXmlTextWriter);
            // An empty password is written; the token element saved next is what LoadUserSettings
            // reads back.
            SavePasswordElement(pXmlTextWriter, String.Empty);
            SaveAuthenticationTokenElement(pXmlTextWriter);
            SaveUrlElement(pXmlTextWriter);
            SaveAccountNameElement(pXmlTextWriter);
        }

        public override void LoadUserSettings(XElement pXmlNode)
        {
            base.LoadUserSettings(pXmlNode);
            AuthenticationToken = LoadAuthToken(pXmlNode);
        }

        #region User Interface

        public override bool ShouldDisplayActivityIndicator
        {
            get { return true; }
        }

        public override string Prefix
        {
            // Pattern:  SF!user:
            get { return "SF!" + Credentials.Username + ":"; }
        }

        public override bool HasPrefix
        {
            get { return true; }
        }

        #endregion User Interface
    }
}
