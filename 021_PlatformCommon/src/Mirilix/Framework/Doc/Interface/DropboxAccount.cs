/*
 * Binds a cloud storage account to the Dropbox connector and converts between the connector's
 * entries and the app's document objects. Entries become DropboxDocument instances keyed by full
 * path, with the revision copied when the entry carries one; folders come back with one document
 * per child entry. Connectors are built per call from the current authentication token, which is
 * also what gets saved and restored: the saved password is always empty and the token is read back
 * after the base settings load.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using TelbeNix;

namespace Mirilix.Framework.Doc.Interface
{
	public class DropboxAccount : CloudStorageAccountBase
	{
		private static readonly string DropboxInterfaceName = "Dropbox";

		public DropboxAccount() : base()
		{
		}
		public DropboxAccount(CloudStorageServiceCredentials pCreds) : base(pCreds)
		{
		}

		public DropboxAccount(ACloudStorageAccountDescriptor pDescriptor) : base(pDescriptor)
		{
		}

		public override string  Name
		{
			get { return DropboxInterfaceName; }
		}

		#region Image files

		public new static string IconFile
		{ 
			get { return "Images/dropbox.png"; }
		}

		#endregion Image files

		/// <summary>
		/// Prefix used when displaying Dropbox files in the Document Manager.
		/// </summary>
		public override string Prefix
		{
			// Example: username "u1" gives the prefix "DB!u1:".
			get { return "DB!" + Credentials.Username + ":"; }
		}

		public override bool HasPrefix
		{
			get { return true; }
		}

		public override bool ShouldDisplayActivityIndicator { get { return true; } }

		#region Account Methods

		public override ACloudStorageEntity CreateCloudStorageEntity(ICloudEntry pEntry)
		{
			if (pEntry is DropboxDirectory)
			{
	            CloudStorageFolder folder = new CloudStorageFolder
	            {
	                Folder = new DropboxDocument(this, pEntry.FullPath),
	                Contents = new List<ACloudStorageDocument>()
	            };

	            // Child documents are created from their path only, without a revision or sync
	            // file caching.
	            foreach (ICloudEntry entry in (pEntry as ICloudDirectory).Entries)
				{
					folder.Contents.Add(new DropboxDocument(this, entry.FullPath));
				}

				// Only the folder's own document caches its sync file here.
				folder.Folder.CacheSyncFile();

				return folder;
			}
			else
			{
				var document = new DropboxDocument(this, pEntry.FullPath);

	            if (pEntry is DropboxEntry)
	            {
					DropboxEntry de = (pEntry as DropboxEntry);
	                document.Revision = de.Revision;
	            }

				document.CacheSyncFile();

	            return document;
			}
		}
		public override ACloudStorageEntity CreateCloudStorageEntity(string pServerPath)
		{
			throw new NotImplementedException();
		}
		public override ACloudStorageDocument CreateCloudStorageDocument(ICloudEntry pEntry)
		{
			var document = new DropboxDocument(this, pEntry.FullPath);
            if (pEntry is DropboxEntry)
            {
				DropboxEntry de = (pEntry as DropboxEntry);
                document.Revision = de.Revision;
            }
            return document;
		}

		public override ACloudStorageDocument CreateCloudStorageDocument(string pServerPath)
		{
			return new DropboxDocument(this, pServerPath);
		}
		public override CloudClient GetCloudConnector()
		{
			// A new executor and connector on each call, so a changed token takes effect on the
			// next call.
			IConnectorExecutor connectorExecutor = ConnectorExecutorFactory.Factory.CreateExecutor();
			ICloudConnector connector = new DropboxConnectorV2(AuthenticationToken, connectorExecutor);
			return new CloudClient(connector);
		}
		#endregion Account Methods

		public override bool ShouldAuthenticate()
		{
			return false;
		}

		public override void Logout()
		{
			IConnectorExecutor pExecutor = ConnectorExecutorFactory.Factory.CreateExecutor();
			ConnectionData data = new ConnectionData
			{
				ShouldAuthenticate = false
			}; 

			// A fire-and-forget GET to the service's logout page; both callbacks ignore the
			// outcome and no local token is cleared here.
			pExecutor.Execute("https://www.dropbox.com/logout", 
				(conn, resonse) => 
			{
				return;
			}, 
			(conn, code, erorr) => 
			{
				return;
			},
			data, "GET", null);
		}

		public override string GetRevisionHash(ICloudEntry pEntry, System.Threading.CancellationToken pToken)
		{
			// A null entry, or one that is not a Dropbox entry, yields an empty string.
			if (pEntry != null)
			{
				string revision = string.Empty;
				DropboxEntry drEntry = pEntry as DropboxEntry;
				if (drEntry != null)
				{
					revision = drEntry.Revision;
				}
				return revision;
			}
			return string.Empty;
		}

		/// <summary>
		/// Save settings for the Cloud Storage Account.
		/// </summary>
		/// <param name="pXmlTextWriter">The Xml Text Writer used to save the content</param>
		protected override void SaveBody(XmlTextWriter pXmlTextWriter)
		{
			SaveServiceNameElement(pXmlTextWriter);
			SaveUsernameElement(pXmlTextWriter, Credentials.Username);
			SaveDownloadOnlyElement(pXmlTextWriter);
			// The password element is written empty; the token element after it carries the
			// credentials.
			SavePasswordElement(pXmlTextWriter, string.Empty);
			SaveAuthenticationTokenElement(pXmlTextWriter);
			SaveUrlElement(pXmlTextWriter);
			SaveAccountNameElement(pXmlTextWriter);
		}


		public override void LoadUserSettings(XElement pXmlNode)
		{
			base.LoadUserSettings(pXmlNode);
            // Runs after the base load, so the token read here replaces whatever the base set.
            AuthenticationToken = LoadAuthToken(pXmlNode);
		}
	}
}
