using System;

namespace TelbeNix
{
	/// <summary>
	/// Upload progress; the callback sets Cancel to stop the transfer.
	/// </summary>
	public class UploadEventArgs : EventArgs
	{
		public UploadEventArgs()
		{
		}

		public int PercentUploaded { get; set; }

		public bool Cancel { get; set; }
	}
}
