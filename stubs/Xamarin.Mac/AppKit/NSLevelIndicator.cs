// Stand-in for Apple's AppKit (Xamarin.Mac): NSLevelIndicator.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSLevelIndicator : NSControl
	{
		public NSLevelIndicator () : base () { }
		public NSLevelIndicator (CGRect frameRect) : base (frameRect) { }
		public NSLevelIndicator (NSCoder coder) : base (coder) { }
		protected NSLevelIndicator (NSObjectFlag t) : base (t) { }
		protected internal NSLevelIndicator (IntPtr handle) : base (handle) { }

		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; }
		public virtual NSLevelIndicatorStyle LevelIndicatorStyle { get; set; }
	}
}
