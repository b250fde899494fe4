/*
 * The two typed data formats that drag-and-drop calls accept: bitmaps and file drops.
 */
namespace Mirilix.Core.Framework.DragDrop
{
    public enum BBDragDropDataFormat
    {
        Bitmap,
        FileDrop
    }
}
