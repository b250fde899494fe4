/*
 * Defines the choices for resolving a sync conflict or warning. Each has a name, a confirmation
 * text and a spinner label, and Execute acts on the conflicted operation. Local pushes the local
 * file, Server pulls the server version or applies a server-side delete, KeepBoth does both
 * through KeepBothOperation, Checkin and UndoCheckOut act on the document directly, and CloseFile
 * and Skip run nothing. Operations are started with Execute alone, not through
 * SyncOperationConductor.
 */
using Mirilix.Framework.Doc.Interface;
using Mirilix.Apple.Resources;

namespace Mirilix.PDF
{
	/// <summary>
	/// The base has empty texts, no comment prompt and an Execute that does nothing. Resolutions
	/// that override only Name, such as CloseFileResolution and SkipConflictResolution, therefore
	/// do nothing when executed.
	/// </summary>
	public class SyncResolution : ISyncResolution
    {
		public SyncResolution()
        {
        }

		public virtual string Name
		{
			get { return string.Empty; }
		}

		public virtual string Description
		{
			get { return string.Empty; }
		}

		public virtual string SpinnerLabel
		{
			get { return string.Empty; }
		}

		public virtual void Execute(Mirilix.PDF.Sync.Operation.ISyncOperation pOperation)
		{
		}

		/// <summary>
		/// Name doubles as the display text, so the base resolution shows as an empty string.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		public virtual bool PromptForComment
		{
			get { return false; }
		}
    }

	public class LocalResolution : SyncResolution
	{
		public LocalResolution() : base()
		{
		}

		public override string Name
		{
			get { return Resources.PushLocalFile; }
		}

		public override string Description
		{
			get { return "You are about to overwrite the file that is on the server with the local file. This action cannot be undone."; }
		}

		public override string SpinnerLabel
		{
			get { return Resources.PushLocalFileSpinnerLabel; }
		}

		public override void Execute(Mirilix.PDF.Sync.Operation.ISyncOperation pOperation)
		{
			// Only Execute runs, so the upload's PreExecute and PostExecute are skipped. The
			// upload links to the conflicted operation's Token, so cancelling that operation also
			// stops the upload.
			Mirilix.PDF.Sync.Operation.UploadOperation upload = new Mirilix.PDF.Sync.Operation.UploadOperation(pOperation.SyncConnection, pOperation.Document, pOperation.Token, pOperation.SyncFile);
			upload.Execute();
		}
	}

	public class ServerResolution : SyncResolution
	{
		public ServerResolution() : base()
		{
		}

		public override string Name
		{
			get { return Resources.PullCloudFile; }
		}

		public override string Description
		{
			get { return "You are about to overwrite the file that is on your device with the server file. If the file has been deleted on the server, this means that your local copy will also be deleted. This action cannot be undone."; }
		}

		public override string SpinnerLabel
		{
			get { return Resources.PullCloudFileSpinnerLabel; }
		}

		public override void Execute(Mirilix.PDF.Sync.Operation.ISyncOperation pOperation)
		{
			Mirilix.PDF.Sync.Operation.ISyncOperation operation = GetResolveOperation(pOperation);
			operation.Execute();
		}

		private static Mirilix.PDF.Sync.Operation.ISyncOperation GetResolveOperation(Mirilix.PDF.Sync.Operation.ISyncOperation pOperation)
		{
			// pOperation.SyncFile must be non-null. In line with the Description, a Deleted
			// checkout state removes the local copy instead of downloading it.
			if (pOperation.SyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.Deleted)
			{
				return new Mirilix.PDF.Sync.Operation.DeleteOperation(pOperation.SyncConnection, pOperation.SyncFile, Mirilix.PDF.Sync.SyncVisitor.GetFileSystemInfo(pOperation.Document), pOperation.Document, pOperation.Token);
			}

			return new Mirilix.PDF.Sync.Operation.DownloadOperation(pOperation.SyncConnection, pOperation.Document, pOperation.Token, pOperation.SyncFile);
		}
	}

	public class KeepBothResolution : SyncResolution
	{
		public KeepBothResolution() : base()
		{
		}

		public override string Name
		{
			get { return Resources.UploadAsNewFile; }
		}

		public override string Description
		{
			get { return "You are about to overwrite the file that is on your device with the server file and create a copy of the local file on the server. This action cannot be undone."; }
		}

		public override string SpinnerLabel
		{
			get { return Resources.UploadAsNewFileSpinnerLabel; }
		}

		public override void Execute(Mirilix.PDF.Sync.Operation.ISyncOperation pOperation)
		{
			Mirilix.PDF.Sync.Operation.KeepBothOperation keepBoth = new Mirilix.PDF.Sync.Operation.KeepBothOperation(pOperation.SyncConnection, pOperation.Document, pOperation.Token, pOperation.SyncFile);
			keepBoth.Execute();
		}
	}

	public class CloseFileResolution : SyncResolution
	{
		public CloseFileResolution() : base()
		{
		}

		public override string Name
		{
			get { return Resources.CloseFile; }
		}
	}

	public class CheckinResolution : SyncResolution
	{
		public CheckinResolution() : base()
		{
		}

		/// <summary>
		/// Only check-in asks for a comment, and Execute passes the operation's CheckInComment on
		/// to the document.
		/// </summary>
		public override bool PromptForComment
		{
			get { return true; }
		}
		
		public override string Name
		{
			get { return Resources.CheckIn; }
		}

		public override void Execute(Mirilix.PDF.Sync.Operation.ISyncOperation pOperation)
		{
			// The completion callback is empty, so nothing here waits for or reacts to the end of
			// the check-in.
			pOperation.Document.CheckIn(pOperation.CheckInComment, () => { return; });
		}
	}

	public class UndoCheckOutResolution : SyncResolution
	{
		public UndoCheckOutResolution() : base()
		{
		}

		public override string Name
		{
			get { return Resources.UndoCheckOut; }
		}

		public override void Execute(Mirilix.PDF.Sync.Operation.ISyncOperation pOperation)
		{
			// Uses the same empty completion callback as the check-in resolution.
			pOperation.Document.UndoCheckOut(() => { return; });
		}
	}

	public class SkipConflictResolution : SyncResolution
	{
		public SkipConflictResolution() : base()
		{
		}

		public override string Name
		{
			get { return Resources.SkipConflict; }
		}
	}
}
