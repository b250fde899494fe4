/*
 * Builds a two-pane editor for groups and their members and sends every edit to a
 * GroupManagementViewModel. A parent view is split into equal-width Groups and Members sections,
 * each with a header label, a one-column table and plus/minus buttons. One nested table source
 * class serves both tables and picks the group or member list by a flag. The view model's list
 * notifications reload the matching table. Buttons and a group double-click run commands by
 * selector, button state follows CanExecuteChanged, and closing detaches the handlers and disposes
 * the view model.
 */
using System;
using System.ComponentModel;

using AppKit;
using Foundation;
using ObjCRuntime;

using MacUIControls;

using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Application.ViewModel;
using Mirilix.MacCommon.Properties;

namespace Mac.Common
{
    public class GroupManagementDialog : BBPanel
    {
        public GroupManagementDialog( GroupManagementViewModel pViewModel ) : base( Resources.StrGroupMembershipMangement )
		{
            ViewModel = pViewModel;

            // Property notifications drive table reloads, and the four CanExecuteChanged events
            // drive the plus/minus buttons; RenameGroupCommand has no subscription because it has
            // no button.
            ViewModel.PropertyChanged += ViewModelPropertyChanged;
            ViewModel.AddNewGroupCommand.CanExecuteChanged += HandleAddGroupCanExecuteChanged;
            ViewModel.DeleteGroupCommand.CanExecuteChanged += HandleDeleteGroupCanExecuteChanged;
            ViewModel.AddUserToGroupCommand.CanExecuteChanged += HandleAddUserCanExecuteChanged;
            ViewModel.RemoveUserFromGroupCommand.CanExecuteChanged += HandleRemoveUserCanExecuteChanged;

            // Buttons start disabled; their initial state is read from the commands once SetupUI
            // has created them, and later changes arrive through CanExecuteChanged.
            SetupUI();
            // The handlers ignore sender and args, so they can be called directly here with this
            // panel and EventArgs.Empty.
            HandleAddGroupCanExecuteChanged( this, EventArgs.Empty );
            HandleDeleteGroupCanExecuteChanged( this, EventArgs.Empty );
            HandleAddUserCanExecuteChanged( this, EventArgs.Empty );
            HandleRemoveUserCanExecuteChanged( this, EventArgs.Empty );
		}

        #region Properties
        /// <summary>
        /// Shared with both table sources; DialogClosed disposes it, so it must not be used after
        /// the dialog closes.
        /// </summary>
        private GroupManagementViewModel ViewModel { get; set; }

        /// <summary>
        /// Container placed below the title and above the button row; both sections are added to
        /// it.
        /// </summary>
        private NSView ParentView { get; set; }

        #region GroupView
        private NSView GroupsView { get; set; }
        private TableControl GroupsTable { get; set; }
        private NSButton GroupsPlusButton { get; set; }
        private NSButton GroupsMinusButton { get; set; }
        private BBHeaderLabel GroupsLabel { get; set; }
        #endregion

        #region MemberView
        public NSView MembersView { get; private set; }
        private TableControl MembersTable { get; set; }
        private NSButton MembersPlusButton { get; set; }
        private NSButton MembersMinusButton { get; set; }
        private BBHeaderLabel MembersLabel { get; set; }
        #endregion
        #endregion

        #region Creation
        /// <summary>
        /// Order matters: ParentView must exist before the sections are added to it, and
        /// LayoutConstraints needs all ten views created because it puts them in one dictionary.
        /// </summary>
        private void SetupUI()
        {
            CreateParentView();
            CreateGroupsView();
            CreateMembersView();
            LayoutConstraints();
        }

        private void CreateParentView()
        {
            ParentView = new NSView();
            ParentView.TranslatesAutoresizingMaskIntoConstraints = false;
            // ParentView joins ContentView before the layout helpers run, because AppKit
            // constraints need both views to share an ancestor.
            ContentView.AddSubview( ParentView );

            LayoutViewAboveButtons( ParentView );
            AddFullWidthConstraint( ParentView );
            LayoutViewBelowTitle( ParentView );            
        }

        private void CreateGroupsView()
        {
            GroupsView = new NSView();
            GroupsView.TranslatesAutoresizingMaskIntoConstraints = false;

            GroupsTable = new TableControl();
            GroupsTable.TranslatesAutoresizingMaskIntoConstraints = false;
            // true makes this source read GroupList and set SelectedGroup.
            GroupsTable.TableView.Source = new TableSource( ViewModel, true );
            NSTableColumn firstColumn = new NSTableColumn("GroupsColumn" );
            GroupsTable.TableView.AddColumn( firstColumn );
            GroupsTable.TableView.BackgroundColor = NSColor.White;
            // With the header view removed the column has no header; the section label above the
            // table acts as its title.
            GroupsTable.TableView.HeaderView = null;
            GroupsTable.TableView.AllowsColumnResizing = false;
            // Double-clicking a group row sends the RenameGroup selector, which this panel
            // exports.
            GroupsTable.TableView.DoubleAction = new Selector("RenameGroup");

            GroupsView.AddSubview( GroupsTable );

            // These selector strings must match the Export names below; CreatePlusOrMinusButton
            // makes this panel the target.
            GroupsPlusButton = CreatePlusOrMinusButton( true, new Selector("AddGroup") );
            GroupsMinusButton = CreatePlusOrMinusButton( false, new Selector("RemoveGroup") );

            GroupsView.AddSubview( GroupsPlusButton );
            GroupsView.AddSubview( GroupsMinusButton );

            GroupsLabel = new BBHeaderLabel( Resources.StrFeatureGroup );
            GroupsLabel.Alignment = NSTextAlignment.Center;
            GroupsLabel.TextColor = NSColor.Black;
            GroupsLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            GroupsView.AddSubview( GroupsLabel );

            ParentView.AddSubview( GroupsView );
        }

        private void CreateMembersView()
        {
            MembersView = new NSView();
            MembersView.TranslatesAutoresizingMaskIntoConstraints = false;

            MembersTable = new TableControl();
            MembersTable.TranslatesAutoresizingMaskIntoConstraints = false;
            // false makes this source read GroupMemberList and set SelectedUser.
            MembersTable.TableView.Source = new TableSource( ViewModel, false );
            NSTableColumn firstColumn = new NSTableColumn( "MembersColumn" );
            MembersTable.TableView.AddColumn( firstColumn );
            MembersTable.TableView.BackgroundColor = NSColor.White;
            MembersTable.TableView.HeaderView = null;
            MembersTable.TableView.AllowsColumnResizing = false;

            MembersView.AddSubview( MembersTable );

            MembersPlusButton = CreatePlusOrMinusButton( true, new Selector("AddMember") );
            MembersMinusButton = CreatePlusOrMinusButton( false, new Selector("RemoveMember") );

            MembersView.AddSubview( MembersPlusButton );
            MembersView.AddSubview( MembersMinusButton );

            MembersLabel = new BBHeaderLabel( Resources.StrMembers );
            MembersLabel.Alignment = NSTextAlignment.Center;
            MembersLabel.TextColor = NSColor.Black;
            MembersLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            MembersView.AddSubview( MembersLabel );

            ParentView.AddSubview( MembersView );
        }

        private void LayoutConstraints()
        {
            // Keys are the names used in the visual-format strings below; the two arrays pair up
            // by position, so a new view needs its key at the same index.
            var viewsDictionary = NSMutableDictionary.FromObjectsAndKeys( new NSObject[]{ GroupsView,
                                                                                          GroupsTable,
                                                                                          GroupsLabel,
                                                                                          GroupsPlusButton,
                                                                                          GroupsMinusButton,
                                                                                          MembersView,
                                                                                          MembersTable,
                                                                                          MembersLabel,
                                                                                          MembersPlusButton,
                                                                                          MembersMinusButton },
                                                                         new NSString[]{ new NSString("GroupSection"),
                                                                                         new NSString("GroupTable"),
                                                                                         new NSString("GroupLabel"),
                                                                                         new NSString("GroupPlus"),
                                                                                         new NSString("GroupMinus"),
                                                                                         new NSString("MemberSection"),
                                                                                         new NSString("MemberTable"),
                                                                                         new NSString("MemberLabel"),
                                                                                         new NSString("MemberPlus"),
                                                                                         new NSString("MemberMinus")} );

            // Stacks the 30-point label, the table and the 25-point plus button from top to bottom
            // with a 1-point gap above the button; the table takes the rest, so a 400-point
            // section leaves 344 for it.
            var groupTableConstW = NSLayoutConstraint.FromVisualFormat( "V:|[GroupLabel(==30)][GroupTable]-1-[GroupPlus(==25)]|", 0, null, viewsDictionary );
            GroupsView.AddConstraints( groupTableConstW );

            // Gives the minus button the same vertical chain, so both buttons share one bottom row
            // at the same height.
            var groupTableConstH = NSLayoutConstraint.FromVisualFormat( "V:|[GroupLabel(==30)][GroupTable]-1-[GroupMinus(==25)]|", 0, null, viewsDictionary );
            GroupsView.AddConstraints( groupTableConstH );

            // The label and the table each span the section's width inside the standard margins.
            var groupLabelConstraintsW = NSLayoutConstraint.FromVisualFormat( "H:|-[GroupLabel]-|", 0, null, viewsDictionary );
            GroupsView.AddConstraints( groupLabelConstraintsW );

            var groupTableConstraintsW = NSLayoutConstraint.FromVisualFormat( "H:|-[GroupTable]-|", 0, null, viewsDictionary );
            GroupsView.AddConstraints( groupTableConstraintsW );

            // Plus and minus are 25 points wide, touch each other and start at the leading margin;
            // nothing pins them to the trailing edge.
            var groupButtonConstH = NSLayoutConstraint.FromVisualFormat( "H:|-[GroupPlus(==25)][GroupMinus(==25)]", 0, null, viewsDictionary );
            GroupsView.AddConstraints( groupButtonConstH );

            // The members section repeats the groups layout with its own views and constraint
            // strings.
            var memberTableConstW = NSLayoutConstraint.FromVisualFormat( "V:|[MemberLabel(==30)][MemberTable]-1-[MemberPlus(==25)]|", 0, null, viewsDictionary );
            MembersView.AddConstraints( memberTableConstW );

            var memberTableConstH = NSLayoutConstraint.FromVisualFormat( "V:|[MemberLabel(==30)][MemberTable]-1-[MemberMinus(==25)]|", 0, null, viewsDictionary );
            MembersView.AddConstraints( memberTableConstH );

            var memberLabelConstraintsW = NSLayoutConstraint.FromVisualFormat( "H:|-[MemberLabel]-|", 0, null, viewsDictionary );
            MembersView.AddConstraints( memberLabelConstraintsW );

            var memberTableConstraintsW = NSLayoutConstraint.FromVisualFormat( "H:|-[MemberTable]-|", 0, null, viewsDictionary );
            MembersView.AddConstraints( memberTableConstraintsW );

            var memberButtonConstH = NSLayoutConstraint.FromVisualFormat( "H:|-[MemberPlus(==25)][MemberMinus(==25)]", 0, null, viewsDictionary );
            MembersView.AddConstraints( memberButtonConstH );

            // GroupSection(MemberSection) makes both sections the same width with no gap, so each
            // takes half of the parent: 600 points gives 300 each.
            var parentConstraintsW = NSLayoutConstraint.FromVisualFormat( "H:|[GroupSection(MemberSection)]-0-[MemberSection]|", 0, null, viewsDictionary );
            ParentView.AddConstraints( parentConstraintsW );

            // Each section is pinned to the parent's top and bottom, so both fill its full height.
            var parentConstraintsH = NSLayoutConstraint.FromVisualFormat( "V:|[GroupSection]|", 0, null, viewsDictionary );
            ParentView.AddConstraints( parentConstraintsH );

            var parentConstraintsH2 = NSLayoutConstraint.FromVisualFormat( "V:|[MemberSection]|", 0, null, viewsDictionary );
            ParentView.AddConstraints( parentConstraintsH2 );
        }

        /// <summary>
        /// Builds a small square button with the system add or remove image, targeting this panel
        /// with the given selector; it starts disabled until its command handler enables it.
        /// </summary>
        private NSButton CreatePlusOrMinusButton( bool pIsPlus, Selector pAction )
        {
            var retval = new NSButton
            {
                Image = pIsPlus ? NSImage.ImageNamed( NSImageName.AddTemplate ) : NSImage.ImageNamed( NSImageName.RemoveTemplate ),
                TranslatesAutoresizingMaskIntoConstraints = false,
                BezelStyle = NSBezelStyle.SmallSquare,
                Target = this,
                Action = pAction,
                Enabled = false
            };

            return retval;
        }

        /// <summary>
        /// Asks the base panel to show a Cancel button as well as OK.
        /// </summary>
        protected override bool HasCancelButton {
			get {
				return true;
			} 
		}
        #endregion
        #region Close / Cleanup

        /// <summary>
        /// Detaches every handler attached in the constructor and then disposes the view model,
        /// which ends its use by this dialog.
        /// </summary>
        protected override void DialogClosed()
        {
            ViewModel.PropertyChanged -= ViewModelPropertyChanged;
            ViewModel.AddNewGroupCommand.CanExecuteChanged -= HandleAddGroupCanExecuteChanged;
            ViewModel.DeleteGroupCommand.CanExecuteChanged -= HandleDeleteGroupCanExecuteChanged;
            ViewModel.AddUserToGroupCommand.CanExecuteChanged -= HandleAddUserCanExecuteChanged;
            ViewModel.RemoveUserFromGroupCommand.CanExecuteChanged -= HandleRemoveUserCanExecuteChanged;

            ViewModel.Dispose();
        }

        /// <summary>
        /// After the add command runs, SelectedGroup is cleared and both tables are reloaded
        /// directly rather than waiting for property notifications.
        /// </summary>
        [Export("AddGroup")]
        private void AddGroup()
        {
            ViewModel.AddNewGroupCommand.Execute( null );
            ViewModel.SelectedGroup = null;
            ReloadTables();
        }

        /// <summary>
        /// Runs with no CanExecute check; the minus button is enabled only while DeleteGroupCommand
        /// reports it can execute.
        /// </summary>
        [Export("RemoveGroup")]
        private void RemoveGroup()
        {
            ViewModel.DeleteGroupCommand.Execute( null ); 
        }

        /// <summary>
        /// A double-click has no enabled state to guard it, so CanExecute is checked before the
        /// rename runs.
        /// </summary>
        [Export("RenameGroup")]
        private void RenameGroup()
        {
            if ( ViewModel.RenameGroupCommand.CanExecute( null ) ) {
                ViewModel.RenameGroupCommand.Execute( null );
            }
        }

        /// <summary>
        /// The exported name AddMember differs from the method name; the button uses the selector
        /// string, not the method name.
        /// </summary>
        [Export("AddMember")]
        private void AddUser()
        {
            ViewModel.AddUserToGroupCommand.Execute( null );
        }

        /// <summary>
        /// Checks CanExecute before running, even though the button's enabled state already follows
        /// the same command.
        /// </summary>
        [Export("RemoveMember")]
        private void RemoveUser()
        {
            if( ViewModel.RemoveUserFromGroupCommand.CanExecute( null ) ) {
                ViewModel.RemoveUserFromGroupCommand.Execute( null );
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Each list change reloads only its own table; other property names are ignored.
        /// </summary>
        private void ViewModelPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            switch( e.PropertyName ) {
                case "GroupList":
                    GroupsTable.TableView.ReloadData();
                    break;
                case "GroupMemberList":
                    MembersTable.TableView.ReloadData();
                    break;
            }
        }

        /// <summary>
        /// Used only by AddGroup, which changes the group list and the selection together.
        /// </summary>
        private void ReloadTables()
        {
            GroupsTable.TableView.ReloadData();
            MembersTable.TableView.ReloadData();
        }

        private void HandleAddGroupCanExecuteChanged( object sender, EventArgs e )
        {
            // Each handler queries CanExecute with a null parameter, the same null passed when the
            // commands run.
            GroupsPlusButton.Enabled = ViewModel.AddNewGroupCommand.CanExecute( null );
        }

        private void HandleDeleteGroupCanExecuteChanged( object sender, EventArgs e )
        {
            GroupsMinusButton.Enabled = ViewModel.DeleteGroupCommand.CanExecute( null );
        }

        private void HandleAddUserCanExecuteChanged( object sender, EventArgs e )
        {
            MembersPlusButton.Enabled = ViewModel.AddUserToGroupCommand.CanExecute( null );
        }

        private void HandleRemoveUserCanExecuteChanged( object sender, EventArgs e )
        {
            MembersMinusButton.Enabled = ViewModel.RemoveUserFromGroupCommand.CanExecute( null );
        }

        #endregion

        /// <summary>
        /// Runs OkCommand first and then closes the panel explicitly.
        /// </summary>
        public override void OkPressed()
        {
			ViewModel.OkCommand.Execute( null );
			this.Close();
        }

        /// <summary>
        /// Runs only CancelCommand; this override does not call Close.
        /// </summary>
        public override void CancelPressed() {
            ViewModel.CancelCommand.Execute( null );
        }

        /// <summary>
        /// One source class serves both tables: IsGroupTable, fixed at construction, decides which
        /// view-model list it reads and which selection property it writes.
        /// </summary>
        private class TableSource : NSTableViewSource
        {
            public TableSource( GroupManagementViewModel pViewModel, bool pIsGroupTable)
            {
                ViewModel = pViewModel;
                IsGroupTable = pIsGroupTable;
            }

            public GroupManagementViewModel ViewModel { get; private set; }
            private bool IsGroupTable { get; set; }

            public override nint GetRowCount( NSTableView tableView)
            {
                // A null list is reported as zero rows, so the table stays empty until the view
                // model supplies one.
                var retval = 0;

                if( IsGroupTable ) {
                    retval = ViewModel.GroupList == null ? 0 : ViewModel.GroupList.Count;
                }
                else {
                    retval = ViewModel.GroupMemberList == null ? 0 : ViewModel.GroupMemberList.Count;
                }

                return retval;
            }

            public override NSView GetViewForItem( NSTableView tableView, NSTableColumn tableColumn, nint row )
            {
                // ImageTableCellView pairs an icon resource name with the row text: groups get the
                // groups icon and members get the user icon.
                var image = "";
                ImageTableCellView retVal;

                if( IsGroupTable ) {
                    var groupName = ViewModel.GroupList[ (int)row ];

                    image = ResourcesMac.GroupsIcon;
                    retVal = new ImageTableCellView( image, groupName );
                }
                else {
                    var userName = ViewModel.GroupMemberList[ (int)row ];

                    image = ResourcesMac.UserIcon;
                    retVal = new ImageTableCellView( image, userName );
                }

                // Black text matches the white background set on both tables at creation.
                retVal.TextField.TextColor = NSColor.Black;
                retVal.TextField.LineBreakMode = NSLineBreakMode.TruncatingTail;

                return retVal;
            }


            public override void SelectionDidChange( NSNotification notification )
            {
                var table = notification.Object as NSTableView;

                if( IsGroupTable ) {
                    // Changing the group selection also clears SelectedUser, because a member
                    // picked under the previous group no longer applies; SelectedRow -1 means no
                    // selection and maps to null.
                    ViewModel.SelectedGroup = table.SelectedRow < 0 ? null : ViewModel.GroupList[ (int)table.SelectedRow ];
                    ViewModel.SelectedUser = null;
                }
                else {
                    // Member selection changes only SelectedUser.
                    ViewModel.SelectedUser = table.SelectedRow < 0 ? null : ViewModel.GroupMemberList[ (int)table.SelectedRow ];
                }
            }
        }
    }
}
