/*
 * Shows a model property as an editable table, with columns from a TableAttribute on the property
 * and rows from the view model. The constructor builds a scroll view holding an NSTableView and
 * gives it a nested table source. The source reads the row count and cell text from the view model
 * cast to IPanelTableViewModel, and writes a cell's text back when editing of that cell ends. Load
 * reloads the table, and LayoutControls pins the scroll view inside Control.
 */
using AppKit;
using SelleTro.Attributes;
using Mirilix.Tabs.Properties;
using CoreGraphics;
using Foundation;
using System;
using System.Collections.Generic;
using System.Reflection;
using SelleTro.Framework;

namespace Mac.Common.Dock.Properties
{
    public class PanelTableControl : PanelControl
    {
        private NSScrollView m_oTableScroller;
        private NSTableView m_oCustomPropertiesTable;

        public PanelTableControl(IPanelControlSettings pSettings) : base(pSettings)
        {
            this.AddTable();
        }
        
        public override void Load()
        {
            if (m_oCustomPropertiesTable != null)
            {
                m_oCustomPropertiesTable.ReloadData();
            }
        }



        /// <summary>
        /// Holds the view model through a weak reference, so the table source does not keep it
        /// alive. If the target is gone or is not an IPanelTableViewModel, TableViewModel is null
        /// and GetRowCount returns 0.
        /// </summary>
        private class PanelTableControlDelegate : NSTableViewSource
        {
            private WeakReference<IPanelViewModel> m_oViewModel;
            private List<NSTextField> m_oCells;

            public PanelTableControlDelegate(IPanelViewModel pViewModel)
            {
                m_oViewModel = new WeakReference<IPanelViewModel>(pViewModel);
            }

            IPanelTableViewModel TableViewModel
            {
                get
                {
                    return m_oViewModel.GetTarget() as IPanelTableViewModel;
                }
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                // The cell list is restarted each time the table asks for the row count, which it
                // does on every reload.
                m_oCells = new List<NSTextField>();
                if (TableViewModel != null)
                {
                    return TableViewModel.GetRowCount();
                }
                return 0;
            }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                // Reuses a view registered under the column identifier when the table has one;
                // otherwise it creates a new borderless white text field.
                var cell = tableView.MakeView(tableColumn.Identifier.ToString(), this) as NSTextField;
                if (cell == null)
                {
                    cell = new NSTextField(CGRect.Empty);
                    cell.Alignment = NSTextAlignment.Justified;
                    cell.Bordered = false;
                    cell.BackgroundColor = NSColor.White;
                    cell.DrawsBackground = true;
                    // The handler captures this column and row and sends the column identifier,
                    // row index and current text to the view model.
                    cell.EditingEnded += (sender, e) =>
                        {
                            TableViewModel.SetCellValue(tableColumn.Identifier, (int)row, cell.StringValue);
                        };
                }
                m_oCells.Add(cell);
                // The text is set from the view model on every request, so reused and reloaded
                // cells show current values.
                cell.StringValue = TableViewModel.GetCellValue(tableColumn.Identifier, (int)row);
                return cell;
            }

        }

        public override void LayoutControls()
        {
            // Two calls on the same scroll view: the horizontal format, then the vertical one.
            // Each places the view flush at the leading or top edge of Control, with standard
            // spacing at the trailing or bottom edge.
            AddControlsToControlView(new NSString[] { new NSString("Table") }, new NSView[] { this.m_oTableScroller }, "|[Table]-|", this.Control);
            AddControlsToControlView(new NSString[] { new NSString("Table") }, new NSView[] { this.m_oTableScroller }, "V:|[Table]-|", this.Control);
        }

        private void AddTable()
        {
            m_oTableScroller = new NSScrollView();
            m_oTableScroller.HasHorizontalScroller = true;
            m_oTableScroller.HasVerticalScroller = true;
            m_oTableScroller.TranslatesAutoresizingMaskIntoConstraints = false;

            this.Control.AddSubview(this.m_oTableScroller);

            m_oCustomPropertiesTable = new NSTableView();
            m_oTableScroller.DocumentView = m_oCustomPropertiesTable;

            // EnclosingScrollView is m_oTableScroller, assigned as the document's container just
            // above.
            m_oCustomPropertiesTable.EnclosingScrollView.DrawsBackground = true;
            m_oCustomPropertiesTable.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable);
            m_oCustomPropertiesTable.Source = new PanelTableControlDelegate(ViewModel);
            m_oCustomPropertiesTable.RowHeight = 30f;
            m_oCustomPropertiesTable.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
            m_oCustomPropertiesTable.AllowsMultipleSelection = false;
            m_oCustomPropertiesTable.BackgroundColor = NSColor.White;
            m_oCustomPropertiesTable.AllowsColumnReordering = false;


            // Without a TableAttribute the table gets no columns.
            TableAttribute tableAttribute = PropertyInfo.GetCustomAttribute<TableAttribute>();
            if (tableAttribute != null)
            {
                foreach (string columnName in tableAttribute.Columns)
                {
                    // The raw column name is the identifier that the table source passes to the
                    // view model, while the header shows its localized text.
                    NSTableColumn col = new NSTableColumn(columnName);
                    var header = NSBundle.MainBundle.LocalizedString(columnName, string.Empty, string.Empty);
                    col.HeaderCell.Title = header;
                    col.Width = 120;
                    m_oCustomPropertiesTable.AddColumn(col);
                }
            }

            // Starting frame of 100 by 300 points, set before any layout constraints apply.
            this.Frame = new CGRect(0, 0, 100, 300);
        }

    }
}
