// Stand-in for Apple's AppKit (Xamarin.Mac): NSDraggingItem.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSDraggingItem : NSObject
	{
		public NSDraggingItem () : base () { }
		protected NSDraggingItem (NSObjectFlag t) : base (t) { }
		protected internal NSDraggingItem (IntPtr handle) : base (handle) { }

		public NSDraggingItem (INSPasteboardWriting pasteboardWriter) : base () { Item = pasteboardWriter as NSObject; }

		public virtual NSObject Item { get; }
		public virtual CGRect DraggingFrame { get; set; }

		/// <summary>
		/// contents is ignored here; AppKit draws it as the dragged image.
		/// </summary>
		public virtual void SetDraggingFrame (CGRect frame, NSObject contents)
		{
			DraggingFrame = frame;
		}
	}
}
