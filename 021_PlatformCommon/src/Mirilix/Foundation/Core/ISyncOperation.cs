/*
 * Declares a sync operation with the file, connection, document, category, cancellation token and
 * state it runs with, plus the conflict, warning and error details a sync list can show.
 */
using System;
using Mirilix.PDF.Sync.Operation;
using System.Threading;
using Mirilix.PDF.Sync;
using Mirilix.Framework.Doc.Interface;

namespace Mirilix.Foundation.Core
{
	/// <summary>
	/// the base class that represents an operation that the SyncManager does.
	/// </summary>
	public interface ISyncOperation
	{
		void Execute ();

		void PreExecute ();

		void PostExecute ();

		/// <summary>
		/// The category is assigned through SetCategory and read back through Category.
		/// </summary>
		void SetCategory ( ISyncCategory pCategory );

		ISyncFile SyncFile { get; set; }
		
		ISyncConnection SyncConnection { get; set; }
		
		ACloudStorageDocument Document { get; }

		bool IsExecuting { get; set; }

		bool HasProgress { get; }

		SyncOperationPriority Priority {get;}
		
		string Name { get; }
		
		string Description { get; }
		
		ISyncCategory Category { get; }
		
		bool IsConflict { get; }

		Exception Exception { get; set; }

		string Icon { get; }

		SyncOperationState State { get; set; }
		
		bool ConflictResolved { get; }

		bool MarkedForResolve { get; }
		
		bool IsWarning { get; }

		string CheckInComment { get; set; }

		/// <summary>
		/// The token is settable, so it is supplied from outside the operation.
		/// </summary>
		CancellationToken Token { get; set; }

	 
	}
}
