/*
 * Lets the user view, import, export, add, delete and reorder the application's tool sets in a two
 * column table. A nested table source reads straight from the tool chest's ToolSets list, so each
 * action changes that list and then reloads the table. Each row has a check box that controls
 * visibility and a column that shows the file path. Dropping a .btx file between rows imports it
 * if it is not already known and puts it at the drop position, and dragging a row writes its file
 * URL to the pasteboard so that the row can be moved the same way. Closing the dialog saves
 * preferences and reloads the tool chest tab.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Linq;
using AppKit;
using Mirilix.Apple.Resources;
using SelleTro.Framework;
using Foundation;
using Mac.Common.Application;
using ObjCRuntime;
using PlatformCommon.ToolChest;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common
{
    public class ManageToolSetsDialog : ManageTableDialog
    {
        public const string BTX_FILE = "BTXFILE";
        /// <summary>
        /// Identifier of the path column; GetViewForItem checks it to choose between a plain label
        /// and a check box cell.
        /// </summary>
        public const string PATH_COLUMN_ID = "Path";

        NSButton m_oImportButton;
        NSButton m_oExportButton;
        NSButton m_oAddButton;
        NSButton m_oModifyButton;
        NSButton m_oDeleteButton;

        /// <summary>
        /// The buttons must exist before RefreshButtons sets their enabled states, so AddButtons
        /// runs before anything else.
        /// </summary>
        public ManageToolSetsDialog() : base(Resources.StrManageToolSets)
        {
            AddButtons();
            SetUpTable();
            RefreshButtons();
        }

        void SetUpTable()
        {
            var lNameColumn = new NSTableColumn("Name");
            lNameColumn.HeaderCell.StringValue = Resources.StrName;
            lNameColumn.Width = 150;

            var lFileColumn = new NSTableColumn(PATH_COLUMN_ID);
            lFileColumn.HeaderCell.StringValue = Resources.StrPath;

            Table.TableView.AddColumn(lNameColumn);
            Table.TableView.AddColumn(lFileColumn);

            Table.TableView.Source = new ManageToolSetTableSource(this);

            var lDraggedTypes = new NSMutableArray();
            lDraggedTypes.Add(NSPasteboard.NSUrlType);
            // Registers the table for URL drags through the Objective-C selector, which lets
            // ValidateDrop and AcceptDrop receive dragged files.
            Table.TableView.PerformSelector(new Selector("registerForDraggedTypes:"), lDraggedTypes, 0);
        }

        void AddButtons()
        {
            List<NSButton> lButtons = new List<NSButton>();
            // Each selector name matches an [Export] name on an action method below.
            m_oImportButton = CreateButton(Resources.StrFeatureImport, new Selector("Import"));
            m_oExportButton = CreateButton(Resources.StrFeatureExport, new Selector("Export"));
            m_oAddButton = CreateButton(Resources.StrAdd, new Selector("Add"));
            m_oModifyButton = CreateButton(Resources.StrModify, new Selector("Modify"));
            m_oDeleteButton = CreateButton(Resources.StrDelete, new Selector("Delete"));

            lButtons.Add(m_oImportButton);
            lButtons.Add(m_oExportButton);
            lButtons.Add(m_oAddButton);
            lButtons.Add(m_oDeleteButton);

            this.SetButtons(lButtons);
        }

        protected override void DialogClosed()
        {
            // Preferences are saved first, then the tab registered as "Tool Chest" is reloaded.
            Redline.Core.PreferenceManager.Save();

            ToolChestTab lTab = Redline.Core.DockTabs["Tool Chest"] as ToolChestTab;
            lTab.Reload();
        }

        public void RefreshButtons()
        {
            // SelectedRow is -1 when nothing is selected. Export is disabled for the "Recent
            // Tools" entry, and Delete is disabled for that entry and for the set the tool chest
            // reports as My Tools.
            bool lItemSelected = Table.TableView.SelectedRow >= 0;
            bool lRecents = false;
            bool lMyTools = false;

            if (lItemSelected)
            {
                var lToolSet = GetSelectedToolset();
                // Comparing with true turns a null result from the null-conditional call into
                // false.
                lRecents = lToolSet?.FilePath.Equals("Recent Tools") == true;
                lMyTools = lToolSet != null && AApplicationMac.Core.ToolChest.IsMyTools(lToolSet);
            }

            m_oExportButton.Enabled = lItemSelected && !lRecents;
            m_oModifyButton.Enabled = lItemSelected;
            m_oDeleteButton.Enabled = lItemSelected && !lRecents && !lMyTools;
        }

        ToolSet GetSelectedToolset()
        {
            var lIndexOfSelectedRow = (int)Table.TableView.SelectedRow;
            // Returns null when nothing is selected (-1) or when the row is past the end of the
            // shared list.
            if(lIndexOfSelectedRow >= 0 && lIndexOfSelectedRow < AApplicationMac.Core.ToolChest.ToolSets.Count)
            {
                return AApplicationMac.Core.ToolChest.ToolSets[lIndexOfSelectedRow];
            }
            return null;
        }

        [Export("Import")]
        public void Import()
        {
            var lOpenPanel = MacUIControls.BBOpenPanel.OpenPanel;
            lOpenPanel.AllowedFileTypes = new[] { "btx" };
            lOpenPanel.RunModal();
            
            // The import runs only when the panel has a URL, but the table is reloaded in either
            // case.
            if (lOpenPanel.Url != null)
            {
                AApplicationMac.Core.ToolChest.ImportBTXFile(lOpenPanel.Url.Path);
            }

            Table.TableView.ReloadData();
        }

        [Export("Export")]
        public void Export()
        {
            var lToolset = GetSelectedToolset();
            if(lToolset != null)
            {
                var lSavePanel = MacUIControls.BBSavePanel.SavePanel;
                lSavePanel.AllowedFileTypes = new[] { "btx" };
                lSavePanel.NameFieldStringValue = lToolset.Title;
                // A result of 1 is the OK response; the suggested file name is the tool set's
                // title.
                if (lSavePanel.RunModal() == 1)
                {
                    lToolset.Export(lSavePanel.Url.Path);
                }
            }
        }

        [Export("Add")]
        public void Add()
        {
            var lAddDialog = new AddToolSetDialog();
            lAddDialog.RunModal();
            // The table is reloaded after the add dialog closes, whatever its result, so a newly
            // created set shows up.
            Table.TableView.ReloadData();
        }

        [Export("Modify")]
        public void Modify()
        {

        }

        [Export("Delete")]
        public void Delete()
        {
            ToolSet lToolset = GetSelectedToolset();
            if(lToolset != null)
            {
                AApplicationMac.Core.ToolChest.DeleteToolSet(lToolset);
                Table.TableView.ReloadData();
            }
        }

        /// <summary>
        /// Table source whose row indexes are indexes into the tool chest's shared ToolSets list;
        /// it holds the dialog only through a weak reference.
        /// </summary>
        class ManageToolSetTableSource : NSTableViewSource
        {
            WeakReference<ManageToolSetsDialog> m_oDialog;

            public ManageToolSetTableSource(ManageToolSetsDialog pDialog)
            {
                m_oDialog = new WeakReference<ManageToolSetsDialog>(pDialog);
            }

            /// <summary>
            /// This returns the tool chest's own list, so inserting or removing items here reorders
            /// the tool chest itself.
            /// </summary>
            List<ToolSet> ToolSets
            {
                get
                {
                    return AApplicationMac.Core.ToolChest.ToolSets;
                }
            }

            ManageToolSetsDialog Dialog
            {
                get
                {
                    return m_oDialog.GetTarget();
                }
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                return ToolSets.Count;
            }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                // Rows past the end of the list get no view, which covers a list that shrank
                // before the table was reloaded.
                if(row >= ToolSets.Count)
                {
                    return null;
                }

                var lToolSet = ToolSets[(int)row];

                if (tableColumn.Identifier.Equals(PATH_COLUMN_ID))
                {
                    return new MacUIControls.BBLabel(lToolSet.FilePath);
                }

                // Every column except the path column gets a check box titled with the set,
                // checked when the set is not hidden; toggling it flips Hidden and tells the tool
                // chest that visibility changed.
                return new CheckmarkTableCellView(lToolSet.Title, !lToolSet.Hidden, (pSender, pEvent) =>
                {
                    lToolSet.Hidden = !lToolSet.Hidden;
                    AApplicationMac.Core.ToolChest.SetVisibleChanged();
                });
            }

            public override void SelectionDidChange(NSNotification notification)
            {
                Dialog.RefreshButtons();
            }

            public override bool AcceptDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
            {
                // A set already known by its file name is only moved to the drop row. An unknown
                // file is imported first, looked up again and then placed, and the whole table
                // reloads because a row was added.
                var lFileURL = NSUrl.FromPasteboard(info.DraggingPasteboard);
                if (lFileURL != null)
                {
                    var lToolset = AApplicationMac.Core.ToolChest.FindToolSetByFileName(lFileURL.Path);
                    // The old index is taken before any import or reorder, because ReorderToolSet
                    // changes the positions in the list.
                    var lOldRow = ToolSets.IndexOf(lToolset);
                    var lReload = false;
                    
                    if(lToolset == null)
                    {
                        AApplicationMac.Core.ToolChest.ImportBTXFile(lFileURL.Path);
                        lReload = true;
                    }

                    lToolset = AApplicationMac.Core.ToolChest.FindToolSetByFileName(lFileURL.Path);
                    var lNewRow = ReorderToolSet(lToolset as ToolSet, (int)row);
                    
                    if(lReload)
                    {
                        tableView.ReloadData();
                    }
                    else
                    {
                        tableView.MoveRow(lOldRow, lNewRow);
                    }

                    return true;
                }

                return false;
            }

            private int ReorderToolSet(ToolSet pToolset, int pRow)
            {
                if (pToolset != null)
                {
                    int lOldRow = ToolSets.IndexOf(pToolset);
                    // The drop row counts positions before removal. Moving row 1 to drop row 4
                    // gives 3, so after the removal the set lands just before the set that was at
                    // row 4. Moving row 4 to drop row 1 gives 1.
                    int lAdjustedRow = lOldRow < pRow ? pRow - 1 : pRow;

                    ToolSets.Remove(pToolset);
                    // A drop after the last row leaves the index equal to the shortened count, so
                    // the set is appended.
                    if (lAdjustedRow >= ToolSets.Count)
                    {
                        ToolSets.Add(pToolset);
                    }
                    else
                    {
                        ToolSets.Insert(lAdjustedRow, pToolset);
                    }

                    return lAdjustedRow;
                }

                // -1 is returned when no set was found.
                return -1;
            }

            public override NSDragOperation ValidateDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
            {
                var lFileURL = NSUrl.FromPasteboard(info.DraggingPasteboard);
                // Only drops between rows are accepted. A path whose extension is .btx in any
                // letter case, or a file named exactly "Recent Tools", allows a move; anything
                // else is refused.
                if (dropOperation != NSTableViewDropOperation.On && lFileURL != null)
                {
                    var lExtension = Path.GetExtension(lFileURL.Path);
                    var lFilename = Path.GetFileName(lFileURL.Path);

                    if (lExtension.ToLower().Equals(".btx") || lFilename.Equals("Recent Tools"))
                    {
                        return NSDragOperation.Move;
                    }
                }

                return NSDragOperation.None;
            }

            public override bool WriteRows(NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard)
            {
                // Only the first selected row is written; its full path goes on the pasteboard as
                // a file URL, which AcceptDrop then matches by file name.
                var lSelectedRow = (int)rowIndexes.FirstIndex;
                var lToolset = ToolSets[lSelectedRow];

                pboard.DeclareTypes(new[] { (string)NSPasteboard.NSUrlType }, null);
                NSUrl.FromFilename(lToolset.FullPath).WriteToPasteboard(pboard);

                return true;
            }
        }
    }
}
