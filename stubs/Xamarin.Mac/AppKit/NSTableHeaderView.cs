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

		/// <summary>As AppKit does, a click on a column's header is told to the table's delegate (DidClickTableColumn).</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			var column = GetColumn (ConvertPointFromView (theEvent.LocationInWindow, null));
			if (column >= 0)
				TableView.TellDidClickColumn (TableView.TableColumns ()[column]);
		}

		public virtual nint GetColumn (CGPoint point) => TableView?.GetColumn (point) ?? -1;

		public virtual CGRect GetHeaderRect (nint column)
		{
			var columns = TableView?.TableColumns () ?? new NSTableColumn[0];
			nfloat x = 0;
			nfloat spacing = TableView?.IntercellSpacing.Width ?? 0;
			for (int i = 0; i < column && i < columns.Length; i++)
				x += columns[i].Width + spacing;
			// as AppKit's, a column's header takes its width and the spacing after it, as GetColumn does
			return column >= 0 && column < columns.Length ? new CGRect (x, 0, columns[column].Width + spacing, Frame.Height) : CGRect.Empty;
		}
	}
}
