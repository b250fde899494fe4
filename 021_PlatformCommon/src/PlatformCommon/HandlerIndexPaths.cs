/*
 * Callback taking a list of index paths, used by the markup list's selected, added and updated
 * events.
 */
using System.Collections.Generic;

namespace PlatformCommon
{
	public delegate void HandlerIndexPaths(List<IndexPath> pPaths);
}
