/*
 * Observable list of checklist items plus an Enabled flag. Both setters raise change notifications
 * through RaiseAndSetIfChanged only when the value differs.
 */
using System.Collections.Generic;
using VeldaTix;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
	public class ToggledMultiSelectList : ReactorObject, IToggledMultiSelectList
	{
		private List<IMultiSelectListItem> m_Items;
		private bool m_bEnabled;

		public ToggledMultiSelectList()
		{
			m_Items = new List<IMultiSelectListItem>();
		}

		public void ToggleItemWithTitle(string pTitle)
		{
			IMultiSelectListItem item = Items.Find(i => i.Title == pTitle);

			item.Selected = !item.Selected;

			// needed to trigger the PropertyChanged event
			var pTempItems = new List<IMultiSelectListItem>();
			foreach (var pItem in m_Items)
			{
				pTempItems.Add(pItem);
			}

			// Assigning a new list object, even with the same items, counts as a change. Flipping
			// Selected alone would not reach the notification on Items.
			Items = pTempItems;
		}

		// IToggledMultiSelectList
		public virtual List<IMultiSelectListItem> Items 
		{ 
			get { return m_Items; }
			set { this.RaiseAndSetIfChanged (ref m_Items, value); }
		}

		public virtual bool Enabled 
		{ 
			get { return m_bEnabled; }
			set { this.RaiseAndSetIfChanged (ref m_bEnabled, value); }
		}
	}
}
