/*
 * Declares the platform hook that starts a drag and reads dropped data. Each operation exists in
 * one form taking string format names and one taking BBDragDropDataFormat. The DoDragDrop array
 * overloads take arrays of data and of formats together. The drag event and source are passed
 * untyped as object.
 */
namespace Mirilix.Core.Framework.DragDrop
{
	public interface IDragDropProvider
	{
		BBDragDropEffects DoDragDrop( object pEventSource, object pData, string pDataFormat, BBDragDropEffects pDragEffects );
		BBDragDropEffects DoDragDrop( object pEventSource, object[] pData, string[] pDataFormat, BBDragDropEffects pDragEffects );
		BBDragDropEffects DoDragDrop( object pEventSource, object pData, BBDragDropDataFormat pDataFormat, BBDragDropEffects pDragEffects );
		BBDragDropEffects DoDragDrop( object pEventSource, object[] pData, BBDragDropDataFormat[] pDataFormat, BBDragDropEffects pDragEffects );

		object GetData( object pDragEvent, BBDragDropDataFormat pDataFormat );
		bool HasData( object pDragEvent, BBDragDropDataFormat pDataFormat );

		object GetData( object pDragEvent, string pDataFormat );
		bool HasData( object pDragEvent, string pDataFormat );
	}
}
