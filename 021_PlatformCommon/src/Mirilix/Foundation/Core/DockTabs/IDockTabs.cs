/*
 * Declares the dock tab items as an enumerable, with created tabs looked up by key.
 */
using System.Collections.Generic;

namespace Mirilix.Foundation.Core.DockTabs
{
	public interface IDockTabs : IEnumerable<IDockTabItem>
	{
		IDockTab this [string pKey] { get; }
		
		int Count { get; }
		
		void Initialize (string pKey, IDockTabItem pItem);
	}
}
