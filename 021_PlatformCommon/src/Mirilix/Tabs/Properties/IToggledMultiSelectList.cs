/*
 * Multi-select list with an Enabled flag for the whole list that raises property change
 * notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Tabs.Properties
{
	public interface IToggledMultiSelectList : INotifyPropertyChanged
	{
		List<IMultiSelectListItem> Items { get; set; }
		bool Enabled { get; set; }
	}
}
