/*
 * Declares a component that starts a drag from an originator with data.
 */
namespace Mirilix.Core.Framework.DragDrop
{
	public interface IDragSource
	{
		void DoDrag( object pDragOriginator, object pDragData );
	}
}
