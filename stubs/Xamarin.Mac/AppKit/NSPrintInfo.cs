// Stand-in for Apple's AppKit (Xamarin.Mac): NSPrintInfo.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>No printer is had here: the paper and margins are AppKit's defaults (US Letter, 72 and 90 point margins) until set.</summary>
	public class NSPrintInfo : NSObject
	{
		public NSPrintInfo () : base () { }
		protected NSPrintInfo (NSObjectFlag t) : base (t) { }
		protected internal NSPrintInfo (IntPtr handle) : base (handle) { }

		public virtual CGSize PaperSize { get; set; } = new CGSize (612, 792);
		public virtual CGRect ImageablePageBounds => new CGRect (LeftMargin, BottomMargin, PaperSize.Width - LeftMargin - RightMargin, PaperSize.Height - TopMargin - BottomMargin);
		public virtual nfloat LeftMargin { get; set; } = 72;
		public virtual nfloat RightMargin { get; set; } = 72;
		public virtual nfloat TopMargin { get; set; } = 90;
		public virtual nfloat BottomMargin { get; set; } = 90;
	}
}
