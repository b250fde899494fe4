/*
 * Declares a drop target that reports an effect while dragged over and accepts drops.
 */
namespace Mirilix.Core.Framework.DragDrop
{
	public interface IDropTarget
	{
		BBDragDropEffects DragOver( object pEventSource );
		void DoDrop( object pEventSource );
	}
}
