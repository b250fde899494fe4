/*
 * Places a list of views in a grid relative to a reference view by adding Auto Layout constraints
 * through ConstraintUtilities. The caller builds the designer with the views, their sizes and the
 * row count, adjusts the spacing properties, then calls LayoutColumns, which adds the width,
 * height and position constraints for every view.
 */
using MacUIControls;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Foundation;
using AppKit;


namespace Mac.Common.Constraints
{
    /// <summary>
    /// Layout the control in order with a fixed number of rows and fixed offset.
    /// In the order eg.
    ///     O O O
    ///     O O O
    ///     O O O
    ///     Set row count to 3.
    /// </summary>
    public class TableLayoutDesigner
    {
        /// <summary>
        /// Spacing defaults to 30-point rows, 50-point columns and 10-point offsets; callers set
        /// their own values before calling LayoutColumns.
        /// </summary>
        public TableLayoutDesigner(NSView pContainer, NSView pReferenceView, List<NSView> pViews, List<BBSize> pSizes, int pRowCount)
        {
            ContainingView = pContainer;
            ReferenceView = pReferenceView;
            ColumnCount = 2;
            Views = pViews;
            Sizes = pSizes;
            RowHeight = 30;
            ColumnWidth = 50;
            OffsetX = 10;
            OffsetY = 10;
            RowCount = pRowCount;
           
        }

        #region Read-Write Properties

        public NSView ContainingView { get; set; }

        public NSView ReferenceView { get; set; }

        public int ColumnCount { get; set; }

        public List<NSView> Views { get; set; }

        /// <summary>
        /// Matched to Views by index, so it must hold at least as many entries as there are views.
        /// </summary>
        public List<BBSize> Sizes { get; set; }

        /// <summary>
        /// Number of views per column before filling the next column; it must not be zero, because
        /// LayoutColumns divides by it.
        /// </summary>
        public int RowCount { get; set; }

        public int RowHeight { get; set; }

        public int ColumnWidth { get; set; }

        public int OffsetX { get; set; }

        public int OffsetY { get; set; }

        #endregion

        /// <summary>
        /// Creates columns in order. 
        /// </summary>
        public void LayoutColumns()
        {
            int column = 0;
            int row = 0;
            for (int i = 0; i < Views.Count; i++)
            {                
                // Fills column by column: with RowCount 3, index 4 lands in column 1, row 1, at
                // OffsetX + ColumnWidth across and OffsetY + RowHeight down from the reference
                // view.
                column = i / RowCount;
                row = i % RowCount;
                
                ConstraintUtilities.SetComponentWidth(ContainingView, Views[i],
                    Sizes[i].Width);
                ConstraintUtilities.SetComponentHeight(ContainingView, Views[i],
                    Sizes[i].Height);
                ConstraintUtilities.SetPositionBelowReference(ContainingView, ReferenceView, Views[i],
                    OffsetY + row * RowHeight);
                ConstraintUtilities.SetPositionFromLeft(ContainingView, Views[i],
                    OffsetX + column * ColumnWidth);
            }
        }
    }
}
