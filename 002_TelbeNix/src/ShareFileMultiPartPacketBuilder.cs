/*
 * Builds the multipart framing for ShareFile uploads, using a fixed boundary and a single "File1"
 * part labelled with the upload's file name.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace TelbeNix
{
	public class ShareFileMultiPartPacketBuilder : AMultiPartPacketBuilder
	{
		public ShareFileMultiPartPacketBuilder(string pFileName)
			:base (pFileName)
		{
             
		}

		#region Accessors

		public override string FormBoundary { get { return "upload-5448a1a56e4a464483f4b905bc2ed258"; } }

		#endregion

		public override MultipartUploadPacket GetPacketLayout ()
		{
			var stream = new MemoryStream ();

			var footer_bytes = Encoding.UTF8.GetBytes(GetFooterString());

			// have to skip the first \r\n 
			stream.Write (footer_bytes, 2, footer_bytes.Length - 2);

			var file_part_string = String.Format ("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", "File1", FileName);
			var file_part_bytes = Encoding.UTF8.GetBytes (file_part_string);

			stream.Write (file_part_bytes, 0, file_part_bytes.Length);


			// Size counts the header bytes plus the footer's character count, and
			// MultiPartUploader adds the file length to this to get Content-Length.
			return new MultipartUploadPacket {
				Size = (int)stream.Length + GetFooterString ().Length, // content length = header + file size + footer
                FileHeader = stream.ToArray()
			};
		}
	}
}
