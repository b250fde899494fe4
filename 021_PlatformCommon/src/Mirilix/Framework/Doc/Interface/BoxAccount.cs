/*
 * Represents one signed-in Box account. It names the service, builds BoxDocument objects and
 * folder entities from Box entries or server paths, and hands out connectors built from the
 * account's current authentication token. Lookups of an entity or file by path go to a new
 * DirectoryCrawler on each call, which reports a miss through the failure callback with code 404.
 * Settings are written as XML with an empty password plus the token, and on load the token is read
 * back after the base settings.
 */
using System;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using TelbeNix;
using Mirilix.PDF.Util;

namespace Mirilix.Framework.Doc.Interface
{
    public class BoxAccount : CloudStorageAccountBase
    {
        private static readonly string BoxNetInterfaceName = "Box";

        private const string BoxWebDAVUrl = "https://www.box.com/dav";

        #region Construction

        public BoxAccount()
        {
        }

        public BoxAccount(CloudStorageServiceCredentials pCreds)
            : base(pCreds)
        {
        }

        public BoxAccount(ACloudStorageAccountDescriptor pDescriptor) : base(pDescriptor){}

        #endregion

        #region Attributes


        
        #endregion

        #region Properties
        public override string Name
        {
            // Must equal the name BoxService is registered under, because
            // CloudStorageServiceManager.RegisterAccount finds the owning service by the account's
            // Name; every Box account therefore shares this one name.
            get { return BoxNetInterfaceName; }
        }

        public static string IconFile
        {
            get { return  "Images/box-net.png"; }
        }
        public override string Prefix
        {
            // Every path for this account starts with this prefix, e.g. username "user1" gives
            // "BX!user1:"; CloudStorageServiceManager matches paths to accounts with StartsWith on
            // it, and only tests accounts whose HasPrefix is true.
            get { return "BX!" + Credentials.Username + ":"; }
        }

        public override bool HasPrefix
        {
            get { return true; }
        }

        public override bool ShouldDisplayActivityIndicator
        {
            get { return true; }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Anything that is not a BoxFile is treated as an ICloudDirectory. The folder's own
        /// document gets the entry ID, while its child documents are built from paths only and
        /// carry no ID.
        /// </summary>
        public override ACloudStorageEntity CreateCloudStorageEntity(ICloudEntry pEntry)
        {
            if (pEntry is BoxFile)
            {
                BoxDocument file = new BoxDocument(this, pEntry.FullPath);
                // The ID is set before CacheSyncFile so that a sync file created there can take it
                // over through BoxDocument.InitializeSyncFile.
                file.ID = pEntry.ID;
                file.CacheSyncFile();
                return file;
            }
            else
            {
                CloudStorageFolder folder = new CloudStorageFolder();
                folder.Folder = new BoxDocument(this, pEntry.FullPath);
                (folder.Folder as BoxDocument).ID = pEntry.ID;
                folder.Contents = new System.Collections.Generic.List<ACloudStorageDocument>();

                foreach (var file in (pEntry as ICloudDirectory).Entries)
                {
                    folder.Contents.Add(new BoxDocument(this, file.FullPath));
                }

                folder.Folder.CacheSyncFile();

                return folder;
            }
        }
        public override ACloudStorageEntity CreateCloudStorageEntity(string pServerPath)
        {
            // As for the other services, an entity cannot be made from a path alone: Box needs the entry's ID.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Only entries that are CloudFileEntry instances pass their ID on; other entries give a
        /// document with no ID, which BoxDocument.GetCloudDocument later resolves by path.
        /// </summary>
        public override ACloudStorageDocument CreateCloudStorageDocument(ICloudEntry pEntry)
        {
            var box = new BoxDocument(this, pEntry.FullPath);

            if (pEntry is CloudFileEntry)
            {
                var boxFileEntry = pEntry as CloudFileEntry;
                box.ID = boxFileEntry.ID;
            }

            return box;
        }

        public override ACloudStorageDocument CreateCloudStorageDocument(string pServerPath)
        {
            return new BoxDocument(this, pServerPath);
        }

        /// <summary>
        /// Builds a fresh connector on each call from the token held at that moment, so a token
        /// refreshed later is only seen by connectors made afterwards.
        /// </summary>
        public override CloudClient GetCloudConnector()
        {
            IConnectorExecutor executor = ConnectorExecutorFactory.Factory.CreateExecutor();
            
            ICloudConnector connector = new BoxConnector(AuthenticationToken, executor);
            
            return new CloudClient(connector);
        }

        /// <summary>
        /// GetEntity matches files and folders, while GetFile matches files only; both run the
        /// crawler before returning and call pFailed with 404 when nothing matches.
        /// </summary>
        public override void GetEntity(string pEntity, System.Action<ICloudEntry> pComplete, System.Action<int, string> pFailed, CancellationToken pToken)
        {
            DirectoryCrawler crawler = new DirectoryCrawler(pFailed, this, pToken);
            
            crawler.GetEntity(pEntity, pComplete);
        }

        public override void GetFile(string pFile, System.Action<ICloudFile> pComplete, System.Action<int, string> pFailed, CancellationToken pToken)
        {
            DirectoryCrawler crawler = new DirectoryCrawler(pFailed, this, pToken);
          
            crawler.GetFile(pFile, pComplete);
        }

        public override bool AuthenticationNeeded()
        {
            // Expiry is judged against local time: a null token, or one whose ExpireTime has
            // passed, means the user must authenticate again.
            return (this.AuthenticationToken == null || DateTime.Now > this.AuthenticationToken.ExpireTime);
        }

        public override void AfterUpload()
        {
            //need to sleep so that box.net has time to respond to the next query looking for files to properly mark a file as folder or not.
            //if not, the sync file will not know how to discriminate.
           System.Threading.Thread.Sleep(2 * 1000);
        }
        #endregion

        /// <summary>
        /// The elements are written in this order, with the authentication token taking the place
        /// of the password.
        /// </summary>
        protected override void SaveBody(XmlTextWriter pXmlTextWriter)
        {
            SaveServiceNameElement(pXmlTextWriter);
            SaveUsernameElement(pXmlTextWriter, this.Credentials.Username);
            SaveDownloadOnlyElement(pXmlTextWriter);
            
            //don't save the password for box, since we are using authtokens
            SavePasswordElement(pXmlTextWriter, string.Empty);

            SaveAuthenticationTokenElement(pXmlTextWriter);
            SaveUrlElement(pXmlTextWriter);
            SaveAccountNameElement(pXmlTextWriter);
        }

        public override void LoadUserSettings(XElement pXmlNode)
        {
            // Base settings load first; the token is then read from the same element.
            base.LoadUserSettings(pXmlNode);
            this.AuthenticationToken = LoadAuthToken(pXmlNode);
        }

    }
}
