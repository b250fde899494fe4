// Stand-in for Apple's AVFoundation (Xamarin.Mac): AVAsset and AVAssetImageGenerator.
using CoreGraphics;
using CoreMedia;
using Foundation;

namespace AVFoundation
{
	public class AVAsset : NSObject
	{
		AVAsset(NSUrl url) { Url = url; }

		public static AVAsset FromUrl(NSUrl url) => new AVAsset(url);

		public NSUrl Url { get; }
	}

	/// <summary>Makes still images from an asset's video. There is no video decoder here, so each request fails
	/// with an error rather than giving a made-up frame.</summary>
	public class AVAssetImageGenerator : NSObject
	{
		public AVAssetImageGenerator(AVAsset asset) { Asset = asset; }

		public AVAsset Asset { get; }

		public bool AppliesPreferredTrackTransform { get; set; }

		public CGSize MaximumSize { get; set; }

		public CGImage CopyCGImageAtTime(CMTime requestedTime, out CMTime actualTime, out NSError outError)
		{
			actualTime = requestedTime;
			outError = new NSError(new NSString("AVFoundationErrorDomain"), -11800,
				NSDictionary.FromObjectAndKey(new NSString("The video could not be decoded: " + Asset.Url?.Path), NSError.LocalizedDescriptionKey));
			return null;
		}
	}
}
