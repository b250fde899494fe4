/*
 * Scans a cloud storage account's sync connections for documents whose sync state is a conflict.
 * The scan can run on a background queue, where it stops at the first conflict and calls a
 * callback. It can also run synchronously, where it collects every conflicting document.
 * CheckSyncConnectionsForConflict turns each connection into a document and hands it to
 * CheckFilesAndFoldersForConflict, which walks folders depth first and analyses each file. Both
 * methods add to one shared found list. _currentAccount is set while a background scan is pending
 * or running for an account.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Mirilix.Apple.PDF;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF;
using Mirilix.PDF.Sync;
using SelleTro.Tasks;
using SelleTro.Logging;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
	public class ConflictFinder
	{
		/// <summary>
		/// Background queue on which FindFirstConflict runs its scans.
		/// </summary>
		private readonly IQueue _findConflictQueue;
		/// <summary>
		/// Set when a background scan is queued and reset to null in the finally block once it
		/// ends, whether it succeeded or failed; a repeat call for the same account in between
		/// returns at once.
		/// </summary>
		private ACloudStorageAccount _currentAccount;

		public ConflictFinder()
		{
			_findConflictQueue = Redline.Factory.TaskFactory.CreateQueue("com.mirilix.findconflict");
		}

		public void FindFirstConflict(ACloudStorageAccount pAccount, Action pFound)
		{
			// The sync connections are read on the calling thread, while the walk runs on the
			// queue using the online-mode preference.
			if (_currentAccount == pAccount)
			{
				return;
			}

			_currentAccount = pAccount;
			var syncConnections = Redline.Core.SyncManager.DataStore.GetSyncConnections(pAccount);
			_findConflictQueue.Start(() =>
			{
				try
				{
					CheckSyncConnectionsForConflict(syncConnections, new List<ACloudStorageDocument>(), pAccount, ApplePreferences.Keg.DocumentManagerOnlineMode, pFound);
				}
				catch (Exception e)
				{
					// Scan exceptions are logged and not rethrown, so pFound simply is not called.
					LoggerUtilities.Logger.Log(string.Format("Error finding conflicts: {0}", e));
				}
				finally
				{
					_currentAccount = null;
				}
			});
		}

		/// <summary>
		/// No callback is passed, so the walk does not stop early and returns every conflicting
		/// document across all connections; the list is empty when the account is unreachable.
		/// </summary>
		public List<ACloudStorageDocument> GetConflictFiles(ACloudStorageAccount pAccount, CloudStorageMode pMode)
		{
			var syncConnections = Redline.Core.SyncManager.DataStore.GetSyncConnections(pAccount);
			return CheckSyncConnectionsForConflict(syncConnections, new List<ACloudStorageDocument>(), pAccount, pMode);
		}
		/// <summary>
		/// Gives a document that has no connection of its own, but sits under a synced parent, a
		/// connection of its own so its sync state can be analysed.
		/// </summary>
		private static void CreateSyncFileIfParentIsSynced(ACloudStorageDocument pDocument)
		{
			var shouldCreateFile = pDocument.SyncConnection == null && pDocument.ParentSyncConnection != null;
			if (shouldCreateFile)
			{
				pDocument.SyncConnection = Redline.Core.SyncManager.DataStore.CreateSyncConnection(pDocument);
			}
		}

		/// <summary>
		/// Folders are listed with no extension filter and the user's natural or ordinal sort, then
		/// walked recursively with the same pFound list.
		/// </summary>
		private List<ACloudStorageDocument> CheckFilesAndFoldersForConflict(List<ACloudStorageDocument> pDocuments, List<ACloudStorageDocument> pFound, ACloudStorageAccount pAccount, CloudStorageMode pMode, Action pConflictFound)
		{
			foreach (var document in pDocuments)
			{
				if (document.IsDirectory)
				{
					var param = new GetDocumentsParameters
					{
						Document = document,
						Token = CancellationToken.None,
						Extensions = new HashSet<string>(),
						Mode = pMode,
						SortOrder = ApplePreferences.Keg.DocumentManagerNaturalSortOrder ? SortOrder.Natural : SortOrder.Ordinal
					};
					CheckFilesAndFoldersForConflict(pAccount.GetDocuments(param).Contents, pFound, pAccount, pMode, pConflictFound);
					// With a callback, a conflict found inside the folder ends this level too.
					if (pConflictFound != null && pFound.Count > 0)
					{
						return pFound;
					}
					continue;
				}

				CreateSyncFileIfParentIsSynced(document);
				document.LoadSyncFile();
				// Documents that still lack a loaded sync file or a connection are skipped.
				if (document.SyncFile != null && document.SyncConnection != null)
				{
					var state = SyncAnalyzer.DetermineSyncState(document.SyncConnection, document.SyncFile, document, CancellationToken.None);
					if (state == SyncStateType.Conflict)
					{
						// The state is stored on the sync file so callers holding the returned
						// documents see it as a conflict.
						document.SyncFile.State = state;
						pFound.Add(document);
						// With a callback, the scan stops at the first conflict. Without one,
						// scanning continues and every conflict is collected.
						if (pConflictFound != null)
						{
							pConflictFound();
							return pFound;
						}
					}
				}
			}

			return pFound;
		}

		private List<ACloudStorageDocument> CheckSyncConnectionsForConflict(List<ISyncConnection> pSyncConnections, List<ACloudStorageDocument> pFound, ACloudStorageAccount pAccount, CloudStorageMode pMode, Action pConflictFound = null)
		{
			// When the account is unreachable, pFound is returned unchanged.
			if (pAccount.CheckReachability())
			{
				foreach (var connection in pSyncConnections)
				{
					ACloudStorageDocument doc;
					if (connection.IsDirectory)
					{
						// Folder connections become documents built from the combined path; file
						// connections use the local-only sync record or are fetched from the
						// account.
						var path = Path.Combine(connection.Path, connection.Name);
						doc = pAccount.CreateCloudStorageDocument(path);
					}
					else
					{
						var syncFile = Redline.Core.SyncManager.DataStore.FindFile(connection.Path, connection.Name, connection.AccountHash);
						if (syncFile != null && syncFile.IsLocalOnly)
						{
							doc = Redline.Core.SyncManager.CreateCloudDocument(syncFile, pAccount);
						}
						else
						{
							doc = pAccount.GetDocument(connection.Path, connection.Name, CancellationToken.None);
							// If a fetch returns nothing after an HTTP 404, the record is marked
							// Deleted, stored, and used to build the document. The account error
							// state is then reset so later fetches start clean.
							if (doc == null && pAccount.CurrentState.HadErrorHttp404)
							{
								syncFile.CheckoutState = ACheckoutState.CheckoutStateEnu.Deleted;
								Redline.Core.SyncManager.DataStore.Update(syncFile);
								doc = Redline.Core.SyncManager.CreateCloudDocument(syncFile, pAccount);
								pAccount.CurrentState.Reset();
							}
						}
					}

					// Taken from the connection so the walk treats the document as a folder or a
					// file to match its connection.
					doc.IsDirectory = connection.IsDirectory;
					CheckFilesAndFoldersForConflict(new List<ACloudStorageDocument> { doc }, pFound, pAccount, pMode, pConflictFound);
					// With a callback, the connections after the one with the first conflict are not checked.
					if (pConflictFound != null && pFound.Count > 0)
					{
						break;
					}
				}
			}

			return pFound;
		}
	}
}
