/*
 * Selectable list contract: an item list, the chosen SelectedIndex, and PropertyChanged
 * notification for bound views.
 */
using Mirilix.Tabs.Properties;
using clr = System.ComponentModel;
using System.Collections.Generic;

namespace Mirilix
{
	namespace Tabs
	{
		namespace Properties
		{
			public interface IDropDownList : clr.INotifyPropertyChanged
			{
				List<IDropDownListItem> Items { get; set; }
				int SelectedIndex { get; set; }
			}
		}
	}
}
