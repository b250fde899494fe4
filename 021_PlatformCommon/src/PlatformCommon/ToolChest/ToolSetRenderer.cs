namespace PlatformCommon.ToolChest
{
    using System;
    using System.Collections.Generic;
    using Mirilix.PDF.PDFGraphics.Rendering;
    using Mirilix.Core.Graphics;
    using ValviDor.Model.Core;
    using static Mirilix.PDF.Adapter.Adapters;
    using Revu = PlatformCommon.AApplicationBase;

    /// <summary>
    /// Rendering class for ToolChest. Contains the logic to render a tool chest ToolSet.
    /// </summary>
    public class ToolSetRenderer
    {
        /// <summary>
        /// Area to account (in pixels) for a row of buffer around the images.
        /// </summary>
        public const int IMAGE_BUFFER = 10;

        private int m_iItemsPerRow; // Depends on the rect width, so cache for use with hit testing.

        /// <summary>
        /// Constructor for ToolSetRenderer
        /// </summary>
        /// <param name="pCell">ToolChestCell object that this class will render.</param>
        public ToolSetRenderer(IToolSetCell pCell)
        {
            Cell = pCell;
            Rows = new List<ToolChestRow>();
        }

        private IToolSetCell Cell
        {
            get;
            set;
        }

        public List<ToolChestRow> Rows
        {
            get;
            private set;
        }

        /// <summary>
        /// Draws a toolset.
        /// </summary>
        public void Draw(BBRectangleF pRect, APDFGraphics pGraphics)
        {
            // Items start half the buffer in from the top and left edge; with IMAGE_BUFFER of 10
            // that is 5 pixels, and integer division keeps it whole.
            float row_y = IMAGE_BUFFER / 2;
            // Icons are square and fill the row height less the buffer, so an ItemHeight of 40
            // gives a 30-pixel icon.
            float item_size = Cell.ItemHeight - IMAGE_BUFFER;

            // Draw the header row if details mode is enabled.
            if (Cell.DetailsMode)
            {
                DrawHeader(pGraphics, pRect, item_size);
                row_y += Cell.HeaderHeight;
            }

            foreach (var row in Rows)
            {
                float item_x = IMAGE_BUFFER / 2;

                foreach (ToolChestItem item in row.Items)
                {
                    var srcRect = new BBRectangleF(item_x, row_y, item_size, item_size);

                    item.Draw(pGraphics, srcRect, PlatformAdapter.BaseScale, Cell.DetailsMode);

                    // The highlight goes only on the item the tool chest reports as active,
                    // compared by reference.
                    var is_active = item == Cell.ToolChest.ActiveItem;

                    // Draw the UI for the button background.
                    var col = (is_active) ? BBColor.BB_BLUE10 : PlatformAdapter.GraphicsAdapter.GetToolChestBackgroundColor();
                    pGraphics.StrokeColor = col;
                    pGraphics.StrokeWidth = 3;

                    // The outline starts 4 pixels up and left of the icon; in details mode it
                    // spans the whole pane width, otherwise one square cell.
                    var rectButton = new BBRectangleF(srcRect.Left - 4, srcRect.Top - 4, (Cell.DetailsMode) ? pRect.Width - 2 : Cell.ItemHeight - 2, Cell.ItemHeight - 2);
                    if (is_active)
                    {
                        pGraphics.DrawRectangle(rectButton);
                    }

                    // Each cell is ItemHeight wide, so the horizontal step equals the row height.
                    item_x += Cell.ItemHeight;
                }

                row_y += Cell.ItemHeight;
            }
        }

        public void DrawHeader(APDFGraphics pGraphics, BBRectangleF pRect, float pItemSize)
        {
            var columns = Revu.Core.ToolChest.GetDetailsModeColumns();
            // Column sizes are recalculated from the current width on every draw so the header
            // follows pane resizes.
            ToolChestColumn.SetSizes(columns, pRect.Width, pItemSize);

            foreach (var column in columns)
            {
                column.DrawHeader(pGraphics, pRect.Bottom);
            }
        }

        /// <summary>
        /// Lays out the rows of the tool chest.
        /// </summary>
        /// <param name="pWidth">Width of the tool chest pane.</param>
        /// <returns>The full height needed to lay out all the rows.</returns>
        public float LayoutRows(float pWidth, bool pSingleRow = false)
        {
            // Rows are rebuilt from scratch, so a zero or negative width leaves no rows and hit
            // testing finds nothing to map.
            Rows.Clear();
            if (pWidth <= 0)
            {
                return 0;
            }
            if (Cell.DetailsMode)
            {
                m_iItemsPerRow = 1;
            }
            else if (pSingleRow)
            {
                m_iItemsPerRow = Cell.ToolSet.ItemCount;
            }
            else
            {
                // Integer division of width by item height gives whole cells per row, at least
                // one; a width of 95 with 40-pixel items gives 2.
                m_iItemsPerRow = Math.Max((int)pWidth / (int)Cell.ItemHeight, 1);
            }

            var itemsLeft = Cell.ToolSet.ItemCount;
            // The loop body runs at least once, so an empty tool set still adds one empty row.
            do
            {
                itemsLeft = LayoutRow(itemsLeft);
            } while (itemsLeft > 0);

            // Header height is added even when details mode is off and no header is drawn.
            float heightNeeded = Rows.Count * Cell.ItemHeight + Cell.HeaderHeight;

            return heightNeeded;
        }

        private int LayoutRow(int pItemsLeft)
        {
            var row = new ToolChestRow();

            // Rows are filled in order, so the next start index is rows already laid out times
            // items per row.
            var start = Rows.Count * m_iItemsPerRow;
            var count = Math.Min(start + m_iItemsPerRow, Cell.ToolSet.ItemCount);

            for (var i = start; i < count; i++)
            {
                row.AddItem(Cell.ToolSet[i]);
                pItemsLeft--;
            }

            Rows.Add(row);
            return pItemsLeft;
        }

        public ToolChestItem GetItemFromPoint(BBPointF pPoint)
        {
            // Details mode has one column, so the X position is ignored.
            var col = (Cell.DetailsMode) ? 0 : (int)(pPoint.X / Cell.ItemHeight);
            if (col >= m_iItemsPerRow)
            {
                return null; // User drag the mouse past the rightmost button. We don't want to activate it.
            }
            // The header height is taken off before dividing, matching the layout height that
            // always includes it.
            var row = (int) ((pPoint.Y - Cell.HeaderHeight) / Cell.ItemHeight);
            var index = (row * m_iItemsPerRow) + col;
            var item = Cell.ToolSet[index];
            if (item == null || !item.IsLoaded)
            {
                return null;
            }

            return item;
        }

        public int GetIndexFromPoint(BBPointF pPoint)
        {
            var col = (Cell.DetailsMode) ? 0 : (int)(pPoint.X / Cell.ItemHeight);
            var row = (int)((pPoint.Y - Cell.HeaderHeight) / Cell.ItemHeight);
            var index = (row * m_iItemsPerRow) + col;

            // if we are below the scroll area, scroll the rest.
            if (index > Cell.ToolSet.ItemCount)
                index = Cell.ToolSet.ItemCount;

            return index;
        }

        public void ToggleItem(BBPointF pPoint)
        {
            ToggleItem(GetItemFromPoint(pPoint));
        }

        public void ToggleItem(ToolChestItem pItem)
        {
            // Clicking the active tool turns it off and returns to the default interaction.
            if (pItem == Cell.ToolChest.ActiveItem)
            {
                Revu.Core.InputManagerInterface.SetDefaultInteraction();
                Cell.Refresh();
            }
            else
            {
                ActivateItem(pItem);
            }
        }
        
        public void ActivateItem(BBPointF pPoint)
        {
            ActivateItem(GetItemFromPoint(pPoint));
        }

        public void ActivateItem(ToolChestItem pItem)
        {
            // Without an open document that allows comments, the tool is still marked active but
            // the default interaction stays in place.
            var doc = Revu.Core.ActiveDocumentContext?.Document;
            if (doc != null && doc.DocSecurityFlags.CanComment)
            {
                Cell.ToolChest.SetInteraction(pItem);
            }
            else
            {
                Revu.Core.InputManagerInterface.SetDefaultInteraction();
            }
            // The active item is set after the interaction in both branches so the refresh
            // highlights it either way.
            Cell.ToolChest.ActiveItem = pItem;
            Cell.Refresh();
        }
    }
}
