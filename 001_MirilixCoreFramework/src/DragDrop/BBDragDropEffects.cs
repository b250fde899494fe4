/*
 * Bit flags for drag outcomes. All is Scroll|Copy|Move and does not include Link (4).
 */
namespace Mirilix.Core.Framework.DragDrop
{
	public enum BBDragDropEffects
	{
		Scroll = -2147483648,
		All = -2147483645,
		None = 0,
		Copy = 1,
		Move = 2,
		Link = 4
	}
}
