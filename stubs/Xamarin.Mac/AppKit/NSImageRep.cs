// Stand-in for Apple's AppKit (Xamarin.Mac): NSImageRep.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSImageRep : NSObject
	{
		public NSImageRep () : base () { }
		protected NSImageRep (NSObjectFlag t) : base (t) { }
		protected internal NSImageRep (IntPtr handle) : base (handle) { }

		public virtual CGSize Size { get; set; }
		public virtual nint PixelsWide { get; set; }
		public virtual nint PixelsHigh { get; set; }

		/// <summary>
		/// Draw calls DrawInRect here; AppKit's drawInRect calls draw instead.
		/// </summary>
		public virtual bool Draw () => DrawInRect (new CGRect (0, 0, Size.Width, Size.Height));
		public virtual bool DrawInRect (CGRect rect) => true;
	}
}
