/*
 * Sends one chunk of an upload stream as the body of a single HTTP request and wraps the server's
 * reply in an UploadResponse. UploadChunk copies the caller's headers onto the request. It then
 * reads from the ConnectionData stream until a chunk's worth of bytes has been sent or the stream
 * ends, reporting progress through Uploader.FireCallback after each read. Each call continues from
 * the stream's current position. pChunkNumber only sets the offset that is reported to the
 * progress callback.
 */
using System;
using System.IO;
using Mirilix.PDF.Util;
using System.Net;

namespace TelbeNix
{
    public class ChunkUploader : Uploader
    {
        public ChunkUploader()
        {

        }

        /// <summary>
        /// pBytesUploaded is a running total the caller carries across chunks, and every read adds
        /// to it, including reads on a call that ends up cancelled.
        /// </summary>
        public static UploadResponse UploadChunk(string pUrl, ConnectionData pConnectionData, ref long pBytesUploaded, int pChunkNumber = 0, string pWebRequestMethod = "PUT")
        {
            var request = WebRequest.Create(WebUtilities.MapServiceUrl(pUrl)) as HttpWebRequest;
            request.Method = pWebRequestMethod;

            // build up the request and send it, in pieces
            request.ContentType = "application/octet-stream";

            foreach (var hdr in pConnectionData.Headers)
            {
                // don't send the content type header, it is pre-set from above
                if ( !(hdr.Key.ToLower() == "content-type"))
                {
                    request.Headers[hdr.Key] = hdr.Value;
                }
            }

            try
            {
                var upload_block_size = pConnectionData.UploadChunkSize;
                var data = new byte[upload_block_size];

                using (Stream request_stream = request.GetRequestStream())
                {
                    var input_stream = pConnectionData.UploadFileStream;
                    var bytes_read = -1;
                    // For chunk 2 with a 1000-byte chunk size, the reported offset starts at 2000
                    // and grows by the size of each read.
                    var last_upload_block_position = pChunkNumber * upload_block_size;
                    var total_uploaded = 0;
                    // Each read asks only for what remains of the chunk. The loop therefore ends
                    // after exactly one chunk, or at end of stream when a read returns zero.
                    while ((bytes_read != 0) && (total_uploaded != upload_block_size))
                    {
                        bytes_read = input_stream.Read(data, 0, upload_block_size - total_uploaded);

                        // accounting
                        pBytesUploaded += bytes_read;
                        total_uploaded += bytes_read;
                        last_upload_block_position += bytes_read;

                        // progress indication
                        var cancel = Uploader.FireCallback(pConnectionData, bytes_read, last_upload_block_position);
                        if (cancel)
                        {
                            // canceled, bailout
                            return new UploadResponse(string.Empty, false);
                        }

                        // write to the network
                        request_stream.Write(data, 0, bytes_read);
                    }
                }

                using (Stream resp_stream = request.GetResponse().GetResponseStream())
                {
                    StreamReader sr = new StreamReader(resp_stream);
                    var response = sr.ReadToEnd();
                    return new UploadResponse(response, false);
                }
            }
            catch (WebException e)
            {
                // Notify the caller of the error
                return new UploadResponse(e.Message, true);
            }
        }
    }
}
