/*
 * Enumerable collection of properties table items that also exposes a settable Items list.
 */
using System.Collections.Generic;

namespace Mirilix.Tabs.Properties
{
	public interface IPropertiesTableItems<T> : IEnumerable<T> where T : IPropertiesTableItem
	{
		List<T> Items { get; set; }
	}
}
