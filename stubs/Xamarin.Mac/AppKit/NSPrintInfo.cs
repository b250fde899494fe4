// Stand-in for Apple's AppKit (Xamarin.Mac): NSPrintInfo.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>No printer is had here, so no paper: the sizes are what is set (none at first).</summary>
	public class NSPrintInfo : NSObject
	{
		public NSPrintInfo () : base () { }
		protected NSPrintInfo (NSObjectFlag t) : base (t) { }
		protected internal NSPrintInfo (IntPtr handle) : base (handle) { }

		public virtual CGSize PaperSize { get; set; }
		public virtual CGRect ImageablePageBounds => new CGRect (LeftMargin, BottomMargin, PaperSize.Width - LeftMargin - RightMargin, PaperSize.Height - TopMargin - BottomMargin);
		public virtual nfloat LeftMargin { get; set; }
		public virtual nfloat RightMargin { get; set; }
		public virtual nfloat TopMargin { get; set; }
		public virtual nfloat BottomMargin { get; set; }
	}
}
