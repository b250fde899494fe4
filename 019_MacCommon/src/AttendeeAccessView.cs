/*
 * Lays out a restrict-attendees checkbox above a table of restricted users, with Allow, Deny and
 * Add buttons, all bound to one AttendeeAccessViewModel. User actions go straight to view-model
 * commands and properties. The view listens back for list changes, which reload the table, and for
 * CanExecute changes, which re-enable Allow and Deny. A nested table source reads rows from
 * RestrictedUserList on demand and writes the selected row back as SelectedRestrictedUser.
 * SaveChanges runs the update command and is called by the owning dialog on OK.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK.Sessions;
using CoreGraphics;
using Foundation;
using MacUIControls;
using ObjCRuntime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Mac.Common
{
    public class AttendeeAccessView : NSView
    {
        #region Constructors

        public AttendeeAccessView(AttendeeAccessViewModel pViewModel)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;
            ViewModel = pViewModel;
            // Subscriptions are made before SetupUI, and their handlers use the table and buttons
            // that SetupUI creates.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.AllowAccessCommand.CanExecuteChanged += ViewModel_AllowAccessCommand_CanExecuteChanged;
            ViewModel.DenyAccessCommand.CanExecuteChanged += ViewModel_DenyAccessCommand_CanExecuteChanged;

            SetupUI();
        }

        #endregion

        #region Constant Strings

        private const string NAMEID = "NameID";
        private const string EMAILID = "EmailID";
        private const string ACCESSID = "AccessID";

        #endregion

        #region Private Properties

        public AttendeeAccessViewModel ViewModel
        {
            get;
            private set;
        }

        public CheckmarkLabelView RestrictAttendeesCheckbox
        {
            get;
            private set;
        }

        public TableWithButtons AttendeesTable
        {
            get;
            private set;
        }

        public NSButton AllowButton
        {
            get;
            private set;
        }

        public NSButton DenyButton
        {
            get;
            private set;
        }

        public NSButton AddButton
        {
            get;
            private set;
        }

        #endregion

        #region SetUp

        private void SetupUI()
        {
            NativeControlFactory nativeControlFactory = new NativeControlFactory();
            RestrictAttendeesCheckbox = new CheckmarkLabelView(Resources.StrRestrictAttendees, ViewModel.RestrictAttendees, RestrictAttendeesChecked, nativeControlFactory);
            RestrictAttendeesCheckbox.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(RestrictAttendeesCheckbox);
            // The checkbox spans the full width at the top with a fixed 14-point height; the table
            // sits 10 points below it and fills the rest down to the bottom edge.
            ConstraintUtilities.ApplyEqualWidthConstraint(this, RestrictAttendeesCheckbox, this);
            ConstraintUtilities.SetPositionFromTop(this, RestrictAttendeesCheckbox, 0);
            ConstraintUtilities.SetComponentHeight(this, RestrictAttendeesCheckbox, 14);

            AttendeesTable = new TableWithButtons();
            AttendeesTable.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(AttendeesTable);
            ConstraintUtilities.SetPositionBelowReference(this, RestrictAttendeesCheckbox, AttendeesTable, 10);
            ConstraintUtilities.SetPositionFromBottom(this, AttendeesTable, 0);
            ConstraintUtilities.ApplyEqualWidthConstraint(this, AttendeesTable, this);
            SetUpTable();
            // Must follow SetUpTable, which creates AllowButton and DenyButton through
            // CreateButtons; before that call they are null.
            EnableDisableButtons();
        }

        private void SetUpTable()
        {
            // Columns are added in the order Access, Name, Email; the identifiers, not the
            // variable names, decide what GetViewForItem shows in each column.
            NSTableColumn nameColumn = new NSTableColumn(ACCESSID);
            nameColumn.HeaderCell.StringValue = Resources.StrAccess;

            NSTableColumn emailColumn = new NSTableColumn(NAMEID);
            emailColumn.HeaderCell.StringValue = Resources.Name;

            NSTableColumn accessColumn = new NSTableColumn(EMAILID);
            accessColumn.HeaderCell.StringValue = Resources.StrEmail;

            AttendeesTable.TableView.AddColumn(nameColumn);
            AttendeesTable.TableView.AddColumn(emailColumn);
            AttendeesTable.TableView.AddColumn(accessColumn);
            AttendeesTable.TableView.Source = new AttendeeAccessTableSource(ViewModel);
            AttendeesTable.SetButtons(CreateButtons());

        }

        /// <summary>
        /// Virtual so a subclass can change the button set; the three button properties are
        /// assigned here, and EnableDisableButtons later reads Allow and Deny.
        /// </summary>
        protected virtual List<NSButton> CreateButtons()
        {
            List<NSButton> list = new List<NSButton>();
            AllowButton = CreateButton(Resources.StrAllow, new Selector("Allow"));
            DenyButton = CreateButton(Resources.StrDeny, new Selector("Deny"));
            AddButton = CreateButton(Resources.Add, new Selector("Add"));
            list.Add(AllowButton);
            list.Add(DenyButton);
            list.Add(AddButton);
            return list;
        }

        #endregion

        #region Event Handlers
        
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {

                // Only a change of the list reloads the table; other property changes are ignored
                // here.
                case "RestrictedUserList":
                    AttendeesTable.TableView.ReloadData();
                    break;

                default:
                    break;
            }
        }

        private void ViewModel_DenyAccessCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            EnableDisableButtons();
        }

        /// <summary>
        /// Only Allow and Deny follow their commands' CanExecute; nothing here changes the Add
        /// button's enabled state.
        /// </summary>
        private void EnableDisableButtons()
        {
            DenyButton.Enabled = ViewModel.DenyAccessCommand.CanExecute(null);
            AllowButton.Enabled = ViewModel.AllowAccessCommand.CanExecute(null);
        }

        private void ViewModel_AllowAccessCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            EnableDisableButtons();
        }

        #endregion

        #region Methods

        protected NSButton CreateButton(string pTitle, Selector pAction)
        {
            // Every button targets this view, so its selector must be exported here, as "Allow",
            // "Deny" and "Add" are below.
            return new NSButton { Target = this, Title = pTitle, Action = pAction };
        }

        #endregion

        #region Selector methods

        [Export("Allow")]
        private void Allow()
        {
            ViewModel.AllowAccessCommand.Execute(null);
        }

        [Export("Deny")]
        private void Deny()
        {
            ViewModel.DenyAccessCommand.Execute(null);
        }

        [Export("Add")]
        protected virtual void Add()
        {
            ViewModel.AddAttendeeCommand.Execute(null);
        }

        private void RestrictAttendeesChecked(object sender, EventArgs e)
        {
            // The checkbox state goes to the view model at once, while the attendee changes are
            // committed only when SaveChanges runs the update command.
            ViewModel.RestrictAttendees = RestrictAttendeesCheckbox.State;
        }

        #endregion

        #region Public methods

        public void SaveChanges()
        {
            ViewModel.UpdateAttendeesCommand.Execute(null);
        }

        #endregion

        #region Table Source

        private class AttendeeAccessTableSource : NSTableViewSource
        {
            #region Constructor

            public AttendeeAccessTableSource(AttendeeAccessViewModel pViewModel)
            {
                ViewModel = pViewModel;
            }

            #endregion

            #region Public Properties

            public AttendeeAccessViewModel ViewModel
            {
                get;
                private set;
            }

            #endregion

            public override nint GetRowCount(NSTableView tableView)
            {
                // The count is read from the live list on every call, so ReloadData after a list
                // change picks up the new size.
                return ViewModel.RestrictedUserList.Count();
            }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                // The row index is used directly as the list index, which matches the count
                // returned above.
                SessionRestrictedUser user = ViewModel.RestrictedUserList[(int)row];

                // Any column whose identifier is neither ACCESSID nor NAMEID shows the email. A
                // new label is built for every cell.
                if (tableColumn.Identifier.Equals(ACCESSID))
                {
                    return new MacUIControls.BBLabel(GetStatusString(user.RestrictedStatus));
                }
                else if (tableColumn.Identifier.Equals(NAMEID))
                {
                    return new BBLabel(user.Name);
                }
                else
                {
                    return new BBLabel(user.Email);
                }

            }

            /// <summary>
            /// Maps each known status to its localized word; any other value shows as an empty
            /// cell.
            /// </summary>
            private string GetStatusString(SessionRestrictedStatus pStatus)
            {
                switch (pStatus)
                {
                    case SessionRestrictedStatus.Allowed:
                        return Resources.StrAllow;
                    case SessionRestrictedStatus.Denied:
                        return Resources.StrDeny;
                    case SessionRestrictedStatus.Pending:
                        return Resources.StrPending;
                    default:
                        return string.Empty;
                }
            }

            public override void SelectionDidChange(NSNotification notification)
            {
                NSTableView tableView = notification.Object as NSTableView;

                // SelectedRow is -1 when nothing is selected, which sets the view model's
                // selection to null; otherwise the user at that row is stored.
                ViewModel.SelectedRestrictedUser = tableView.SelectedRow < 0 ? (SessionRestrictedUser?)null : ViewModel.RestrictedUserList[(int)tableView.SelectedRow];
            }

        }

        #endregion
    }
}
