/*
 * The four sides an item can be anchored to: left, right, top or bottom.
 */
namespace PlatformCommon
{
	public enum AnchorSide
	{
		Left,
		Right,
		Top,
		Bottom
	}
}
