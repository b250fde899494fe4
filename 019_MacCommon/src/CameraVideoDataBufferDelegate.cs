/*
 * Captures a single still image from a running video capture output. TakePhoto runs on a
 * background thread: it installs a one-shot callback and waits up to one second for it.
 * DidOutputSampleBuffer sees that callback on the next frame, converts the frame to a CGImage
 * through a CIImage and an NSBitmapImageRep, hands the image over and clears the callback. Every
 * sample buffer is disposed, whether or not a frame was converted.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.PDF.Util;
using AppKit;
using AVFoundation;
using CoreGraphics;
using CoreImage;
using CoreMedia;
using CoreVideo;

namespace Mac.Common
{
	public class CameraVideoDataBufferDelegate : AVCaptureVideoDataOutputSampleBufferDelegate
	{
		Action<CGImage> _imageFromBufferAcquiredCompletion;
		/// <summary>
		/// Guards the check, call and clearing of the callback inside DidOutputSampleBuffer.
		/// </summary>
		static object _videoDataBufferLock;

        public CameraVideoDataBufferDelegate() : base()
        {
			_videoDataBufferLock = new object ();
        }
		
		/// <summary>
		/// Runs for every captured frame. Frames that arrive while no callback is installed are
		/// dropped unconverted, so each TakePhoto call leads to at most one conversion.
		/// </summary>
		public override void DidOutputSampleBuffer (AVCaptureOutput captureOutput, CMSampleBuffer sampleBuffer, AVCaptureConnection connection)
		{
            try
            {
				lock(_videoDataBufferLock) {
					//Retrieve image from buffer if the image has not yet been set
					if(_imageFromBufferAcquiredCompletion != null) {
						var image = GetImageFromBuffer(sampleBuffer);
						if (_imageFromBufferAcquiredCompletion != null){
                            _imageFromBufferAcquiredCompletion(image);
                        }
						// Clearing the callback makes it one-shot, so later frames are ignored
						// until TakePhoto installs a new one.
						_imageFromBufferAcquiredCompletion = null;
					}
				}
				return;
            }
            catch(Exception e) 
            {
			    PDFUtil.Report.Err(e);
				return;
            }
            finally
            {
				// Runs on every path: when no image was requested, after a successful conversion,
				// and when conversion threw.
				sampleBuffer.Dispose();
            }
		}
		
		public Task<CGImage> TakePhoto()
		{
			return Task.Run(() =>
			{
                try
                {
					var imageReceivedEventSlim = new ManualResetEventSlim(false);
					CGImage image = null;
					_imageFromBufferAcquiredCompletion = (outputImage) =>
					{
						image = outputImage;
						imageReceivedEventSlim.Set();
					};
					// If no frame arrives within one second, Wait returns false and image stays
					// null, which is reported and then returned to the caller.
					imageReceivedEventSlim.Wait(TimeSpan.FromSeconds(1));
					if (image == null)
					{
						PDFUtil.Report.Err("No image retrieved from video data");
					}
					return image;
                }
                catch(Exception e)
                {
                    PDFUtil.Report.Err(e);
					return null;
                }
			});
		}
		
		CGImage GetImageFromBuffer(CMSampleBuffer pSampleBuffer)
		{
			using (var pixelBuffer = pSampleBuffer.GetImageBuffer() as CVPixelBuffer) {
				pixelBuffer.Lock(CVPixelBufferLock.None);
				using(var ciImage = CIImage.FromImageBuffer(pixelBuffer)) {
					using(var bitRep = new NSBitmapImageRep(ciImage)) {
						// The pixel buffer is unlocked once the bitmap representation has been
						// built from the CIImage.
						pixelBuffer.Unlock(CVPixelBufferLock.None);
						return bitRep.CGImage;
					}
				}
			}
		}
	}
}
