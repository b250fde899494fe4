/*
 * Builds the bytes sent around the file data. The file part's header goes before the file bytes,
 * then the parent_id part follows, and the base class's footer closes the body.
 */
using System;
using System.Text;

namespace TelbeNix
{
	/// <summary>
	/// Box upload body: the file part first, then the "parent_id" part naming the folder the file
	/// goes into.
	/// </summary>
	public class BoxMultiPartPacketBuilder : AMultiPartPacketBuilder
	{
		private readonly string m_sParentID;

		public BoxMultiPartPacketBuilder(string pFileName, string pParentID)
			: base(pFileName)
		{
			// A null or empty parent ID falls back to "0".
			m_sParentID = string.IsNullOrEmpty(pParentID) ? "0" : pParentID;
		}

		public override string FormBoundary { get { return "upload-b0c4d2e6a8f1435f9e7a2c6b1d3e5f70"; } }

		public override MultipartUploadPacket GetPacketLayout()
		{
			string file_part = String.Format("--{0}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", FormBoundary, FileName);
			// The leading line break ends the file data; the footer adds its own line break after
			// the ID.
			string folder_part = String.Format("\r\n--{0}\r\nContent-Disposition: form-data; name=\"parent_id\"\r\n\r\n{1}", FormBoundary, m_sParentID);

			byte[] file_header = Encoding.UTF8.GetBytes(file_part);
			byte[] folder_header = Encoding.UTF8.GetBytes(folder_part);

			// Both headers are counted in UTF-8 bytes, but the footer is counted in characters,
			// which match its bytes only because it is ASCII.
			return new MultipartUploadPacket
			{
				Size = file_header.Length + folder_header.Length + GetFooterString().Length,
				FileHeader = file_header,
				FolderHeader = folder_header
			};
		}
	}
}
