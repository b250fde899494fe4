/*
 * Table source for an autocomplete dropdown in which some items are section headers. Each row is a
 * left-aligned label showing the item's DisplayValue. Header items instead get a centred bold
 * 12-point label, are reported to the table as group rows and are stripped from every proposed
 * selection. Both row checks walk ItemsSource from the start, counting up to the row index.
 */
using AppKit;
using Foundation;
using Mac.Common.UI.Common;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using Xamarin.Forms.Mac;
using PlatformCommon;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	public class AutoCompleteDropdownTableSource : AutoCompleteDropdownTableSource<int>
	{
		public AutoCompleteDropdownTableSource(NSTableView pTableView)
			: base(pTableView)
		{
		}
	}

	public class AutoCompleteDropdownTableSource<T> : ABindableTableSource<IAutoCompleteDropdownItem>
	{
		public AutoCompleteDropdownTableSource(NSTableView pTableView) : base(pTableView)
		{
		}

		protected override NSView CreateViewAndBindItem(IAutoCompleteDropdownItem pItem, NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			var label = new BBStyledTextLabel(pItem.DisplayValue)
			{
				Alignment = NSTextAlignment.Left
			};

			if (pItem.IsHeader)
			{
				label.Alignment = NSTextAlignment.Center;
				label.Font = NSFont.BoldSystemFontOfSize(12);
			}

			return label;
		}

		public override bool IsGroupRow(NSTableView tableView, nint row)
		{
			var index = 0;
			foreach (var item in ItemsSource)
			{
				if (index == row)
				{
					return item.IsHeader;
				}

				index++;
			}

			return false;
		}

		/// <summary>
		/// Example: with items [header, A, B] and a proposed selection {0, 1}, the result is {1}.
		/// </summary>
		public override NSIndexSet GetSelectionIndexes(NSTableView tableView, NSIndexSet proposedSelectionIndexes)
		{
			var ns = new NSMutableIndexSet(proposedSelectionIndexes);

			var index = 0;
			foreach (var item in ItemsSource)
			{
				if (item.IsHeader)
				{
					ns.Remove((nuint)index);
				}

				index++;
			}

			return new NSIndexSet(ns);
		}

		public override NSTableRowView GetRowView(NSTableView tableView, nint row)
		{
			// A new RowView is created for each row request rather than reused.
			return new RowView(null, null);
		}
	}
}
