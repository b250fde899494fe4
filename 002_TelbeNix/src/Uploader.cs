using System;

namespace TelbeNix
{
	/// <summary>
	/// Base of the uploaders: the target URL, the connection data with the stream to send, and the
	/// progress report shared by all of them.
	/// </summary>
	public class Uploader
	{
		protected string m_sUrl;
		protected ConnectionData m_oConnectionData;

		public Uploader()
		{
			UploadBlockSize = 64 * 1024;
		}

		public Uploader(string pUrl, ConnectionData pConnectionData)
			: this()
		{
			m_sUrl = pUrl;
			m_oConnectionData = pConnectionData;
		}

		/// <summary>
		/// Bytes read from the upload stream per write.
		/// </summary>
		public int UploadBlockSize { get; set; }

		/// <summary>
		/// Reports pTotal bytes of FileSize sent through the UploadCallback and returns true when the
		/// callback asks to cancel. pRead is the size of the block just read.
		/// </summary>
		public static bool FireCallback(ConnectionData pConnectionData, int pRead, long pTotal)
		{
			if (pConnectionData == null || pConnectionData.UploadCallback == null)
			{
				return false;
			}

			long size = pConnectionData.FileSize;
			int percent = (size > 0) ? (int)Math.Min(100, pTotal * 100 / size) : 100;
			UploadEventArgs args = new UploadEventArgs() { PercentUploaded = percent };
			pConnectionData.UploadCallback(args);

			return args.Cancel;
		}
	}
}
