// Stand-in for Apple's ImageIO (Xamarin.Mac): CGImageDestination.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace ImageIO
{
	/// <summary>Collects the images added; the stand-in has no encoder, so Close writes nothing.</summary>
	public class CGImageDestination : IDisposable
	{
		readonly List<CGImage> m_images = new List<CGImage> ();

		CGImageDestination (string typeIdentifier, int imageCount) { TypeIdentifier = typeIdentifier; Capacity = imageCount; }

		public string TypeIdentifier { get; }
		public int Capacity { get; }
		public int ImageCount => m_images.Count;

		public static CGImageDestination Create (NSUrl url, string typeIdentifier, int imageCount) => new CGImageDestination (typeIdentifier, imageCount);

		public static CGImageDestination Create (NSMutableData data, string typeIdentifier, int imageCount, NSDictionary options) => new CGImageDestination (typeIdentifier, imageCount);

		public void AddImage (CGImage image, NSDictionary properties) { if (image != null) m_images.Add (image); }

		public bool Close () => false;

		public void Dispose () { }
	}
}
