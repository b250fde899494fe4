/*
 * Presents the device's local documents folder as a storage account, so the document manager can
 * list it like a cloud service. It is always reachable and needs no login. Listings go through the
 * shared conductor with a folder-listing operation in local mode, with the sort order taken from
 * the user's natural-sort preference, and the returned folder is labelled with the requested
 * document or a root document. Downloads only map paths, since the files are already local, and a
 * file's revision is a hash of its last write time. Saved settings contain no username or
 * password.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using TelbeNix;
using Mirilix.Apple.PDF;

using PlatformCommon;
using Mirilix.PDF;
using System.Xml;

namespace Mirilix.Framework.Doc.Interface
{
	public class LocalFileFolderAccount : ACloudStorageAccount
	{
		private static readonly string PDFPattern = ".pdf";
		/// <summary>
		/// Hashed by CreateAccountHash; since the input is a fixed string, every instance hashes
		/// the same input.
		/// </summary>
		private static readonly string HashKey = "__DocumentsFolder__";

		public LocalFileFolderAccount() : base()
		{
		}

		public override string Name
		{
			get { throw new NotImplementedException(); }
		}

		public override string DataStoreLocation
		{
			get { throw new NotImplementedException(); }
		}

		public override string AccountCaption
		{
			get { return string.Empty; }
		}

		#region Image files

		public static string IconFile
		{ 
			get { return "Images/Sync/document-folder.png"; }
		} 

		public static string IconPinnedFolder
		{ 
			get { return "Images/Sync/folder-local.png"; }
		} 

		#endregion Image files

		public override bool IsRoot(string pPath)
		{
			// Exact string equality, so a path with a trailing separator is not treated as the
			// root.
			return pPath == PlatformCommonUtilities.DocumentsFolder;
		}
		public override bool CheckReachability()
		{
			return true;
		}
		public override bool AbleToLogin()
		{
			return true;
		}
		public override void Login(CancellationToken pToken)
		{
		}
		public override void Logout()
		{
		}

		public override string CreateAccountHash()
		{
			return GetSHA1(HashKey);
		}
		public override ACloudStorageEntity CreateCloudStorageEntity(TelbeNix.ICloudEntry pEntry)
		{
			throw new NotImplementedException();
		}
		public override ACloudStorageEntity CreateCloudStorageEntity(string pServerPath)
		{
			throw new NotImplementedException();
		}
		public override ACloudStorageDocument CreateCloudStorageDocument(TelbeNix.ICloudEntry pEntry)
		{
			return CreateCloudStorageDocument(pEntry.FullPath);
		}

		public override ACloudStorageDocument CreateCloudStorageDocument(string pServerPath)
		{
			return new DocumentsFolderDocument(pServerPath);
		}

		public override ACloudStorageFolder GetDocuments(GetDocumentsParameters pParameters)
		{
		    // An empty folder is filled from the document's simple service path, or left empty for
		    // the top level.
		    if(string.IsNullOrEmpty(pParameters.Folder))
		    {
		        pParameters.Folder = pParameters.Document != null ? pParameters.Document.ServiceFilePathSimple : string.Empty;
		    }

		    ICloudOperation<ACloudStorageFolder> folderOperation;
		    folderOperation = new FolderListingDocumentsOperation(this, pParameters);

		    // The conductor returns null when the listing fails; the failure is then stored in
		    // this account's CurrentState.
		    ACloudStorageFolder rFolder = CloudStorageServiceManager.Conductor.Execute(folderOperation);
		    if (rFolder != null)
		    {
		        // Without a document the listing is labelled with a root document at "/".
		        rFolder.Folder = pParameters.Document ?? new DocumentsFolderDocument("/");
		        rFolder.Folder.IsDirectory = true;
		    }

			return rFolder;
		}

		public override ACloudStorageFolder GetOfflineDocuments(string pFolder, CancellationToken pToken, bool pRecurse = false)
		{
			GetDocumentsParameters folderOperationParameters = new GetDocumentsParameters();
			folderOperationParameters.Folder = pFolder;
			folderOperationParameters.Token = pToken;
			folderOperationParameters.Recurse = pRecurse;
			folderOperationParameters.Mode = CloudStorageMode.Local;
			// The preference picks Natural or Ordinal, the two orders CloudOperation.Sort handles.
			folderOperationParameters.SortOrder = ApplePreferences.Keg.DocumentManagerNaturalSortOrder ? SortOrder.Natural : SortOrder.Ordinal;
			return GetDocuments(folderOperationParameters);
		}

		public override ACloudStorageFolder GetAddSessionDocuments(ACloudStorageDocument pDocument, CancellationToken pToken, bool pRecurse = false)
		{
			GetDocumentsParameters folderOperationParameters = new GetDocumentsParameters();
			folderOperationParameters.Document = pDocument;
			folderOperationParameters.Token = pToken;
			folderOperationParameters.Recurse = pRecurse;
			folderOperationParameters.Mode = CloudStorageMode.Local;
			folderOperationParameters.SortOrder = ApplePreferences.Keg.DocumentManagerNaturalSortOrder ? SortOrder.Natural : SortOrder.Ordinal;
			return GetDocuments(folderOperationParameters);
		}

	    private void RecurseDirectories(string pFolder, CancellationToken pToken, List<ACloudStorageDocument> pDocuments, bool pRecurse = false)
		{
			// Paths are resolved under the user's personal folder, while document paths keep the
			// folder name given by the caller.
			string rootFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			if (!string.IsNullOrEmpty(pFolder))
			{
				rootFolder = Path.Combine(rootFolder, pFolder);
			}
			string folder = pFolder;
			if (string.IsNullOrEmpty(folder))
			{
				folder = string.Empty;
			}
			
			DirectoryInfo dir = new DirectoryInfo(rootFolder);
			DirectoryInfo[] subDirs = dir.GetDirectories();
			foreach (DirectoryInfo d in subDirs)
			{
				// Subdirectories are added before files, each with a file count of zero.
				ACloudStorageDocument document = new DocumentsFolderDocument(Path.Combine(folder, d.Name))
				{
					IsDirectory = true,
					FileCount = 0,
					ServerModificationDate = d.LastWriteTime
				};
				pDocuments.Add(document);
				if (pRecurse)
				{
					// Recursion shares the same list, so nested entries are collected into one
					// flat list.
					RecurseDirectories(d.FullName, pToken, pDocuments, pRecurse);
				}
			}

			FileInfo[] subFiles = dir.GetFiles();
			foreach (FileInfo f in subFiles)
			{
				// Files whose extension IsValidFile rejects are left out.
				if (PlatformCommonUtilities.IsValidFile(f.Extension))
				{
					ACloudStorageDocument document = new DocumentsFolderDocument(Path.Combine(folder, f.Name))
					{
						FileSize = f.Length,
						IsDirectory = false,
						ServerModificationDate = f.LastWriteTime
					};
					pDocuments.Add(document);
				}
			}

			// Sorts the whole accumulated list after each level: directories first, then files,
			// each group by server path ignoring case. Example: a.pdf, dir B, b.pdf, dir a becomes
			// a, B, a.pdf, b.pdf.
			pDocuments.Sort((x, y) =>
			{
			    if (x.IsDirectory && y.IsDirectory)
			    {
			        return string.Compare(x.ServerPath, y.ServerPath, StringComparison.CurrentCultureIgnoreCase);
			    }
			    if (x.IsDirectory)
			    {
			        return -1;
			    }
			    if (y.IsDirectory)
			    {
			        return 1;
			    }
			    return string.Compare(x.ServerPath, y.ServerPath, StringComparison.CurrentCultureIgnoreCase);
			});
		}
		private int CountPDFFiles(FileInfo[] pFiles)
		{
			int rFileCount = 0;
			foreach (FileInfo file in pFiles)
			{
				// Case-insensitive, so ".PDF" counts as well as ".pdf".
				if (string.Compare(file.Extension, PDFPattern, StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					rFileCount += 1;
				}
			}
			return rFileCount;
		}

		public override string GetLocalFilename(string pFilename)
		{
			return pFilename;
		}

		public override string DownloadDocument(ACloudStorageDocument pDocument, CancellationToken pToken)
		{
			// No transfer happens; the document's local path is returned.
			return pDocument.FullLocalFile;
		}
		public override string DownloadDocument(string pFile, CancellationToken pToken)
		{
			string docsFolder = PlatformCommonUtilities.DocumentsFolder;
			// Drops the documents folder and one separator, then joins them back. Example: folder
			// "/x/Documents" and file "/x/Documents/a/b.pdf" give "a/b.pdf", then
			// "/x/Documents/a/b.pdf". pFile must be longer than the folder path or Substring
			// throws.
			string localFile = pFile.Substring(docsFolder.Length + 1);
			return Path.Combine(docsFolder, localFile);
		}
		public override void UploadDocument(string pFile, CancellationToken pToken)
		{
			throw new NotImplementedException();
		}
		public override void UploadDocument(ACloudStorageDocument pDocument, CancellationToken pToken)
        {
			throw new NotImplementedException();
        }
		public override TelbeNix.ICloudDirectory CreateFolder(string pFolder, CancellationToken pToken)
		{
			return null;
		}
		public override void DeleteFolder(TelbeNix.ICloudEntry pFolder, CancellationToken pToken)
		{
		}
		public override void DeleteFile(TelbeNix.ICloudEntry pFile, CancellationToken pToken)
		{
		}
		public override ACloudStorageDocument GetDocument(string pFullName, string pName, long pFileSize, string pLocalFile, DateTime pLocalDate, DateTime pServerDate, string pRevision, ACloudStorageAccount pService, CancellationToken pToken)
		{
	        // Builds a file document whose path and revision come from the arguments, with both
	        // dates taken as given.
	        return new DocumentsFolderDocument(pFullName)
	        {
	            IsDirectory = false,
	            FileCount = 0,
	            FileSize = pFileSize,
	            ServerModificationDate = pServerDate,
	            LocalModificationDate = pLocalDate,
	            Revision = pRevision
	        };
		}
		public override string GetServerRevision(TelbeNix.ICloudEntry pEntry, CancellationToken pToken)
		{
			string fullFilePath = pEntry.FullPath;
			if (!string.IsNullOrEmpty(fullFilePath))
			{
				FileInfo fi = new FileInfo(fullFilePath);
				if (fi != null)
				{
					// UTC ticks as a decimal string are hashed, so any change of the last write
					// time changes the revision; an empty path gives an empty revision.
					DateTime rev = fi.LastWriteTime.ToUniversalTime();
					string revBase = rev.Ticks.ToString();
					return GetSHA1(revBase);
				}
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
			// Username and password are saved empty, and no token or account name element is
			// written.
			SaveUsernameElement(pXmlTextWriter, string.Empty);
			SaveDownloadOnlyElement(pXmlTextWriter);
			SavePasswordElement(pXmlTextWriter, string.Empty);
			SaveUrlElement(pXmlTextWriter);
		}

		/// <summary>
		/// Sync files live in a Documents folder under the internet cache directory.
		/// </summary>
		public override string SyncFileLocation { get { return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.InternetCache), "Documents"); } }

		public override CloudClient GetCloudConnector()
		{
            throw new NotImplementedException();
		}
	}
}
