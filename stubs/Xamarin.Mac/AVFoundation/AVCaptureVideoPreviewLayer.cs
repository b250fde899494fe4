// Stand-in for Apple's AVFoundation (Xamarin.Mac): AVCaptureVideoPreviewLayer and AVLayerVideoGravity.
using CoreAnimation;

namespace AVFoundation
{
	public class AVCaptureVideoPreviewLayer : CALayer
	{
		public AVCaptureVideoPreviewLayer(AVCaptureSession session) { Session = session; }

		public AVCaptureSession Session { get; }

		/// <summary>The connection from the session's video input to this layer; none without a camera.</summary>
		public AVCaptureConnection Connection => null;

		public AVLayerVideoGravity VideoGravity { get; set; } = AVLayerVideoGravity.ResizeAspect;
	}

	public enum AVLayerVideoGravity
	{
		ResizeAspect,
		ResizeAspectFill,
		Resize,
	}
}
