// Stand-in for Apple's Foundation (Xamarin.Mac): NSIndexPath.
using System;

namespace Foundation
{
	public class NSIndexPath : NSObject
	{
		NSIndexPath(nint item, nint section)
		{
			Item = item;
			Section = section;
		}

		public static NSIndexPath FromItemSection(nint item, nint section) => new NSIndexPath(item, section);

		public nint Item { get; }

		public nint Section { get; }

		protected override bool IsEqualTo(NSObject other) => other is NSIndexPath path && path.Item == Item && path.Section == Section;

		public override int GetHashCode() => HashCode.Combine((long)Item, (long)Section);
	}
}
