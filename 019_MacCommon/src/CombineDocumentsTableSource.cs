/*
 * Feeds the document table of CombineDocumentsDialog from the dialog's view model and lets the
 * user reorder files by dragging. Rows map one-to-one to ViewModel.DocumentList, and each pages
 * cell is built from ViewModel.PageRangeMap. A drag is a sequence of calls: WriteRows puts a
 * marker on the pasteboard, DraggingSessionWillBegin records the dragged row, ValidateDrop allows
 * only drops between rows, and AcceptDrop moves the document in both the list and the table. The
 * dialog is held weakly, and every member reaches it through that reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Mirilix.Apple.Resources;
using SelleTro.Framework;
using CoreGraphics;
using Foundation;
using MacUIControls;
using PlatformCommon;
using Mac.Common.User;

namespace Mac.Common
{
    public class CombineDocumentsTableSource : NSTableViewSource
    {
        WeakReference<CombineDocumentsDialog> _dialog;
        /// <summary>
        /// Index of the row being dragged, set when a drag starts and cleared after a successful
        /// drop; null means no drag is recorded.
        /// </summary>
        int? _draggingRow;

		public CombineDocumentsTableSource(CombineDocumentsDialog pDialog)
        {
            _dialog = new WeakReference<CombineDocumentsDialog>(pDialog);
        }

        #region Properties

        internal CombineDocumentsViewModel ViewModel { get { return _dialog.GetTarget().ViewModel; } }

        #endregion

        /// <summary>
        /// Both row buttons act on the selection, so they are enabled exactly when at least one row
        /// is selected.
        /// </summary>
        public override void SelectionDidChange(NSNotification notification)
        {
            NSTableView tableView = notification.Object as NSTableView;
            _dialog.GetTarget().RemoveButton.Enabled = tableView.SelectedRowCount != 0;
            _dialog.GetTarget().ModifyButton.Enabled = tableView.SelectedRowCount != 0;
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return ViewModel.DocumentList.Count;
        }


        /// <summary>
        /// With no saved page list the pages cell combines the StrAll and StrOf resources with the
        /// page count. Otherwise the saved 0-based indices are sorted, deduplicated and shifted to
        /// 1-based before formatting, so a saved {3, 1} on a 10-page file shows the range for pages
        /// 2 and 4 followed by StrOf and 10. Any column other than path or file name gets the pages
        /// text.
        /// </summary>
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var doc = ViewModel.DocumentList[(int)row];
            var filename = System.IO.Path.GetFileName(doc.FileName);
            var folder = System.IO.Path.GetDirectoryName(doc.FullFileName);
            List<int> savedPages;
            ViewModel.PageRangeMap.TryGetValue(doc, out savedPages);
            string pageRange = Resources.StrAll + " " + Resources.StrOf + " " + doc.DocCatalog.Pages.Count;
            if (savedPages != null && savedPages.Count > 0)
            {
                PlatformCommonUtilities.SortAndRemoveDups(ref savedPages);
                for (int i = 0; i < savedPages.Count; i++)
                {
                    savedPages[i]++; // since we expect the UI to show 1-Based index.
                }
                pageRange = PlatformCommonUtilities.GetPageRangeFromList(savedPages) + " " + Resources.StrOf + " " + doc.DocCatalog.Pages.Count;
            }
			if (tableColumn.Identifier.Equals(CombineDocumentsDialog.PATH_COLUMN_ID))
            {                
                return new BBLabelWithTooltip(folder);
            }
            
            if (tableColumn.Identifier.Equals(CombineDocumentsDialog.FILE_COLUMN_ID))
            {
                return new BBLabelWithTooltip(filename);
            }

            // This column must be the one with pages
            return new BBLabel(pageRange);            
        }

        
        /// <summary>
        /// Moves a row by first inserting a copy and then removing the original, whose index shifts
        /// when the insert lands above it. With [A, B, C], dragging row 2 to drop row 0 gives [C,
        /// A, B, C]; the original is now at index 3 and is removed, leaving [C, A, B]. Dragging row
        /// 0 to drop row 3 appends A and removes index 0, giving [B, C, A].
        /// </summary>
        public override bool AcceptDrop(NSTableView tableView, NSDraggingInfo info, nint dropRow, NSTableViewDropOperation dropOperation)
        {
            if (ViewModel.DocumentList.Count <= 1 || (_draggingRow == null || _draggingRow >= ViewModel.DocumentList.Count))
            {
                return false;
            }
            int draggingRow;
            draggingRow = (int)_draggingRow;
            var doc = ViewModel.DocumentList[draggingRow];
            if (dropRow < 0)
            {
                ViewModel.DocumentList.Insert(0, doc);
            }
            else if (dropRow >= ViewModel.DocumentList.Count)
            {
                ViewModel.DocumentList.Add(doc);
            }
            else
            {
                ViewModel.DocumentList.Insert((int)dropRow, doc);
            }

            // When moving down, the table's target index is one less, because taking out the
            // source row shifts the rows below it up: dragging row 0 to drop row 3 moves the table
            // row to index 2.
            nint rowToSet = (nint)draggingRow > dropRow ? dropRow : dropRow - 1;
            tableView.MoveRow(draggingRow, rowToSet);
            if ((nint)draggingRow > dropRow)
            {
                draggingRow++; // since we inserted an additional page above
            }

            ViewModel.DocumentList.RemoveAt(draggingRow);
            _draggingRow = null;
            return true;
        }

        /// <summary>
        /// Only drops between rows are accepted; a drop onto a row is refused.
        /// </summary>
        public override NSDragOperation ValidateDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
        {
            if (dropOperation == NSTableViewDropOperation.On)
            {
                return NSDragOperation.None;
            }
            return NSDragOperation.Move;
        }


        public override void DraggingSessionWillBegin(NSTableView tableView, NSDraggingSession draggingSession, CGPoint willBeginAtScreenPoint, NSIndexSet rowIndexes)
        {
            // Only the first dragged row is recorded, so each drop moves a single document.
            _draggingRow = (int)rowIndexes.ElementAt(0);
        }


        /// <summary>
        /// The pasteboard carries only an empty marker under DragID; the dragged row travels in
        /// _draggingRow instead. With one document or none there is nothing to reorder, so the drag
        /// is not started.
        /// </summary>
        public override bool WriteRows(NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard)
        {
            if (ViewModel.DocumentList.Count <= 1)
            {
                return false;
            }
            pboard.SetDataForType(new NSData(), CombineDocumentsDialog.DragID);
            return true;
        }
    }


}
