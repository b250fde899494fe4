// Stand-in for Apple's AVKit (Xamarin.Mac): AVPlayerView.
using AppKit;
using AVFoundation;
using CoreGraphics;

namespace AVKit
{
	/// <summary>
	/// Keeps its player but, unlike AVKit's view, displays no video or controls.
	/// </summary>
	public class AVPlayerView : NSView
	{
		public AVPlayerView() { }

		public AVPlayerView(CGRect frame) : base(frame) { }

		public AVPlayer Player { get; set; }

		public bool ShowsFullScreenToggleButton { get; set; }
	}
}
