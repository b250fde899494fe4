using System;

namespace TelbeNix
{
	/// <summary>
	/// Download progress; the callback sets Cancel to stop the transfer.
	/// </summary>
	public class DownloadEventArgs : EventArgs
	{
		public DownloadEventArgs()
		{
		}

		public int PercentDownloaded { get; set; }

		public bool Cancel { get; set; }
	}
}
