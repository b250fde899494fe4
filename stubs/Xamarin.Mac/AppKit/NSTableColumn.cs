// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableColumn.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A column keeps its identifier, header cell (and so its title), widths and flags.</summary>
	public class NSTableColumn : NSObject
	{
		public NSTableColumn () : base () { }
		public NSTableColumn (string identifier) : base () { Identifier = identifier; }
		protected NSTableColumn (NSObjectFlag t) : base (t) { }
		protected internal NSTableColumn (IntPtr handle) : base (handle) { }

		public virtual string Identifier { get; set; }
		public virtual NSTableView TableView { get; set; }
		public virtual NSCell HeaderCell { get; set; } = new NSTableHeaderCell ();
		public virtual string Title { get { return HeaderCell?.StringValue; } set { if (HeaderCell != null) HeaderCell.StringValue = value; } }
		public virtual nfloat Width { get; set; } = 100;
		public virtual nfloat MinWidth { get; set; } = 10;
		public virtual bool Editable { get; set; } = true;
		public virtual bool Hidden { get; set; }

		/// <summary>
		/// Leaves the width unchanged in this stub, unlike AppKit, which resizes the column to fit
		/// its header cell.
		/// </summary>
		public virtual void SizeToFit () { }
	}
}
