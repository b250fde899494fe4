// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableHeaderView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableHeaderView : NSView
	{
		public NSTableHeaderView () : base () { }
		public NSTableHeaderView (CGRect frameRect) : base (frameRect) { }
		public NSTableHeaderView (NSCoder coder) : base (coder) { }
		protected NSTableHeaderView (NSObjectFlag t) : base (t) { }
		protected internal NSTableHeaderView (IntPtr handle) : base (handle) { }

		public virtual NSTableView TableView { get; set; }

		public virtual nint GetColumn (CGPoint point) => TableView?.GetColumn (point) ?? -1;

		public virtual CGRect GetHeaderRect (nint column)
		{
			var columns = TableView?.TableColumns () ?? new NSTableColumn[0];
			nfloat x = 0;
			for (int i = 0; i < column && i < columns.Length; i++)
				x += columns[i].Width;
			return column >= 0 && column < columns.Length ? new CGRect (x, 0, columns[column].Width, Frame.Height) : CGRect.Empty;
		}
	}
}
