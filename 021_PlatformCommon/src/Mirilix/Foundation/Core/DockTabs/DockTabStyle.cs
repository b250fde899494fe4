/*
 * Lists where a dock tab sits: an edge, fill, undocked, or document; None is zero.
 */
namespace Mirilix.Foundation.Core.DockTabs
{
	public enum DockTabStyle
	{
		None = 0,
		Top = 1,
		Bottom = 2,
		Left = 3,
		Right = 4,
		Fill = 5,
		Undocked = 6,
		Document = 7,
	}
}
