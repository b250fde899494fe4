
/*
 * Declares a dock container's dock position and its settable visibility.
 */
namespace Mirilix.Foundation.Core.DockTabs
{
	public interface IDockParent
	{
		DockTabStyle ParentDock { get; }
		
		bool DockVisible { get; set; }
	}
}
