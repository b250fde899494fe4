/*
 * Table source that gives every row a new RowView built with two null arguments.
 */
using System;
using AppKit;

namespace Mac.Common
{
	public class RowViewTableViewSource : NSTableViewSource
	{
		public override NSTableRowView GetRowView(NSTableView tableView, nint row)
		{
			return new RowView(null, null);
		}
	}
}
