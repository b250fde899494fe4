/*
 * Downloads one cloud file into the account's local cache and returns a display path built from
 * account name, caption, directories and file name. Execute resolves the server path from the
 * monitor's document, creating that document from the file argument when absent, then lets
 * GetFileInfo compute and create the cache folder. The transfer goes to a fresh temp file recorded
 * on the monitor, so the cancellation and failure paths can delete it; success copies it over the
 * cached file and refreshes the sync files. Will and Did notifications bracket each attempt.
 */
using System;
using System.IO;
using System.Threading;

using TelbeNix;
using Mirilix.PDF;
using Mirilix.PDF.Util;

namespace Mirilix.Framework.Doc.Interface
{
	public class DownloadCloudFileOperation : CloudOperation<string>
	{
		public static string WILL_DOWNLOAD_NOTIFICATION = "Will Download Cloud File";
		public static string DID_DOWNLOAD_NOTIFICATION = "Did Download Cloud File";

		private string m_sFile;

		/// <summary>
		/// The monitor is required: Document and Execute read and write through it without a null
		/// check.
		/// </summary>
		public DownloadCloudFileOperation(ACloudStorageAccount pAccount, string pFile, FilenameMonitor pMonitor, CancellationToken pToken) : base(pAccount, pToken, pMonitor)
		{
			m_sFile = pFile;
		}

		public ACloudStorageDocument Document
		{
			get
			{
				return FileMonitor.Document;
			}
		}

		private string GetPath()
		{
			return Document != null ? Document.ServerPath : m_sFile;
		}

		public override string Execute()
		{
            Account.CurrentState.Reset();
			string localFile, cacheFolder;
			string path = GetPath();
			// With no document attached, one is made for the file argument; the download and
			// the sync files use it.
			if (Document == null)
			{
				FileMonitor.Document = Account.CreateCloudStorageDocument(path);
			}
			string rFile = GetFileInfo(path, out localFile, out cacheFolder);
			string saveFile = Path.Combine(cacheFolder, Path.GetFileName(localFile));
			if (!string.IsNullOrEmpty(localFile) && !string.IsNullOrEmpty(cacheFolder))
			{
				string tempFile = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());
				FileMonitor.Filename = tempFile;
				DownloadDocument(Document.GetCloudDocument() as ICloudFile, saveFile, tempFile);
			}
			if (Token.IsCancellationRequested)
			{
				Cleanup(FileMonitor);
			}
			return rFile;
		}

		private void DownloadDocument(ICloudFile pCloudFile, string pSaveFile, string pTempFile)
		{
			Redline.Factory.NotificationCenter.PostNotification(WILL_DOWNLOAD_NOTIFICATION, pSaveFile);
            
            Account.DownloadFile(pCloudFile, pTempFile, DownloadCallback, () =>
            {
                DownloadSuccess(pSaveFile, pTempFile);
            }, (int code, string error) =>
            {
                DownloadFailure(code, error, pSaveFile);
            }, Token);
		}

		private void DownloadSuccess(string pSaveFile, string pTempFile)
		{
		    if (File.Exists(pTempFile))
		    {
		        // Overwrites any earlier cached copy; sync files are updated only when the temp
		        // file exists.
		        File.Copy(pTempFile, pSaveFile, true);
		        File.Delete(pTempFile);
				UpdateSyncFiles();
		    }

            Redline.Factory.NotificationCenter.PostNotification(DID_DOWNLOAD_NOTIFICATION, pSaveFile);
		}

		private void UpdateSyncFiles()
		{
			if (Document.SyncFile == null)
			{
				Document.CreateSyncFile(null);
			}
			Document.IsLocal = true;
			// CancellationToken.None means cancelling this operation cannot interrupt the sync
			// update.
			Document.UpdateSyncFile(CancellationToken.None);
			Account.CreateParentSyncFiles(Document.ServerPath);
		}

		private void DownloadFailure(int pCode, string pError, string pSaveFile)
		{
			// Did is posted on failure as on success, so a listener waiting for the pair hears
			// back either way.
			Redline.Factory.NotificationCenter.PostNotification(DID_DOWNLOAD_NOTIFICATION, pSaveFile);
			string message = string.Format("Error in DownloadDocument ({0}): {1}", pCode, pError);
			CloudUtilities.SetExceptionState(Account, FileMonitor, pCode, pError);
		}

		private string GetFileInfo(string pFilename, out string pFile, out string pCacheFolder)
		{
			pFile = string.Empty;
			pCacheFolder = string.Empty;
			pCacheFolder = Account.DataStoreLocation;
			// Example: "/Docs/a.pdf" gives pFile "Docs/a.pdf", directory "Docs", cache folder
			// DataStoreLocation/Docs and the returned path Name/Caption/Docs/a.pdf; for "/a.pdf"
			// the directory is empty and both combines keep their base.
			pFile = pFilename.TrimStart('/');
			string directory = Path.GetDirectoryName(pFile);
			if (directory != "/")
			{
				pCacheFolder = Path.Combine(pCacheFolder, directory);
			}

			if (!Directory.Exists(pCacheFolder))
			{
				Directory.CreateDirectory(pCacheFolder);
			}

			string returnFile = Path.Combine(Account.Name, Account.AccountCaption);

			if (directory != "/")
			{
				returnFile = Path.Combine(returnFile, directory);
			}

			returnFile = Path.Combine(returnFile, Path.GetFileName(pFilename));
			return returnFile;
		}
	}
}
