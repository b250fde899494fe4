/*
 * Adapts a WebDAV server to the cloud-storage account model. It supplies the service name, the
 * prefix and hash that identify the account, and the cache folders used for data and sync files.
 * It builds connectors from the stored Url, username and password, and turns server entries into
 * document or folder entities. Authentication runs the base step before an HTTP login against Url.
 * When the account is persisted, SaveBody writes its settings as XML elements in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Threading;

using TelbeNix;

using Mirilix.PDF.Util;
using Mirilix.PDF.BuildingBlocks.ErrorHandling;
using Mirilix.PDF;
using static Mirilix.Framework.Redline;
using Mirilix.PDF.Settings;
using Mirilix.PDF.Dependencies;
using System.Collections.Concurrent;
using System.Security.Cryptography;

using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Framework.Doc.Interface
{
    public class WebDAVAccount : CloudStorageAccountBase
    {
        public WebDAVAccount() : base() { }
        public WebDAVAccount(CloudStorageServiceCredentials pCreds) : base(pCreds) { }
        public WebDAVAccount(ACloudStorageAccountDescriptor pDescriptor) : base(pDescriptor) { }
        
        private const string WebDavInterfaceName = "WebDAV";
        public override string Name
        {
            get
            {
                return WebDavInterfaceName;
            }
        }

        public static String IconFile { get { return "Images/webdav.png"; } }

        public override string Prefix 
        {
            get
            {
                // With username user1 the prefix reads WD!user1:, which ties prefixed paths to the
                // login name.
                return "WD!" + Credentials.Username + ":";
            }
        }

        public override bool HasPrefix
        {
            get { return true; }
        }

        public override bool ShouldDisplayActivityIndicator
        {
            get
            {
                return true;
            }
        }

        public override bool AuthenticationNeeded()
        {
            return false;
        }

        /// <summary>
        /// Only WebDAVFile entries become WebDAVDocument objects, with the entry ID copied and the
        /// sync file cached. Any other entry is treated as a directory and must implement
        /// ICloudDirectory for its Entries to be listed. The folder is wrapped in a BoxDocument
        /// with the ID copied. Each child becomes a DropboxDocument bound to this account, with no
        /// ID and no sync caching.
        /// </summary>
        public override ACloudStorageEntity CreateCloudStorageEntity(ICloudEntry pEntry)
        {
            if (pEntry is WebDAVFile)
            {
                WebDAVDocument tDoc = new WebDAVDocument(this, pEntry.FullPath);
                tDoc.ID = pEntry.ID;
                tDoc.CacheSyncFile();
                return tDoc;
            }
            else
            {
                CloudStorageFolder tFolder = new CloudStorageFolder();
                tFolder.Folder = new BoxDocument(this, pEntry.FullPath);
                (tFolder.Folder as BoxDocument).ID = pEntry.ID;
                tFolder.Contents = new List<ACloudStorageDocument>();
                foreach (ICloudEntry tEntry in (pEntry as ICloudDirectory).Entries)
                {
                    tFolder.Contents.Add(new DropboxDocument(this, tEntry.FullPath));
                }
                tFolder.Folder.CacheSyncFile();
                return tFolder;
            }
        }

        public override ACloudStorageEntity CreateCloudStorageEntity(string pServerPath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only the entry's full path is used. Unlike CreateCloudStorageEntity, the entry ID is not
        /// copied onto the document.
        /// </summary>
        public override ACloudStorageDocument CreateCloudStorageDocument(ICloudEntry pEntry)
        {
            return this.CreateCloudStorageDocument(pEntry.FullPath);
        }

        public override ACloudStorageDocument CreateCloudStorageDocument(string pServerPath)
        {
            return new WebDAVDocument(this, pServerPath);
        }

        public override string CreateAccountHash()
        {
            // The hashed input joins service name, username and Url with '!', as in
            // WebDAV!user1!<Url>. The same username on two servers therefore yields different
            // hashes.
            return GetSHA1(this.Name + "!" + this.Credentials.Username + "!" + this.Url);
        }

        public override String DataStoreLocation
        {
            get
            {
                // Resolves to <cache>/CloudData/WebDAV/<Hash>, giving each account its own data
                // folder under the cache.
                return System.IO.Path.Combine(
                    UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(BBFolders.Cache).DirectoryPath,
                    "CloudData", Name, Hash);
            }
        }

        public override String SyncFileLocation
        {
            get
            {
                // SyncFileDirectory sits between CloudData and the service name, so sync files
                // live in a separate tree from DataStoreLocation.
                return System.IO.Path.Combine(UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(BBFolders.Cache).DirectoryPath,
                    "CloudData", SyncFileDirectory, Name, Hash);
            }
        }

        public override CloudClient GetCloudConnector()
        {
            // Each call builds a fresh executor and connector from the current Url and
            // credentials. Changed credentials therefore apply on the next call.
            IConnectorExecutor tExec = ConnectorExecutorFactory.Factory.CreateExecutor();
            System.Net.NetworkCredential networkCredential = new System.Net.NetworkCredential(Credentials.Username, Credentials.Password);
            ICloudConnector tCon = new WebDAVConnector(tExec, this.Url, networkCredential);
            return new CloudClient(tCon);
        }

        public override void Authenticate(CancellationToken pToken)
        {
            base.Authenticate(pToken);
            // The format string has two placeholders, filled when the HTTP login reports an error.
            AuthenticateHttp(pToken, Url, "Error in WebDAV Login ({0}): {1}");
        }

        public override string EncodePath(string pPath)
        {
            // EscapeUriString leaves '+' as is, so it is replaced afterwards. Doing it in this
            // order keeps the '%' of %2B from being escaped again to %252B. For example, "a
            // b+c.pdf" becomes "a%20b%2Bc.pdf".
            pPath = Uri.EscapeUriString(pPath);
            pPath = pPath.Replace("+", "%2B");
            return pPath;
        }

        protected override void SaveBody(XmlTextWriter pXmlTextWriter)
        {
            SaveServiceNameElement(pXmlTextWriter);
            SaveUsernameElement(pXmlTextWriter, Credentials.Username);
            SaveDownloadOnlyElement(pXmlTextWriter);
            // The password goes through EncodePassword before being written, rather than being
            // written as stored in Credentials.
            SavePasswordElement(pXmlTextWriter, Mirilix.PDF.APreferences.Keg.EncodePassword(Credentials.Password));
            SaveUrlElement(pXmlTextWriter);
            SaveAccountNameElement(pXmlTextWriter);
        }
    }
}
