/*
 * Shows the server profiles held by the view model's ServerManager in a three-column table, with
 * Add, Edit and Remove buttons beside it. Each button, and a double-click on a row, sends an
 * Objective-C selector to an exported method that runs the matching view model command. Button
 * enabled states follow each command's CanExecuteChanged event, and the table reloads when the
 * view model reports a ServerManager change. The nested table source reads rows straight from
 * ServerManager.Servers and writes the selected row back to SelectedServer. Closing the dialog
 * runs SaveCommand and removes every handler the constructor added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Foundation;
using MacUIControls;

namespace Mac.Common
{
    public class ManageServersDialog : BBPanel
    {
		public ManageServersDialog(StudioManageServersViewModel pViewModel) : base(Resources.StrServerProfiles)
        {
            // The four subscriptions below are removed again in DialogClosed, so adding a handler
            // here needs a matching removal there.
            ViewModel = pViewModel;
            ViewModel.PropertyChanged += HandlePropertyChanged;
            ViewModel.RemoveServerCommand.CanExecuteChanged += HandleRemoveCanExecuteChanged;
            ViewModel.LaunchAddServerCommand.CanExecuteChanged += HandleAddCanExecuteChanged;
            ViewModel.LaunchEditServerCommand.CanExecuteChanged += HandleEditCanExecuteChanged;

            // Runs after ViewModel is set because the table source and the initial button states
            // both read it.
            SetupUI();
        }

        private StudioManageServersViewModel ViewModel { get; set; }
        public TableWithButtons ServerListTable { get; private set; }
        public NSButton AddServerButton { get; private set; }
        public NSButton EditServerButton { get; private set; }
        public NSButton RemoveServerButton { get; private set; }

        protected override int Width { get { return 600; } }
        protected override int Height { get { return 380; } }

        private void SetupUI()
        {
            // The OK button is relabelled Done; changes are saved by SaveCommand when the dialog
            // closes.
            OKButton.Title = Resources.StrDone;

            ServerListTable = new TableWithButtons();
            SetUpTable();
            ServerListTable.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSection(ServerListTable, Resources.StrServers, TitleField, 300, null, false);
        }

        private void SetUpTable()
        {
            // The column identifiers "Server", "Email" and "Password" are what GetViewForItem
            // matches on; an unmatched identifier falls through to the server URL.
            var loginColumn = new NSTableColumn("Server");
            loginColumn.HeaderCell.StringValue = Resources.StrServer;
            loginColumn.Width = 150;

            var emailColumn = new NSTableColumn("Email");
            emailColumn.HeaderCell.StringValue = Resources.StrEmail;
            emailColumn.Width = 200;

            var passwordColumn = new NSTableColumn("Password");
            passwordColumn.HeaderCell.StringValue = Resources.StrPassword;

            ServerListTable.TableView.AddColumn(loginColumn);
            ServerListTable.TableView.AddColumn(emailColumn);
            ServerListTable.TableView.AddColumn(passwordColumn);
            ServerListTable.TableView.Source = new DocumentTableSource(ViewModel);

            var buttons = new List<NSButton>();
            // The selector strings must equal the Export names on Add, AddOpen and Remove, or the
            // buttons send messages nothing handles.
            AddServerButton = CreateButton(Resources.StrAdd, new ObjCRuntime.Selector("Add"));
            EditServerButton = CreateButton(Resources.StrEdit, new ObjCRuntime.Selector("Edit"));
            RemoveServerButton = CreateButton(Resources.StrRemove, new ObjCRuntime.Selector("Remove"));

            // Add takes the command's current state, while Edit and Remove start disabled until
            // their commands raise CanExecuteChanged.
            AddServerButton.Enabled = ViewModel.LaunchAddServerCommand.CanExecute(null);
            EditServerButton.Enabled = false;
            RemoveServerButton.Enabled = false;
            
            buttons.Add(AddServerButton);
            buttons.Add(EditServerButton);
            buttons.Add(RemoveServerButton);
            ServerListTable.SetButtons(buttons);

            // A double-click on a row sends the same "Edit" selector as the Edit button.
            ServerListTable.TableView.DoubleAction = new ObjCRuntime.Selector("Edit");
        }

        private void HandlePropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Only a ServerManager change reloads the table; other property changes leave the
            // displayed rows as they are.
            if (e.PropertyName == "ServerManager")
            {
                ServerListTable.TableView.ReloadData();
            }
        }

        private void HandleRemoveCanExecuteChanged(Object sender, EventArgs e)
        {
            // Commands are queried and run with a null parameter throughout, so the enabled state
            // matches what Execute will see.
            RemoveServerButton.Enabled = ViewModel.RemoveServerCommand.CanExecute(null);
        }

        private void HandleAddCanExecuteChanged(Object sender, EventArgs e)
        {
            AddServerButton.Enabled = ViewModel.LaunchAddServerCommand.CanExecute(null);
        }

        private void HandleEditCanExecuteChanged(Object sender, EventArgs e)
        {
            EditServerButton.Enabled = ViewModel.LaunchEditServerCommand.CanExecute(null);
        }

        [Export("Add")]
		public void Add()
        {
            ViewModel.LaunchAddServerCommand.Execute(null);
        }

        [Export("Edit")]
		public void AddOpen()
        {
            ViewModel.LaunchEditServerCommand.Execute(null);
        }

        [Export("Remove")]
        public void Remove()
        {
            ViewModel.RemoveServerCommand.Execute(null);
        }

        protected override void DialogClosed()
        {
            base.DialogClosed();
            // Saving runs after the base close handling and before the handlers are detached.
            ViewModel.SaveCommand.Execute(null);
            ViewModel.PropertyChanged -= HandlePropertyChanged;
            ViewModel.RemoveServerCommand.CanExecuteChanged -= HandleRemoveCanExecuteChanged;
            ViewModel.LaunchAddServerCommand.CanExecuteChanged -= HandleAddCanExecuteChanged;
            ViewModel.LaunchEditServerCommand.CanExecuteChanged -= HandleEditCanExecuteChanged;
        }

        /// <summary>
        /// Holds no copy of the list: row count, cell text and selection are all read from
        /// ViewModel.ServerManager.Servers on each call.
        /// </summary>
        private class DocumentTableSource : NSTableViewSource
        {
            public DocumentTableSource(StudioManageServersViewModel pViewModel)
            {
                ViewModel = pViewModel;
            }

            public StudioManageServersViewModel ViewModel { get; private set; }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                // The row index is used directly as an index into Servers, so rows line up with
                // the list order reported by GetRowCount.
                var server = ViewModel.ServerManager.Servers[(int) row];
                // The active server is found by URL, so every row whose ServerURL equals the
                // active profile's URL is drawn bold.
                var active = server.ServerURL == ViewModel.ServerManager.Active.ServerURL;
                var label = new BBLabel(string.Empty);
                if (active)
                {
                    label.Font = NSFont.BoldSystemFontOfSize(label.Font.PointSize);
                }
                // A fresh label is built for each cell request and filled according to the column
                // identifier.
                if (tableColumn.Identifier.Equals("Email"))
                {
                    label.StringValue = server.ServerEmail;
                    return label;
                }
                else if (tableColumn.Identifier.Equals("Password"))
                {
                    label.StringValue = server.DisplayedPassword();
                    return label;
                }
                else
                {
                    label.StringValue = server.ServerURL;
                    return label;
                }
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                return ViewModel.ServerManager.Servers.Count;
            }

            public override void SelectionDidChange(NSNotification notification)
            {
                var tableView = notification.Object as NSTableView;
                // SelectedRow is negative when nothing is selected, which clears SelectedServer;
                // otherwise row 2, for example, selects Servers[2].
                if (tableView.SelectedRow < 0)
                {
                    ViewModel.SelectedServer = null;
                }
                else
                {
                    ViewModel.SelectedServer = ViewModel.ServerManager.Servers[(int) tableView.SelectedRow];
                }
            }
        }
    }
}
