using Mirilix.PDF.Sync;

namespace Mirilix.Foundation.Core
{
	/// <summary>
	/// represents a specific state that the syncmanager can be in.
	/// </summary>
	public interface ISyncState
	{

		/// <summary>
		/// The state type and message together describe the current sync state.
		/// </summary>
		SyncStateType StateType { get; set; }
		
		string Message { get; set; }
	}
}
