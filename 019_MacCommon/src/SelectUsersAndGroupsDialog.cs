/*
 * Shows a panel holding a headerless, one-column, multi-select table of the groups and users
 * passed in. Each row shows an icon chosen by the group's type and its name. OK collects the
 * groups at the selected row indexes into SelectedGroupsAndUsers, and Cancel sets that property to
 * null. The nested table source reaches the dialog through a weak reference and indexes rows
 * straight into GroupsAndUsers, so row positions match list positions.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.MacCommon.Properties;
using SelleTro.Framework;
using MacUIControls;

namespace Mac.Common
{
    /// <summary>
    /// Class used for selecting members of a studio session. 
    /// </summary>
    public class SelectUsersAndGroupsDialog : BBPanel
    {
        public SelectUsersAndGroupsDialog(List<Group> pGroups, string pTitle)
            : base(pTitle)
        {
            // The caller's list is kept by reference, not copied, so later changes to it show up
            // in the table.
            this.GroupsAndUsers = pGroups;

			// SetupUI must run first, because LayoutConstraints lays out the Table that SetupUI
			// creates.
			this.SetupUI();
            this.LayoutConstraints();
        }

        private List<Group> GroupsAndUsers { get; set; }
        private TableControl Table { get; set; }
        public List<Group> SelectedGroupsAndUsers { get; private set; }

		protected override bool HasCancelButton
		{
			get
			{
				return true;
			}
		}

        #region UI
		private void SetupUI()
		{
            this.Table = new TableControl();
			this.Table.TranslatesAutoresizingMaskIntoConstraints = false;
			NSTableColumn tableColumn = new NSTableColumn("column");
            tableColumn.HeaderCell.StringValue = string.Empty;
			this.Table.TableView.AddColumn(tableColumn);
            this.Table.TableView.AllowsMultipleSelection = true;
            this.Table.TableView.HeaderView = null;
            // The source holds the dialog only weakly, which avoids a strong reference from the
            // table back to its owner.
            this.Table.TableView.Source = new TableSource(this);
            this.Table.TableView.LineBreakMode = NSLineBreakMode.TruncatingTail;
			this.ContentView.AddSubview(this.Table);
		}

        private void LayoutConstraints()
        {
            // The table is stretched between the title and the buttons, with 20 points of padding
            // on each side.
            this.LayoutViewBelowTitle(this.Table);
            this.LayoutViewAboveButtons(this.Table);
            ConstraintUtilities.ApplyHorizontalPaddingConstraint(this.ContentView, this.Table, 20f);
		}
        #endregion
        public override void OkPressed()
        {
            var selectedGroups = new List<Group>();
            // With nothing selected, the property is not assigned and keeps its previous value,
            // which is null before any OK.
            if (this.Table.TableView.SelectedRows.Count != 0)
            {
            // The index set yields rows in ascending order. For example, selecting rows 2 and 0 of
            // [A, B, C] gives [A, C].
            var rows = new List<nuint>(this.Table.TableView.SelectedRows.ToArray());
                rows.ForEach(x =>
                    {
                        selectedGroups.Add(this.GroupsAndUsers[(int)x]);
                    });
                this.SelectedGroupsAndUsers = selectedGroups;
            }
            base.OkPressed();
        }

        public override void CancelPressed()
        {
            // Null is how callers can tell a cancel apart from a confirmed choice.
            this.SelectedGroupsAndUsers = null;
            base.CancelPressed();
        }

        private class TableSource : NSTableViewSource
        {
            private WeakReference<SelectUsersAndGroupsDialog> _dialog;

            public TableSource(SelectUsersAndGroupsDialog pDialog)
            {
                this._dialog = new WeakReference<SelectUsersAndGroupsDialog>(pDialog);
            }

            public SelectUsersAndGroupsDialog Dialog
            {
                get { return this._dialog.GetTarget(); }
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                // One row for each entry, in list order.
                return this.Dialog.GroupsAndUsers.Count;
            }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                var group = this.Dialog.GroupsAndUsers[(int)row];
                // A type not matched below keeps the empty image name.
                string imageName = string.Empty;
                switch (group.Type)
                {
                    case GroupTypeEnum.Default:
                        imageName = ResourcesMac.DefaultPermissionIcon;
                        break;
                    case GroupTypeEnum.Group:
                        imageName = ResourcesMac.GroupsIcon;
                        break;
                    case GroupTypeEnum.User:
                        imageName = ResourcesMac.UserIcon;
                        break;
                }
                return new ImageTableCellView(imageName, group.Name) { TextField = { TextColor = NSColor.Black } };
            }
        }
    }
}
