// Stand-in for Apple's AVFoundation (Xamarin.Mac): AVCaptureInput and AVCaptureDeviceInput.
using System;
using Foundation;

namespace AVFoundation
{
	public class AVCaptureInput : NSObject
	{
	}

	/// <summary>An input from a device; without a device it cannot be made, and the error says so.</summary>
	public class AVCaptureDeviceInput : AVCaptureInput
	{
		public AVCaptureDeviceInput(AVCaptureDevice device, out NSError error)
		{
			Device = device;
			error = device == null ? new NSError(new NSString("AVFoundationErrorDomain"), -11814, NSDictionary.FromObjectAndKey(new NSString("No capture device"), NSError.LocalizedDescriptionKey)) : null;
		}

		public static AVCaptureDeviceInput FromDevice(AVCaptureDevice device, out NSError error) => new AVCaptureDeviceInput(device, out error);

		public AVCaptureDevice Device { get; }
	}
}
