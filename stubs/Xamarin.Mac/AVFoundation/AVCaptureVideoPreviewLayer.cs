// Stand-in for Apple's AVFoundation (Xamarin.Mac): AVCaptureVideoPreviewLayer and AVLayerVideoGravity.
using CoreAnimation;

namespace AVFoundation
{
	public class AVCaptureVideoPreviewLayer : CALayer
	{
		public AVCaptureVideoPreviewLayer(AVCaptureSession session) { Session = session; }

		public AVCaptureSession Session { get; }

		public AVLayerVideoGravity VideoGravity { get; set; } = AVLayerVideoGravity.ResizeAspect;
	}

	public enum AVLayerVideoGravity
	{
		ResizeAspect,
		ResizeAspectFill,
		Resize,
	}
}
