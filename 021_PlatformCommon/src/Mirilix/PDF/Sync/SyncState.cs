/*
 * Holds the current sync state and last error message, reporting every change to SyncManager; the
 * state starts as Ready.
 */
namespace Mirilix.PDF.Sync
{
	public class SyncState : ISyncState
	{
		private SyncStateType m_eState;
		private string m_sMessage;

		public SyncState()
		{
			m_eState = SyncStateType.Ready;
		}

		public SyncStateType StateType
		{
			get
			{
				return m_eState;
			}
			set
			{
				// Notifies even when the new value equals the old one.
				var oldState = m_eState;
				m_eState = value;
				SyncManager.DoSyncStateChanged(oldState, m_eState);
			}
		}

		public string Message
		{
			get
			{
				return m_sMessage;
			}
			set
			{
				m_sMessage = value;
				// Status text gets the prefix, so "disk full" is reported as "Exception: disk
				// full".
				SyncManager.UpdateStatus("Exception: " + m_sMessage);
			}
		}
	}
}
