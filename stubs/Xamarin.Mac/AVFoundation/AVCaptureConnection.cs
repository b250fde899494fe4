// Stand-in for Apple's AVFoundation (Xamarin.Mac): AVCaptureConnection and AVCaptureAudioChannel.
using Foundation;

namespace AVFoundation
{
	public class AVCaptureConnection : NSObject
	{
		internal AVCaptureConnection(string mediaType) { MediaType = mediaType; }

		internal string MediaType { get; }

		public bool Enabled { get; set; } = true;

		public bool Active => Enabled;

		/// <summary>
		/// Always empty here; AVFoundation lists an audio connection's channels.
		/// </summary>
		public AVCaptureAudioChannel[] AvailableAudioChannels { get; } = new AVCaptureAudioChannel[0];
	}

	public class AVCaptureAudioChannel : NSObject
	{
		public float AveragePowerLevel { get; }

		public float PeakHoldLevel { get; }
	}
}
