/*
 * Shared enums and a parameter contract for cloud storage calls: result states,
 * local-versus-remote file state, listing sort order, and the inputs of a document listing
 * request.
 */
using Mirilix.Core.Graphics;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.Framework.Doc.Interface
{
    public enum CloudStorageStateType
    {
        OK,
        Error,
        Exception,
        UserCanceled,
        UnableToLogin,
        UnableToConnect,
        CannotGetDirectoryContents,
        UnableToDownloadFile,
        FileNotFound,
        AuthenticationTokenRevoked
    }

    public enum FileStateType
    {
        Normal, //Matching both local and remote.
        Modified, //Needs Syncing
        New, //Needs Syncing
    }

    public enum SortOrder
    {
        Ordinal,
        Natural,
        None
    }

	public interface IGetDocumentsParameters
	{
	    string Folder { get; set; }
		/// <summary>
		/// Held weakly, so a parameter object does not keep the document alive; a reader must check
		/// TryGetTarget before use.
		/// </summary>
		WeakReference<ACloudStorageDocument> Document { get; set; }
	    CancellationToken Token { get; set; }
	    HashSet<string> Extensions { get; set; }
	    bool Recurse { get; set; }
		Mirilix.Apple.PDF.CloudStorageMode Mode { get; set; }
		SortOrder SortOrder { get; set; }
	}
}
