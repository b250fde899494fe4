using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;

namespace Mac.Common
{
	/// <summary>
	/// Base class for simple table controls such as the drawing properties window that contains a list of combo boxes or check boxes.
	/// </summary>
	public class TableControl : NSView
	{
		/// <summary>
		/// A scroll view that fills this view and hosts a table which resizes with it, so the table
		/// scrolls vertically.
		/// </summary>
		public TableControl()
		{
			TranslatesAutoresizingMaskIntoConstraints = false;

			NSScrollView lScrollArea = new NSScrollView();
			lScrollArea.TranslatesAutoresizingMaskIntoConstraints = false;
			lScrollArea.HasVerticalScroller = true;

			TableView = new NSTableView();
			// Column reordering is turned off, so columns keep the order they were added in.
			TableView.AllowsColumnReordering = false;
			TableView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			lScrollArea.DocumentView = TableView;
			this.AddSubview(lScrollArea);

			this.ApplyFillConstraint(lScrollArea, this);
		}

		public NSTableView TableView
		{
			get;
			private set;
		}
	}
}
