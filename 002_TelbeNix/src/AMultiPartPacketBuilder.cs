using System;

namespace TelbeNix
{
	/// <summary>
	/// The bytes a multipart upload sends around the file: the part header before the file
	/// bytes, an optional folder part after them, and the overhead Size of both plus the footer.
	/// </summary>
	public class MultipartUploadPacket
	{
		public int Size { get; set; }

		public byte[] FileHeader { get; set; }

		public byte[] FolderHeader { get; set; }
	}

	/// <summary>
	/// Lays out a multipart/form-data body for one file; each service gives its boundary and
	/// its parts.
	/// </summary>
	public abstract class AMultiPartPacketBuilder
	{
		protected AMultiPartPacketBuilder(string pFileName)
		{
			FileName = pFileName;
		}

		public string FileName { get; private set; }

		public abstract string FormBoundary { get; }

		public abstract MultipartUploadPacket GetPacketLayout();

		/// <summary>
		/// The boundary line that ends the last part, preceded by the line break that ends the
		/// part's data. Without its first line break it is also the line that opens the first
		/// part, which is how ShareFileMultiPartPacketBuilder starts its body.
		/// </summary>
		public virtual string GetFooterString()
		{
			return String.Format("\r\n--{0}\r\n", FormBoundary);
		}
	}
}
