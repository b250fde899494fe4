// Stand-in for Apple's AVFoundation (Xamarin.Mac): AVCaptureDevice.
using Foundation;

namespace AVFoundation
{
	/// <summary>A camera or microphone. This machine has none that the stand-in can reach, so there are no devices.</summary>
	public class AVCaptureDevice : NSObject
	{
		AVCaptureDevice() { }

		public static AVCaptureDevice[] DevicesWithMediaType(string mediaType) => new AVCaptureDevice[0];

		public static AVCaptureDevice DefaultDeviceWithMediaType(string mediaType) => null;

		public string LocalizedName { get; }

		public string UniqueID { get; }

		internal string MediaType { get; }
	}
}
