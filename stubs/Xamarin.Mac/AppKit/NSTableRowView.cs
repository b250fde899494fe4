// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableRowView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A row keeps its selected state and holds the row's cell views, one per column in order.</summary>
	public class NSTableRowView : NSView
	{
		public NSTableRowView () : base () { }
		public NSTableRowView (CGRect frameRect) : base (frameRect) { }
		public NSTableRowView (NSCoder coder) : base (coder) { }
		protected NSTableRowView (NSObjectFlag t) : base (t) { }
		protected internal NSTableRowView (IntPtr handle) : base (handle) { }

		public virtual bool Selected { get; set; }
		public virtual bool Floating { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }

		public virtual NSView ViewAtColumn (nint column)
		{
			var views = Subviews;
			return column >= 0 && column < views.Length ? views[column] : null;
		}

		public virtual void DrawBackground (CGRect dirtyRect) { }
		public virtual void DrawSelection (CGRect dirtyRect) { }
		public virtual void DrawSeparator (CGRect dirtyRect) { }
		public virtual void DrawDraggingDestinationFeedback (CGRect dirtyRect) { }
	}
}
