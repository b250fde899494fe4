// Stand-in for the PDF engine: SessionDocumentExtensions, saving a collaboration session's document to a file.
using System;
using System.Threading.Tasks;

namespace Mirilix.PDF.Remote
{
	public static class SessionDocumentExtensions
	{
		public class FailedToOpenRemoteDocumentException : Exception
		{
			public FailedToOpenRemoteDocumentException (string pMessage) : base (pMessage) { }
		}

		public class FailedToSaveDocumentExeception : Exception
		{
			public FailedToSaveDocumentExeception (string pMessage) : base (pMessage) { }
		}

		/// <summary>
		/// A session's document lives on the collaboration server, which is not here: its file cannot be
		/// opened, so saving it always fails that way.
		/// </summary>
		public static Task SaveAs (this object pSessionDocument, string pPath)
		{
			return Task.FromException (new FailedToOpenRemoteDocumentException ("The session's document cannot be opened: no collaboration server."));
		}
	}
}
