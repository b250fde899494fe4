// Stand-in for Apple's AVFoundation (Xamarin.Mac): AVPlayer, AVPlayerItem and AVPlayerLayer.
using CoreAnimation;
using Foundation;

namespace AVFoundation
{
	/// <summary>Keeps the item it plays and whether it is playing; nothing is decoded or shown.</summary>
	public class AVPlayer : NSObject
	{
		public AVPlayer(AVPlayerItem item) { CurrentItem = item; }

		public static AVPlayer FromUrl(NSUrl url) => new AVPlayer(new AVPlayerItem(url));

		public AVPlayerItem CurrentItem { get; private set; }

		public float Rate { get; set; }

		public void Play() => Rate = 1;

		public void Pause() => Rate = 0;

		public void ReplaceCurrentItemWithPlayerItem(AVPlayerItem item) => CurrentItem = item;
	}

	public class AVPlayerItem : NSObject
	{
		public AVPlayerItem(NSUrl url) { Url = url; }

		public NSUrl Url { get; }
	}

	public class AVPlayerLayer : CALayer
	{
		AVPlayerLayer(AVPlayer player) { Player = player; }

		public static AVPlayerLayer FromPlayer(AVPlayer player) => new AVPlayerLayer(player);

		public AVPlayer Player { get; set; }

		public AVLayerVideoGravity VideoGravity { get; set; } = AVLayerVideoGravity.ResizeAspect;
	}
}
