/*
 * Binds one markup column to an AppKit table column, copying its name into a header cell and its
 * width at construction, with a 50-point minimum width.
 */
using PlatformCommon;

using Foundation;
using AppKit;

namespace Mac.Common
{
    public class TableColumn : NSTableColumn
    {
        public TableColumn (string pKey, AMarkupColumn pColumn) : base(pKey)
        {
            this.MarkupColumn = pColumn;
            this.HeaderCell = new HeaderCell(MarkupColumn.Name, pColumn);
            Width = MarkupColumn.Width;
            MinWidth = 50;
        }

        public AMarkupColumn MarkupColumn
        {
            get;
            private set;
        }

    }
}
