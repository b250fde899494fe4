/*
 * Names the two orientations a dock tab layout can take: horizontal or vertical.
 */
namespace Mirilix.Foundation.Core.DockTabs
{
	public enum TabOrientation 
	{
		Horizontal,
		Vertical
	}
}
