/*
 * Supplies the views and row heights for a search results outline. Section items become white
 * labels on 15-point rows, and items that are themselves views are shown directly at their own
 * frame height. Expanding or collapsing an item makes the search tab update its constraints. Every
 * row uses an EmptySelectionRowView.
 */
using System;
using AppKit;
using CoreGraphics;
using CoreText;
using Foundation;
using MacUIControls;
using PlatformCommon;

namespace Mac.Common
{
	public class SearchOutlineViewDelegate : NSOutlineViewDelegate
	{
		SearchTab m_oSearchTab;

		public SearchOutlineViewDelegate(SearchOutlineViewModel pModel, SearchTab searchTab)
		{
			Model = pModel;
			m_oSearchTab = searchTab;
		}

		SearchOutlineViewModel Model
		{
			get;
			set;
		}

		public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			SearchViewSection oSection = item as SearchViewSection;
			NSView oTempView = item as NSView;

			if(oSection != null)
			{
				return new BBLabel(oSection.Title) { TextColor = NSColor.White };
			}
			// An item that is neither a section nor a view gives a null view.
			return oTempView;
		}

		public override void ItemDidExpand(NSNotification note)
		{
			m_oSearchTab.UpdateConstraints();
		}

		public override void ItemDidCollapse(NSNotification note)
		{
			m_oSearchTab.UpdateConstraints();
		}

		public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
		{
			NSView oTempView = item as NSView;

			if (item is SearchViewSection)
			{
				return 15;
			}
			else if (oTempView != null)
			{
				// The row height follows the item view's current frame, so that view must be sized
				// before the outline asks.
				return oTempView.Frame.Height;
			}
			// Any other kind of item falls back to the section height.
			return 15;
		}

		public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
		{
			return new EmptySelectionRowView();
		}
	}
}
