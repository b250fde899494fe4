/*
 * Shows a file's revision history in a six-column table inside a panel and sends user actions to a
 * FileRevisionHistoryViewModel. The nested table source reads rows from the view model's
 * RevisionHistory list and writes the clicked row back as SelectedVersion. The dialog listens to
 * PropertyChanged to reload the table or clear its selection. The Open and Restore buttons run the
 * view model's commands through Objective-C selectors and then bring the affected document's tab
 * to the front. The enabled state of both buttons follows the commands' CanExecuteChanged events,
 * and every subscription is removed when the dialog closes.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;

using MacUIControls;

using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Studio.API.Model;
using Mirilix.MacCommon.Properties;

using Mac.Common.Application;
using Mac.Common.Windows.View;
using System.ComponentModel;

namespace Mac.Common
{
    public class FileRevisionHistoryDialog : BBPanel
    {
        #region Constructor
        public FileRevisionHistoryDialog( FileRevisionHistoryViewModel pViewModel )
            : base( Resources.StrRevisionHistory )
        {
            // ViewModel must be assigned before SetupUI, because LayoutTable passes it to the
            // table source; swapping the two would give the source a null view model.
            ViewModel = pViewModel;

            SetupUI();

            // Handlers are attached only after SetupUI has created the table and both buttons that
            // they update; DialogClosed detaches the same three.
            ViewModel.PropertyChanged += HandlePropertyChanged;
            ViewModel.OpenRevisionCommand.CanExecuteChanged += HandleOpenRevisionCanExecuteChanged;
            ViewModel.RestoreVersionCommand.CanExecuteChanged += HandleRestoreVersionCanExecuteChanged;
        }
        #endregion

        #region Properties
        private FileRevisionHistoryViewModel ViewModel { get; set; }

        public TableWithButtons RevisionListTable { get; private set; }

        public NSButton OpenRevisionButton { get; private set; }

        public NSButton RestoreVersionButton { get; private set; }

        /// <summary>
        /// Fixed panel width in points; the column widths set in LayoutTable add up to 550, which
        /// is less than this.
        /// </summary>
        protected override int Width { 
            get {
                return 700;
            }
        }
        #endregion

        #region UI Setup
       
        private void SetupUI()
        {
            // The base panel's OK button is reused as the close button by changing its title.
            OKButton.Title = Resources.Close;

            RevisionListTable = new TableWithButtons();
            // Long cell text is cut off with an ellipsis at the end instead of wrapping.
            RevisionListTable.TableView.LineBreakMode = NSLineBreakMode.TruncatingTail;
            LayoutTable();

            RevisionListTable.TranslatesAutoresizingMaskIntoConstraints = false;

            AddSection(RevisionListTable, Resources.StrRevisionHistory, TitleField, 350, null, false);
        }

        private void LayoutTable()
        {
            // Column identifiers are the keys GetViewForItem switches on, so renaming one here
            // without its matching case leaves that column showing an empty label.
            NSTableColumn statusColumn = new NSTableColumn("Status");
            statusColumn.HeaderCell.StringValue = string.Empty;
            statusColumn.Width = 20;

            NSTableColumn revisionColumn = new NSTableColumn("RevisionNumber");
            revisionColumn.HeaderCell.StringValue = "#";
            revisionColumn.Width = 30;

            NSTableColumn dateCol = new NSTableColumn("Date");
            dateCol.HeaderCell.StringValue = Resources.Date;
            dateCol.Width = 150;

            NSTableColumn operationCol = new NSTableColumn("Operation");
            operationCol.HeaderCell.StringValue = Resources.Operation;
            operationCol.Width = 100;

            NSTableColumn emailCol = new NSTableColumn("Email");
            emailCol.HeaderCell.StringValue = Resources.StrEmail;
            emailCol.Width = 150;

            NSTableColumn commentCol = new NSTableColumn("Comment");
            commentCol.HeaderCell.StringValue = Resources.StrComment;
            commentCol.Width = 100;

            RevisionListTable.TableView.AddColumn(statusColumn);
            RevisionListTable.TableView.AddColumn(revisionColumn);
            RevisionListTable.TableView.AddColumn(dateCol);
            RevisionListTable.TableView.AddColumn(operationCol);
            RevisionListTable.TableView.AddColumn(emailCol);
            RevisionListTable.TableView.AddColumn(commentCol);
            // The source reads rows from the view model on every request and caches nothing, so
            // ReloadData is what makes list changes visible.
            RevisionListTable.TableView.Source = new RevisionTableSource(ViewModel);

            var buttons = new List<NSButton>();

            // The selector names must match the Export attributes on OpenRevision and
            // RestoreVersion, or a click reaches no method.
            OpenRevisionButton = CreateButton(Resources.OpenRevision, new ObjCRuntime.Selector("OpenRevision"));
            RestoreVersionButton = CreateButton(Resources.RestoreRevision, new ObjCRuntime.Selector("RestoreVersion"));

            // Both buttons stay disabled until the matching command raises CanExecuteChanged;
            // CanExecute is not queried at construction.
            OpenRevisionButton.Enabled = false;
            RestoreVersionButton.Enabled = false;

            buttons.Add(OpenRevisionButton);
            buttons.Add(RestoreVersionButton);

            RevisionListTable.SetButtons(buttons);
        }
        #endregion

        #region Events
        private void HandlePropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Only these two property names are handled; any other notification is ignored.
            switch( e.PropertyName ) {
                case "RevisionHistory":
                    RevisionListTable.TableView.ReloadData();
                    break;
                case "SelectedVersion":
                    // A null selection coming from the view model clears the table highlight; a
                    // non-null value is not pushed back into the table.
                    if( ViewModel.SelectedVersion == null ) { 
                        RevisionListTable.TableView.DeselectAll( null );
                    }
                    break;
            }
        }

        /// <summary>
        /// Action target for the Open button: runs the command with a null parameter, then
        /// activates the tab of the opened file.
        /// </summary>
        [Export("OpenRevision")]
        private void OpenRevision()
        {
            ViewModel.OpenRevisionCommand.Execute( null );
            SelectActiveTab();
        }

        /// <summary>
        /// Action target for the Restore button, with the same flow as OpenRevision.
        /// </summary>
        [Export("RestoreVersion")]
        private void RestoreVersion()
        {
            ViewModel.RestoreVersionCommand.Execute( null );
            SelectActiveTab();
        }

        /// <summary>
        /// Finds the document tab by the current node's working-copy path and makes it active; when
        /// there is no working-copy path, or no tab for it, the active tab is left as it was.
        /// </summary>
        private void SelectActiveTab()
        {
            var tabView = AApplicationMac.Core.ActiveViewManager.DocumentTabs;

            //Make sure to make the tab for the newly opened file the active tab
            if( ViewModel.CurrentNode.ProjectFile.GetWorkingCopyPath() != null ) {
                var tab = tabView.GetTabForPath( ViewModel.CurrentNode.WorkingCopyPath );

                if( tab != null ) {
                    AApplicationMac.Core.ActiveViewManager.ActiveTab = tab;
                }
            }
        }

        private void HandleOpenRevisionCanExecuteChanged( object sender, EventArgs e )
        {
            // CanExecute is asked again each time the event fires, so the button matches the
            // command's state right after the change.
            OpenRevisionButton.Enabled = ViewModel.OpenRevisionCommand.CanExecute( null );
        }

        private void HandleRestoreVersionCanExecuteChanged( object sender, EventArgs e )
        {
            RestoreVersionButton.Enabled = ViewModel.RestoreVersionCommand.CanExecute( null );
        }
        #endregion

        #region Cleanup
        protected override void DialogClosed()
        {
            // Base cleanup runs first, and then the three handlers are detached so the view model
            // no longer references this closed panel.
            base.DialogClosed();

            ViewModel.PropertyChanged -= HandlePropertyChanged;
            ViewModel.OpenRevisionCommand.CanExecuteChanged -= HandleOpenRevisionCanExecuteChanged;
            ViewModel.RestoreVersionCommand.CanExecuteChanged -= HandleRestoreVersionCanExecuteChanged;
        }
        #endregion

        #region Table Delegate Classes
        /// <summary>
        /// Supplies row count and cell views for the revision table and copies the user's row
        /// selection into the view model.
        /// </summary>
        private class RevisionTableSource : NSTableViewSource
        {
            #region Constructor/Properties
            public RevisionTableSource( FileRevisionHistoryViewModel pViewModel )
            {
                ViewModel = pViewModel;
            }

            private FileRevisionHistoryViewModel ViewModel { get; set; }
            #endregion

            #region Methods
            public override NSView GetViewForItem( NSTableView tableView, NSTableColumn tableColumn, nint row )
            {
                // row indexes RevisionHistory, whose Count is what GetRowCount reports.
                var revision = ViewModel.RevisionHistory[ (int)row ];
                // A new label is built for every cell request; no views are reused.
                var label = new BBLabel( string.Empty );

                // The row equal (by ==) to NewestVersionOnServer is drawn in bold in every text
                // column; the Status column returns an image view, so the bold label is unused
                // there.
                if( revision == ViewModel.NewestVersionOnServer ) {
                    label.Font = NSFont.BoldSystemFontOfSize( label.Font.PointSize );
                }

                switch( tableColumn.Identifier ) {
                    case "Status":
                        string img = null;

                        // Revision number 0 is handled specially in three columns: checked-file
                        // icon here, a blank number, and the pending text under Operation.
                        if( revision.RevisionNumber == 0 ) {
                            img = ResourcesMac.CheckedFileIcon;
                        }
                        else { 
                            img = ResourcesMac.RevisionHistoryIcon;
                        }

                        return new NSImageView { Image = ImageUtilities.GetImage( img ) };
                    case "RevisionNumber":
                        // Example: revision 5 shows "5", and revision 0 shows an empty cell.
                        label.StringValue = (revision.RevisionNumber == 0) ? string.Empty : revision.RevisionNumber.ToString();
                        break;
                    case "Date":
                        // Converted to local time, then formatted with the current culture's
                        // default date-time pattern.
                        label.StringValue = (revision.Timestamp).ToLocalTime().ToString();
                        break;
                    case "Operation":

                        if( revision.RevisionNumber == 0 ) {
                            label.StringValue = Resources.StrPending;
                        }
                        else { 
                            // Any operation type other than these four leaves the label empty.
                            switch( revision.OperationType ) {
                                case RESTProjectItemOperationType.Add:
                                    label.StringValue = Resources.Added;
                                    break;
                                case RESTProjectItemOperationType.Checkin:
                                    label.StringValue = Resources.CheckedIn;
                                    break;
                                case RESTProjectItemOperationType.Copy:
                                    label.StringValue = Resources.Copy;
                                    break;
                                case RESTProjectItemOperationType.Move:
                                    label.StringValue = Resources.Move;
                                    break;
                            }
                        }

                        break;
                    case "Email":
                        label.StringValue = revision.UserEmail;
                        break;
                    case "Comment":
                        // A null comment is shown as an empty cell.
                        string commentString = revision.Comment ?? string.Empty;

                        //We don't want new lines here
                        commentString = System.Text.RegularExpressions.Regex.Replace( commentString, @"\r\n?|\n", " " );

                        // The regex above turns each CRLF, lone CR or lone LF into one space, so
                        // "fix\r\nbug" becomes "fix bug" and the row stays on a single line.
                        label.StringValue = commentString;
                        break;
                }

                return label;
            }

            public override nint GetRowCount( NSTableView tableView )
            {
                // Reads the list's current length, so each ReloadData picks up additions and
                // removals.
                return ViewModel.RevisionHistory.Count;
            }

            public override void SelectionDidChange( NSNotification notification )
            {
                var tableView = notification.Object as NSTableView;
                // SelectedRow is -1 when no row is selected, and that maps to a null
                // SelectedVersion.
                ViewModel.SelectedVersion = (tableView.SelectedRow < 0) ? null : ViewModel.RevisionHistory[ (int)tableView.SelectedRow ];
            }
            #endregion
        }
        #endregion
    }
}
