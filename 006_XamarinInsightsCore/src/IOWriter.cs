/*
 * Stores strings in named files through Device.PlatformServices, optionally gzip-compressed, and
 * reads them back as bytes or UTF-8 text. WriteDiskImage adds ".gz" to the name when compression
 * is requested and supported. ReadDiskImage decompresses only names ending in ".gz", so the file
 * name records how the content was stored. Both read paths go through ReadRawStream, which gathers
 * a stream into one array and turns read failures into an empty result. The two stream writers
 * write to a stream the caller owns and pick compression by CompressionType.
 */
using System;
using System.Collections.Generic;
using Xamarin.InsightsCore.States;
using System.Text;
using System.IO;


namespace Xamarin.InsightsCore
{
    internal static class IOWriter
    {
        public static void WriteDiskImage(string fileName, string stringToWrite, CompressionMode compressionMode = CompressionMode.Uncompressed)
        {
            // A null name makes the call a silent no-op; nothing is logged.
            if (fileName == null) return;

            // if asked for compressed, check capabilities then open stream
            var chosenFileName = fileName;
            // When compression is requested but not supported, a warning is logged and the data is
            // written uncompressed under the original name, which ReadDiskImage then reads as
            // plain text.
            if (compressionMode == CompressionMode.Compress)
            {
                if (Device.PlatformServices.IsCompressedStreamSupported())
                { chosenFileName += ".gz"; }
                else { Device.PlatformServices.LogWarning("Compressed stream is not supported.  Falling back to uncompressed stream"); }
            }

            lock (chosenFileName)
            {
                Device.PlatformServices.LogDebug("writing to " + chosenFileName + ": ");
                try
                {
                    using (var rawfileStream = Device.PlatformServices.GetFileWriteStreamBlocking(chosenFileName))
                    {
                        // Truncating first means a shorter new image cannot leave bytes of an
                        // older, longer one at the end of the file.
                        rawfileStream.SetLength(0);
                        rawfileStream.Flush();

                        Stream rawStreamToUse = rawfileStream;

                        // An empty string is never wrapped, so a compressed write of "" leaves a
                        // zero-length .gz file; ReadDiskImage returns "" for such a file before
                        // trying to decompress it.
                        if (compressionMode == CompressionMode.Compress && stringToWrite.Length > 0 && Device.PlatformServices.IsCompressedStreamSupported())
                        {
                            rawStreamToUse = Device.PlatformServices.GetCompressedStream(rawfileStream, CompressionMode.Compress);
                        }

                        var encodedByteString = Encoding.UTF8.GetBytes(stringToWrite);
                        if (encodedByteString.Length != 0)
                        {
                            rawStreamToUse.Write(encodedByteString, 0, encodedByteString.Length);
                            rawStreamToUse.Flush();
                        }

                        // The compressing wrapper is disposed inside the using block, so its
                        // output is finished before the file stream is closed.
                        if (rawStreamToUse != rawfileStream)
                            rawStreamToUse.Dispose();
                    }
                }
                catch (IOException ex)
                {
                    // Only IOException is caught here, and it is logged and reported rather than
                    // rethrown, so callers see no failure; other exception types propagate.
                    Device.PlatformServices.LogWarning("Could not write journal: " + ex.Message + "\n" + TinyJson.Serialize(ex));
                    Device.PlatformServices.EmitInternalException(ex, false);
                }
            }
        }

        /// <summary>
        /// Reads 64 KB chunks until Read returns 0, then copies each chunk's used bytes in order.
        /// For 150000 bytes the chunks hold 65536, 65536 and 18928 bytes and are copied to offsets
        /// 0, 65536 and 131072. A seekable empty stream, or any exception while reading, yields an
        /// empty array, so a partial read is discarded.
        /// </summary>
        private static byte[] ReadRawStream(Stream readStream)
        {
            var results = new List<Tuple<byte[], int>>();
            try
            {
                // Length is checked only when the stream can seek; a decompressing wrapper that
                // cannot report Length is read until it ends.
                if (!readStream.CanSeek || readStream.Length >= 1)
                {
                    var bytesRead = 0;
                    while (true)
                    {
                        var bufferChunk = new byte[65536];
                        bytesRead = readStream.Read(bufferChunk, 0, 65536);

                        if (0 < bytesRead)
                        {
                            results.Add(Tuple.Create(bufferChunk, bytesRead));
                        }
                        else
                        { break; }


                    }

                    var totalBytes = 0;
                    foreach (var item in results)
                    { totalBytes += item.Item2; }

                    var fullBuffer = new byte[totalBytes];

                    var runningTotal = 0;
                    foreach (var item in results)
                    {
                        Buffer.BlockCopy(item.Item1, 0, fullBuffer, runningTotal, item.Item2);
                        runningTotal += item.Item2;
                    }

                    return fullBuffer;
                }
            }
            catch
            { }
            return new byte[0];
        }
        /// <summary>
        /// Returns the stored bytes with no decompression; .Result blocks until the stream is
        /// available, and an error from GetFileReadStream is not caught here.
        /// </summary>
        internal static byte[] ReadRawDiskImage(string fileName)
        {
            lock (fileName)
            {
                Device.PlatformServices.LogDebug("Reading disk image: " + fileName);

                using (var fileStream = Device.PlatformServices.GetFileReadStream(fileName).Result)
                {
                    return ReadRawStream(fileStream);
                }
            }
        }
        internal static string ReadDiskImage(string fileName)
        {
            lock (fileName)
            {
                Device.PlatformServices.LogDebug("Reading disk image: " + fileName);

                try
                {
                    using (var rawfileStream = Device.PlatformServices.GetFileReadStream(fileName).Result)
                    {
                        if (rawfileStream.Length < 1)
                            return "";

                        Stream streamToUse;
                        // Decompression needs both platform support and the .gz suffix, matching
                        // the name WriteDiskImage chose when it compressed.
                        if (Device.PlatformServices.IsCompressedStreamSupported() && fileName.EndsWith(".gz"))
                        {
                            streamToUse = Device.PlatformServices.GetCompressedStream(rawfileStream, CompressionMode.Decompress);
                        }
                        else
                        { streamToUse = rawfileStream; }

                        var buffer = ReadRawStream(streamToUse);
                        if (streamToUse != rawfileStream)
                            streamToUse.Dispose();

                        return System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                    }
                }
                catch (Exception)
                {
                    return ""; //we don't care. inside a try catch
                }
            }
        }

        internal static void WriteStringToStream(Stream stream, string content, CompressionType compressionType)
        {
            WriteByteArrayToStream(stream, Encoding.UTF8.GetBytes(content), compressionType);
        }

        /// <summary>
        /// GZip output goes through a wrapper that is disposed before the target stream is flushed,
        /// so the compressed data is complete first; any unknown CompressionType throws.
        /// </summary>
        internal static void WriteByteArrayToStream(Stream stream, byte[] content, CompressionType compressionType)
        {
            switch (compressionType)
            {
                case CompressionType.None:
                    stream.Write(content, 0, content.Length);
                    stream.Flush();
                    break;

                case CompressionType.GZip:
                    using (var gzip = Device.PlatformServices.GetCompressedStream(stream, CompressionMode.Compress))
                    { gzip.Write(content, 0, content.Length); }
                    stream.Flush();
                    break;

                default:
                    throw new Exception("Unknown compressionType: " + compressionType);
            }
        }
    }
}
