// Stand-in for Apple's AppKit (Xamarin.Mac): NSColorSpace.
using Foundation;

namespace AppKit
{
	/// <summary>A colour space, known by the colour space name its colours carry.</summary>
	public class NSColorSpace : NSObject
	{
		internal string Name { get; }

		NSColorSpace (string name) { Name = name; }

		public static NSColorSpace GenericRGBColorSpace { get; } = new NSColorSpace (NSColor.CalibratedRgbSpace);
	}
}
