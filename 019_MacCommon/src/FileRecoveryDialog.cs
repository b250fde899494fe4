/*
 * Shows the documents found for recovery in a three-column table and lets the user set each one's
 * status before confirming. The constructor first records every document's starting status in list
 * order. It then builds the Recover, Later and Remove buttons, installs the table source and syncs
 * the button states. Each button acts on the selected row and then re-syncs through
 * RefreshButtons, which the table source also calls on every selection change. Confirming hands
 * the whole list to the recovery manager, unless the manager reports that duplicate documents are
 * selected.
 */
using System;
using System.Collections.Generic;
using Foundation;
using ObjCRuntime;

using AppKit;
using Mirilix.Framework.Support.Undo.Recovery;
using SelleTro.Framework;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.IO;
using Mirilix.Apple.Resources;
using Mirilix.Framework.User;
using Mirilix.PDF;
using static Mirilix.Framework.Redline;
using CoreGraphics;
using CoreAnimation;
using Mac.Common.Application;

namespace Mac.Common
{
	public class FileRecoveryDialog : ManageTableDialog
	{
        /// <summary>
        /// These strings are the column identifiers, and the table source compares against them to
        /// choose each cell's text.
        /// </summary>
        public const string FILE_COLUMN_ID = "File Name";
        public const string PATH_COLUMN_ID = "Path";
        public const string STATUS_COLUMN_ID = "Status";

		public FileRecoveryDialog(List<RecoverDocument> pRecoveryDocs) : base(Mirilix.Apple.Resources.Resources.StrRecoverUnsavedChanges)
		{
            RecoveryDocs = pRecoveryDocs;
            // Index i of this list holds the status RecoveryDocs[i] had on entry, so Recover can
            // restore a row's status from its row number.
            m_oOriginalRecoverDocs = new List<RecoverDocument.RecoverDocumentStatus>();
            foreach (RecoverDocument recoverDoc in pRecoveryDocs)
            {
                m_oOriginalRecoverDocs.Add(recoverDoc.Status);
            }

            // Buttons must be created before RefreshButtons runs, because it sets Enabled on all
            // three of them.
            AddButtons();
            SetUpTable();
            RefreshButtons();
		}

        private NSButton RecoverButton
        {
            get; set;
        }

        private NSButton LaterButton
        {
            get; set;
        }

        private NSButton RemoveButton
        {
            get; set;
        }

        private List<RecoverDocument> RecoveryDocs
        {
            get; set;
        }

        private List<RecoverDocument.RecoverDocumentStatus> m_oOriginalRecoverDocs;

        private void AddButtons()
        {
            List<NSButton> oButtons = new List<NSButton>();

            // The selector names must match the Export attributes on the handler methods below, or
            // clicks will not reach those methods.
            RecoverButton = CreateButton(Mirilix.Apple.Resources.Resources.StrRecover, new Selector("Recover"));
            LaterButton = CreateButton(Mirilix.Apple.Resources.Resources.StrLater, new Selector("Later"));
            RemoveButton = CreateButton(Mirilix.Apple.Resources.Resources.StrRemove, new Selector("Remove"));

            oButtons.Add(RecoverButton);
            oButtons.Add(LaterButton);
            oButtons.Add(RemoveButton);
            SetButtons(oButtons);
        }

		protected override bool HasCancelButton
		{
			get { return true; }
		}

		public override void OkPressed()
		{
			// If duplicates are selected, an error is shown and the dialog stays open without
			// recovering anything.
			if (Common.Application.AApplicationMac.Core.Undo.RecoveryManager.DuplicateFoundDocumentsSelected(RecoveryDocs))
			{
				Common.Application.AApplicationMac.Core.ShowErrorAlert(Mirilix.Apple.Resources.Resources.StrRecoveryErrorTitle, Mirilix.Apple.Resources.Resources.StrRecoveryErrorMessage);									
				return;
			}

            Common.Application.AApplicationMac.Core.Undo.RecoveryManager.RecoverDocuments(RecoveryDocs);
			Close();
		}

        [Export("Recover")]
        private void RecoverPressed()
        {
            if (SelectedRecoverDoc != null)
            {
                // Recover does not set a fixed status; it restores the status this row had when
                // the dialog opened, looked up by the same row index.
                SelectedRecoverDoc.Status = m_oOriginalRecoverDocs[(int)Table.TableView.SelectedRow];
                Table.TableView.ReloadData();
                RefreshButtons();
            }
        }

        [Export("Later")]
        private void LaterPressed()
        {
            if (SelectedRecoverDoc != null)
            {
                SelectedRecoverDoc.Status = RecoverDocument.RecoverDocumentStatus.Later;
                Table.TableView.ReloadData();
                RefreshButtons();
            }
        }

        [Export("Remove")]
        private void RemovePressed()
        {
            if (SelectedRecoverDoc != null)
            {
                SelectedRecoverDoc.Status = RecoverDocument.RecoverDocumentStatus.Remove;
                Table.TableView.ReloadData();
                RefreshButtons();
            }
        }

        private RecoverDocument SelectedRecoverDoc
        {
            get
            {
                // SelectedRow is -1 when nothing is selected, and the count check stops an
                // out-of-range row from indexing the list; either case yields null.
                if (Table.TableView.SelectedRow >= 0 && RecoveryDocs.Count > Table.TableView.SelectedRow)
                    return RecoveryDocs[(int)Table.TableView.SelectedRow];

                return null;
            }
        }

        private void SetUpTable()
        {
            NSTableColumn fileNameColumn = new NSTableColumn(FILE_COLUMN_ID);
            fileNameColumn.HeaderCell.StringValue = Mirilix.Apple.Resources.Resources.StrFilename;
            fileNameColumn.Width = 150;
            NSTableColumn pathColumn = new NSTableColumn(PATH_COLUMN_ID);
            pathColumn.HeaderCell.StringValue = Mirilix.Apple.Resources.Resources.StrPath;
            pathColumn.Width = 300;
            NSTableColumn statusColumn = new NSTableColumn(STATUS_COLUMN_ID);
            statusColumn.HeaderCell.StringValue = Mirilix.Apple.Resources.Resources.StrStatus;

            Table.TableView.AddColumn(fileNameColumn);
            Table.TableView.AddColumn(pathColumn);
            Table.TableView.AddColumn(statusColumn);
            Table.TableView.Source = new RecoveryTableSource(this);
        }        

        public void RefreshButtons()
        {
            // With no selection, all three buttons are disabled.
            if (SelectedRecoverDoc == null)
            {
                RecoverButton.Enabled   = false;
                LaterButton.Enabled     = false;
                RemoveButton.Enabled    = false;
                return;
            }
            

            // A row is editable unless its status is Recovered or Opened. Recover is enabled only
            // for editable rows, and Later and Remove only for rows that are not editable.
            var bEditable = (SelectedRecoverDoc.Status != RecoverDocument.RecoverDocumentStatus.Recovered &&
                              SelectedRecoverDoc.Status != RecoverDocument.RecoverDocumentStatus.Opened);

            RecoverButton.Enabled   = bEditable;
            LaterButton.Enabled     = !bEditable && (SelectedRecoverDoc.Status != RecoverDocument.RecoverDocumentStatus.Later);
            RemoveButton.Enabled    = !bEditable && (SelectedRecoverDoc.Status != RecoverDocument.RecoverDocumentStatus.Remove);
        }

        private class RecoveryTableSource : NSTableViewSource
        {
            public RecoveryTableSource(FileRecoveryDialog pDialog)
            {
                // The source holds the dialog only weakly, so it does not by itself keep the
                // dialog alive; Dialog reads the target back on every call.
                m_oDialog = new WeakReference<FileRecoveryDialog>(pDialog);
            }

            public FileRecoveryDialog Dialog
            {
                get { return m_oDialog.GetTarget(); }
            }

            private WeakReference<FileRecoveryDialog> m_oDialog;

            public override nint GetRowCount(NSTableView tableView)
            {
                return Dialog.RecoveryDocs.Count;
            }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                RecoverDocument oDocument   = Dialog.RecoveryDocs[(int)row];
                var sFile                   = string.Empty;
                var sPath                   = string.Empty;

                // New documents carry a five-character "<new>" prefix, which is stripped before
                // the name is taken, and the path column shows "new". For example,
                // "<new>/tmp/Untitled.pdf" shows the file "Untitled.pdf" with the path "new".
                if (oDocument.FileName.StartsWith("<new>"))
                {
                    sPath = "new";

                    sFile = Path.GetFileName(oDocument.FileName.Substring(5));
                }
                else
                {
                    // Saved documents are split into directory and name, so "/Users/me/plan.pdf"
                    // gives "/Users/me" and "plan.pdf".
                    sPath = Path.GetDirectoryName(oDocument.FileName);
                    sFile = Path.GetFileName(oDocument.FileName);
                }
                    
                if (tableColumn.Identifier.Equals(FILE_COLUMN_ID))
                    return new MacUIControls.BBLabel(sFile);

                if (tableColumn.Identifier.Equals(PATH_COLUMN_ID))
                    return new MacUIControls.BBLabel(sPath);

                // Any column other than file name and path shows the document's status text.
                return new MacUIControls.BBLabel(oDocument.StatusString);
            }

            public override void SelectionDidChange(NSNotification notification)
            {
                // Keeps the button states in step with the newly selected row.
                Dialog.RefreshButtons();
            }
        }
	}
}
