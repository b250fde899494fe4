/*
 * Uploads a whole local file as one multipart/form-data POST. MultipartUpload copies the caller's
 * headers and declares a Content-Length equal to the file size plus the packet builder's
 * header-and-footer size. It then writes the builder's file header, streams the file in blocks,
 * writes an optional folder header and ends with the builder's footer. The builder is asked
 * separately for the layout and for the footer, so both must use the same boundary for the
 * declared length to match the bytes sent. A WebException makes the method return an empty string
 * instead of the response body.
 */
using System;
using System.IO;
using Mirilix.PDF.Util;
using System.Net;

namespace TelbeNix
{
	public class MultiPartUploader : Uploader
	{
		/// <summary>
		/// Supplies the boundary, the part headers and the footer; the uploader only writes what
		/// this builder returns.
		/// </summary>
		private readonly AMultiPartPacketBuilder m_oPacketBuilder;

		public MultiPartUploader (string pUrl, ConnectionData pConnectionData, AMultiPartPacketBuilder pPacketBuilder)
			: base (pUrl, pConnectionData)
		{
			m_oPacketBuilder = pPacketBuilder;
		}
			
		protected void PrepareWebRequest(WebRequest request)
		{
			request.Method = WebRequestMethods.Http.Post;
			request.ContentType = MultipartFormContentType;

		}

		#region Accessors

		protected string MultipartFormContentType
		{
			get { return String.Format("multipart/form-data; boundary={0}", m_oPacketBuilder.FormBoundary); }
		}

		#endregion


		public string MultipartUpload()
		{
			try
			{
				var request = WebRequest.Create(new Uri(WebUtilities.MapServiceUrl(m_sUrl)));

				request.Method = WebRequestMethods.Http.Post;

				// this will be the whole post, we need just the file length 
				MultipartUploadPacket packet = m_oPacketBuilder.GetPacketLayout();
				Int64 request_size = m_oConnectionData.FileSize + packet.Size;

				request.ContentLength = request_size;
				foreach (var hdr in m_oConnectionData.Headers)
				{
					request.Headers.Set(hdr.Key, hdr.Value);
				}

				// Runs after the caller's headers are copied, so the POST method and the multipart
				// content type replace any Content-Type those headers carried.
				PrepareWebRequest(request);

				using (Stream networkStream = request.GetRequestStream())
				{
					// write file data HEADER
					networkStream.Write(packet.FileHeader, 0, packet.FileHeader.Length);

					StreamFileData(networkStream);

					if (packet.FolderHeader != null)
					{
						// write the folder header
						networkStream.Write(packet.FolderHeader, 0, packet.FolderHeader.Length);
					}

					// finalize
					FinalizeNetworkFileDataStream(networkStream);
				}

				using (Stream resp_stream = request.GetResponse().GetResponseStream())
				{
					StreamReader sr = new StreamReader(resp_stream);
					string strJSON = sr.ReadToEnd();

					return strJSON;
				}
			}
			catch (WebException)
			{
				// response error
			}

			return string.Empty;
		}

		protected void StreamFileData(Stream pRequestStream)
		{
			// The using block disposes the ConnectionData's stream when streaming ends, so one
			// ConnectionData can feed only one upload.
			using (var input_stream = m_oConnectionData.UploadFileStream)
			{
				var bytes_read = -1;
				int total_uploaded = 0;
				var upload_block_size = UploadBlockSize;
				byte[] data = new byte[upload_block_size];
				// Reads whole blocks until a read returns zero or the running count equals
				// FileSize. The callback receives the cumulative count as its position.
				while (bytes_read != 0 && total_uploaded != m_oConnectionData.FileSize)
				{
					bytes_read = input_stream.Read(data, 0, upload_block_size);

					// accounting
					total_uploaded += bytes_read;

					// progress indication
					var cancel = Uploader.FireCallback(m_oConnectionData, bytes_read, total_uploaded);
					if (cancel)
					{
						// canceled, bailout
						return;
					}

					// write to the network
					pRequestStream.Write(data, 0, bytes_read);
				}
			}
		}

		protected void FinalizeNetworkFileDataStream(Stream networkStream)
		{
			var enc = System.Text.Encoding.UTF8;
			string footer = m_oPacketBuilder.GetFooterString();
			networkStream.Write(enc.GetBytes(footer), 0, footer.Length);
		}
	}
}
