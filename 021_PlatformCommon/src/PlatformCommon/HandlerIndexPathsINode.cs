/*
 * Callback taking index paths plus a node, used by the markup list's annotations-deleted event.
 */
using System.Collections.Generic;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
	public delegate void HandlerIndexPathsINode(List<IndexPath> pPaths, INode pNode);
}
