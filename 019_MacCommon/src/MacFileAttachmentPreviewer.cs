using System.IO;
using Mirilix.PDF.Dependencies;
using AVFoundation;
using Foundation;
using CoreGraphics;
using CoreMedia;
using System.Collections.Generic;
using Mirilix.Apple.PDF;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Util.Report;
using Mirilix.PDF.Util;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.Framework.Util;
using System;
using Mirilix.Core.Application;

namespace Mac.Common
{
    /// <summary>
    /// Class to handle creating thumbnails used in preview feature.
    /// </summary>
    public class MacFileAttachmentPreviewer : IFileAttachmentPreviewer, IDisposable
    {     
        /// <summary>
        /// List of all the streams to be closed when this object is disposed of.
        /// </summary>
        private List<Stream> _streamList;

        /// <summary>
        /// List of all the temporary files to be delete when this object is disposed of.
        /// </summary>
        private List<string> _tempFiles;

        private readonly IPDFGraphicsFactory _pdfGraphicsFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="Mac.Common.MacFileAttachmentPreviewer"/> class.
        /// </summary>
        public MacFileAttachmentPreviewer()
            : base()
        {
            this._streamList = new List<Stream>();
            this._tempFiles = new List<string>();
            _pdfGraphicsFactory = Mirilix.PDF.Dependencies.PDFFactory.Worker.CreatePDFGraphicsFactory();
        }
        
        /// <summary>
        /// Builds the preview visual of <see cref="FileStream"/>.
        /// </summary>
        /// <param name="pFileAttachment">The <see cref="Mirilix.PDF.FileAttachment"/>.</param>
        /// <param name="pAttachmentStream">The <see cref="Stream"/> output.</param>
        /// <returns>The preview bitmap.</returns>
        public Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap BuildPreview(Mirilix.PDF.FileAttachment pFileAttachment, out Stream pAttachmentStream)
        {
            // Set first, so every early return leaves the out stream null.
            pAttachmentStream = null;

            if(pFileAttachment == null || pFileAttachment.FileName == null)
            {
                PDFUtil.Report.Err("File Attachment is not valid.");
                return null;
            }

            Stream attachmentStream = pFileAttachment.FileStream;

            if(attachmentStream == null)
            {
                PDFUtil.Report.Err("File Attachment does not have stream.");
                return null;
            }
            
            ADrawImage thumbnail = null;

            try
            {

                // Files are classified by extension only, compared in lower case. Anything that is
                // not .mp4 or .m4a is treated as an image.
                var fileExtension = Path.GetExtension(pFileAttachment.FileName).ToLower();

                switch(fileExtension)
                {
                    case ".mp4":
                        // AVAsset needs a file URL, so the video stream is copied to a temporary
                        // file that is deleted in Dispose.
                        var tempFileName = PDFUtil.GetTempFile("capturepreviewtemp", ".mp4");

                        var tempFile = new FileStream(tempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                        attachmentStream.CopyTo(tempFile);
                        tempFile.Position = 0L;
                        // The write handle is closed here. The caller gets a separate read-only
                        // stream on the same file.
                        tempFile.Close();
                        this._tempFiles.Add(tempFileName);
                        this._streamList.Add(tempFile);

                        // This stream is not added to _streamList, so Dispose never closes it. The
                        // caller is responsible for closing it.
                        pAttachmentStream = new FileStream(tempFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                        var asset = AVAsset.FromUrl(NSUrl.FromFilename(tempFileName));

                        // Applies the track's orientation transform, so rotated recordings produce
                        // an upright thumbnail.
                        var imgGen = new AVAssetImageGenerator(asset) { AppliesPreferredTrackTransform = true };

                        // The thumbnail is taken from the first frame of the video.
                        var requestedTime = CMTime.Zero;

                        CMTime actualTime;
                        NSError imgError;

                        var imageGenerated = imgGen.CopyCGImageAtTime(requestedTime, out actualTime, out imgError);

                        if(imgError == null && imageGenerated != null)
                        {
                            // Redraws the frame into a fresh bitmap context, with the alpha byte
                            // skipped.
                            var newBitmap = new CGBitmapContext(null, imageGenerated.Width, imageGenerated.Height, imageGenerated.BitsPerComponent, imageGenerated.BytesPerRow, imageGenerated.ColorSpace, CGBitmapFlags.NoneSkipLast);
                            newBitmap.DrawImage(new CGRect(0, 0, newBitmap.Width, newBitmap.Height), imageGenerated);
                            var newImage = newBitmap.ToImage();
                            thumbnail = new DrawImageNormal(_pdfGraphicsFactory, newImage);
                        }
                        else
                        {
                            // If no error was reported but the image is still null, imgError is
                            // null here and this line throws. The outer catch logs that exception.
                            PDFUtil.Report.Err(imgError.DebugDescription);
                        }
                        break;
                    case ".m4a":
                        // The audio data is copied into memory, and the position is reset to the
                        // start. A fixed audio icon is used as the thumbnail.
                        var ms = new MemoryStream();
                        attachmentStream.CopyTo(ms);
                        ms.Position = 0L;
                        attachmentStream.Close();
                        pAttachmentStream = ms;
                        thumbnail = PlatformAdapter.GraphicsAdapter.FromFile(ResourcesMac.CaptureSummaryAudioPreview).ToADrawImage(_pdfGraphicsFactory);
                        this._streamList.Add(ms);

                        break;
                    default:
                        var memoryStream = new MemoryStream();
                        attachmentStream.CopyTo(memoryStream);
                        attachmentStream.Close();
                        pAttachmentStream = memoryStream;
                        // The position is reset so the image decoder reads from the start of the
                        // copied data.
                        pAttachmentStream.Position = 0L;
                        thumbnail = PlatformAdapter.GraphicsAdapter.FromStream(pAttachmentStream).ToADrawImage(_pdfGraphicsFactory);
                        this._streamList.Add(memoryStream);
                        break;
                }
            }
            catch(Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return thumbnail;
        }

        /// <summary>
        /// Dispose all streams not closed.
        /// </summary>
        public void Dispose()
        {
            foreach(var stream in this._streamList)
            {
                stream.Close();
                stream.Dispose();
            }

            foreach(var tempFile in this._tempFiles)
            {
                // Temporary files are deleted only after all tracked streams are closed. An open
                // handle on the file could otherwise block deletion.
                if(File.Exists(tempFile))
                    File.Delete(tempFile);
            }
        }

        /// <summary>
        /// Determines if the <see cref="FileAttachment"/> is a video attachment.
        /// </summary>
        /// <param name="pFileAttachment">The <see cref="FileAttachment"/>.</param>
        /// <returns>True is it is a movie, false otherwise.</returns>
        public bool IsVideo(Mirilix.PDF.FileAttachment pFileAttachment)
        {
            // The same lower-case extension check as BuildPreview, so only .mp4 counts as video.
            var fileExtension = Path.GetExtension(pFileAttachment.FileName).ToLower();
            switch (fileExtension)
            {
                case ".mp4":
                    return true;
            }

            return false;
        }
    }
}
