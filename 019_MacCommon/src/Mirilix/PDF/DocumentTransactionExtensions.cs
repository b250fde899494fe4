using System;
using Mirilix.Core.Utilities;

namespace Mirilix.PDF
{
	/// <summary>
	/// Document transactions cancelled from other threads: the cancel runs on the main thread through the invoker.
	/// </summary>
	public static class DocumentTransactionExtensions
	{
		/// <summary>
		/// Cancels the open transaction on the invoker's thread; pRollback is handed to TransactionCancel.
		/// </summary>
		public static void TransactionCancelInvoke(this Document pDocument, IMainThreadInvoker pInvoker, bool pRollback = true)
		{
			pInvoker.Invoke(new Action(() => pDocument.TransactionCancel(pRollback)));
		}
	}
}
