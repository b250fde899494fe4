/*
 * Holds a status message; the parameterless constructor starts it as an empty string.
 */
namespace Mirilix.PDF.Sync
{
	public class SyncStatus : ISyncStatus
	{
		public SyncStatus(string pStatusMessage)
		{
			StatusMessage = pStatusMessage;
		}

		public SyncStatus()
			: this(string.Empty)
		{
		}

		public string StatusMessage { get; set; }
	}
}
