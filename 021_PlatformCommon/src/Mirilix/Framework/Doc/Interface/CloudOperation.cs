/*
 * Provides the shared base for cloud storage operations that a conductor runs: each subclass
 * implements Execute against an account, while the base holds that account, a cancellation token,
 * an optional monitor of a local file and an optional activity key. During a download,
 * DownloadCallback is passed as the progress callback; it turns token cancellation into the
 * transfer's Cancel flag, forwards percent progress to the dispatcher, and deletes the monitored
 * file once cancelled. Cleanup is static, so code that catches a failure can delete the partial
 * file without the operation instance. Sort and NaturalOrderStringCompare order listings of
 * documents by server path.
 */
using System; 
using System.Collections.Generic;
using System.Threading;
using System.IO;

using TelbeNix;
using SelleTro.Framework;
using Mirilix.PDF.Util;

namespace Mirilix.Framework.Doc.Interface
{
	public class CloudOperationResponse
	{
	}

	public abstract class CloudOperation<Result> : ICloudOperation<Result> where Result : class
	{
		/// <summary>
		/// Held weakly, so a pending operation does not keep its account alive; Account reads the
		/// target back on each access.
		/// </summary>
		private WeakReference<ACloudStorageAccount> _account;

		protected CloudOperation(ACloudStorageAccount pAccount, CancellationToken pToken, FilenameMonitor pMonitor = null)
		{
			_account = new WeakReference<ACloudStorageAccount>(pAccount);
			Token = pToken;
			FileMonitor = pMonitor;
		}

	    public abstract Result Execute();
		public ACloudStorageAccount Account
		{
			get
			{
				return _account.GetTarget();
			}
		}

		public CancellationToken Token { get; private set; }
		public FilenameMonitor FileMonitor { get; private set; }

	    /// <summary>
	    /// Progress is dispatched only when this key is set; null means the operation reports no
	    /// progress.
	    /// </summary>
	    public string ActivityKey { get; set; }

	    public virtual bool EnsureLoggedIn(bool pSkipLoginCheck)
		{
			return Account.EnsureLoggedIn(pSkipLoginCheck);
		}

		public static void Cleanup(FilenameMonitor pMonitor)
		{
            // A null monitor, an unset filename or an already deleted file makes this a no-op.
            if( pMonitor != null && 
                !string.IsNullOrEmpty(pMonitor.Filename) &&
                File.Exists(pMonitor.Filename) ) 
            {
                File.Delete(pMonitor.Filename);
            }
		}

		public void DownloadCallback(DownloadEventArgs pArgs)
		{
		    if (pArgs != null)
		    {
                // Refreshed on every progress call, so cancelling the token stops the transfer at
                // its next progress report.
                pArgs.Cancel = this.Token.IsCancellationRequested;

                if( this.ActivityKey != null )
                {
                    CloudOperationProgressDispatcher.OnProgressChanged( pArgs.PercentDownloaded, this.ActivityKey );
                }

		        if (pArgs.Cancel)
		        {
		            Cleanup(FileMonitor);
		        }
		    }
		}

		public static List<ACloudStorageDocument> Sort(List<ACloudStorageDocument> pList, SortOrder pSortOrder)
		{
			// Sorts the list in place and returns the same instance; any other order value leaves
			// the list as it was.
			if (pSortOrder == SortOrder.Natural) 
			{
				pList.Sort((x, y) => NaturalOrderStringCompare(x.ServerPath, y.ServerPath));
			}
			else if (pSortOrder == SortOrder.Ordinal)
			{
				// Compares characters case-insensitively, so "file10" sorts before "file2".
				pList.Sort((x, y) => string.Compare(x.ServerPath, y.ServerPath, StringComparison.InvariantCultureIgnoreCase));
			}
			return pList;
		}

		public static int NaturalOrderStringCompare(string pStrX, string pStrY)
		{
			global::Foundation.NSString nsx = new global::Foundation.NSString(pStrX);
			global::Foundation.NSString nsy = new global::Foundation.NSString(pStrY);
			// NumericSearch compares runs of digits by value, so "file2" sorts before "file10";
			// the result is cast to a negative, zero or positive int for List.Sort.
			return (int)nsx.Compare(nsy, global::Foundation.NSStringCompareOptions.NumericSearch);
		}
	}
}
