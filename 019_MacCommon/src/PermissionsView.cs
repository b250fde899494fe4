/*
 * Shows a two-column permissions editor. On the left is a table of the view model's GroupList
 * under a header, with add and remove buttons below. On the right is a header over a
 * caller-supplied permission view. Selecting a table row writes that item into the view model's
 * SelectedGroup. When GroupList changes, the table reloads and reselects the previously selected
 * item if it is still present. The remove button's enabled state follows the remove command's
 * CanExecute. Both buttons reach the add and remove commands through Objective-C selectors
 * exported on this view.
 */
using System;
using Mirilix.Apple.Resources;
using Foundation;
using AppKit;
using Mirilix.Core.Framework;
using Mirilix.Core.Application.ViewModels.Studio;
using MacMirilixPDF;
using Mirilix.MacCommon.Properties;
using System.ComponentModel;

namespace Mac.Common
{
	public class PermissionsView<T> : NSView
	{
		/// <summary>
		/// Kept as a field because HandleRemoveUserGroupCanExecuteChanged updates its enabled state
		/// later. The add button needs no later access.
		/// </summary>
		NSButton _minus;

		public PermissionsView (ASessionSettingsPermissionsViewModel<T> pViewModel, NSView pPermissionView)
		{
			ViewModel = pViewModel;
			// Both handlers use Table and _minus, which SetupUI creates a few lines below.
			ViewModel.PropertyChanged += new PropertyChangedEventHandler (ViewModel_PropertyChanged);
			ViewModel.RemoveUserGroupCommand.CanExecuteChanged += HandleRemoveUserGroupCanExecuteChanged;

			PermissionView = pPermissionView;
			SetupUI ();
		}

		public ASessionSettingsPermissionsViewModel<T> ViewModel {
			get;
			private set;
		}

		public NSTableView Table {
			get;
			private set;
		}

		public BBHeaderLabel GroupLabel {
			get;
			private set;
		}

		public BBHeaderLabel PermissionLabel {
			get;
			private set;
		}

		public NSView PermissionView {
			get;
			private set;
		}

		void SetupUI ()
		{
			Table = new NSTableView ();
			Table.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
			// The source shares this view model and reads GroupList on every call, so ReloadData
			// is enough to show a changed list.
			Table.Source = new GroupTableSource (ViewModel);

			var column = new NSTableColumn ("Column");
			Table.AddColumn (column);

			Table.BackgroundColor = NSColor.White;
			// With the header removed, the single column shows only cell views. The GroupLabel
			// above the table acts as the heading instead.
			Table.HeaderView = null;
			Table.AllowsColumnResizing = false;
			Table.AllowsColumnReordering = false;
			Table.AllowsMultipleSelection = false;
			// Disallowing an empty selection keeps the user from clearing the selection; an
			// empty list can still leave SelectedRow at -1 in SelectionDidChange.
			Table.AllowsEmptySelection = false;

			var scrollView = new NSScrollView ();
			scrollView.TranslatesAutoresizingMaskIntoConstraints = false;
			scrollView.HasVerticalScroller = true;
			scrollView.HasHorizontalScroller = true;

			scrollView.WantsLayer = true;
			scrollView.Layer.BorderWidth = 1;
			scrollView.Layer.BorderColor = NSColor.LightGray.CGColor;

			scrollView.ContentView.WantsLayer = true;
			scrollView.ContentView.Layer.BorderWidth = 1;
			scrollView.ContentView.Layer.BorderColor = NSColor.LightGray.CGColor;

			scrollView.DocumentView = Table;
			AddSubview (scrollView);

			var plus = new NSButton ();
			plus.Image = NSImage.ImageNamed (NSImageName.AddTemplate);
			plus.TranslatesAutoresizingMaskIntoConstraints = false;
			// No Target is set, so AppKit sends the action along the responder chain. There, the
			// method exported as AddUsersAndGroups can receive it.
			plus.Action = new ObjCRuntime.Selector("AddUsersAndGroups");
			plus.BezelStyle = NSBezelStyle.SmallSquare;
			AddSubview (plus);

			_minus = new NSButton ();
			_minus.Image = NSImage.ImageNamed (NSImageName.RemoveTemplate);
			_minus.TranslatesAutoresizingMaskIntoConstraints = false;
			_minus.Action = new ObjCRuntime.Selector("RemoveUsersAndGroups");
			_minus.BezelStyle = NSBezelStyle.SmallSquare;
			AddSubview (_minus);
				
			GroupLabel = new BBHeaderLabel (Resources.StrUsersSlashGroups);
			GroupLabel.Alignment = NSTextAlignment.Center;
			GroupLabel.TextColor = NSColor.Black;
			GroupLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (GroupLabel);

			PermissionLabel = new BBHeaderLabel (Resources.StrPermissions);
			PermissionLabel.Alignment = NSTextAlignment.Center;
			PermissionLabel.TextColor = NSColor.Black;
			PermissionLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (PermissionLabel);

			PermissionView.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (PermissionView);

			// The keys are the names used in the visual format strings below and must match them
			// exactly. Each key pairs with the view at the same position in values.
			var keys = new NSString[] { new NSString ("Table"), new NSString ("Group"), new NSString ("Plus"), new NSString ("Minus"), new NSString ("Permission"), new NSString("PermissionView") };
			var values = new NSView[] { scrollView, GroupLabel, plus, _minus, PermissionLabel, PermissionView };
			NSMutableDictionary views = NSMutableDictionary.FromObjectsAndKeys (values, keys);

			// From top to bottom in the left column: a 30-point header, the table filling the
			// remaining height, a 1-point gap, and the 25-point add button at the bottom edge.
			NSLayoutConstraint[] vertConstraints = NSLayoutConstraint.FromVisualFormat ("V:|[Group(==30)][Table]-1-[Plus(==25)]|", NSLayoutFormatOptions.DirectionLeadingToTrailing, null, views);
			AddConstraints (vertConstraints);

			NSLayoutConstraint[] vert2Constraints = NSLayoutConstraint.FromVisualFormat ("V:|[Permission(==30)][PermissionView]-1-[Minus(==25)]|", NSLayoutFormatOptions.DirectionLeadingToTrailing, null, views);
			AddConstraints (vert2Constraints);

			// Without an "H:" prefix the format is horizontal. The header is 220 points wide, and
			// the permission header fills the rest between standard margins.
			NSLayoutConstraint[] horizTopConstraints = NSLayoutConstraint.FromVisualFormat ("|-[Group(==220)][Permission]-|", NSLayoutFormatOptions.DirectionLeadingToTrailing, null, views);
			AddConstraints (horizTopConstraints);

			// The table's 220-point width matches GroupLabel, so the table sits directly under its
			// header.
			NSLayoutConstraint[] horizBottomConstraints = NSLayoutConstraint.FromVisualFormat ("|-[Table(==220)][PermissionView]-|", NSLayoutFormatOptions.DirectionLeadingToTrailing, null, views);
			AddConstraints (horizBottomConstraints);

			// Both buttons sit at the leading edge, with the remove button 1 point to the right of
			// add. It is placed there even though its vertical position is tied to the bottom of
			// PermissionView.
			NSLayoutConstraint[] horizontalConstraints = NSLayoutConstraint.FromVisualFormat ("H:|-[Plus(==25)]-1-[Minus(==25)]", NSLayoutFormatOptions.DirectionLeadingToTrailing, null, views);
			AddConstraints (horizontalConstraints);
		}

		void ViewModel_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			// UI updates are marshalled to the main thread, so the view model may raise
			// PropertyChanged from any thread.
			BeginInvokeOnMainThread (() => {
				switch (e.PropertyName) {
				case "GroupList":
					// The index is taken before the reload, in the new list. For example, if
					// SelectedGroup is at position 2 in the new list, row 2 is selected again. If
					// it is absent, the index is −1 and no row is selected here.
					var index = ViewModel.GroupList.IndexOf (ViewModel.SelectedGroup);
					Table.ReloadData ();

					if (index != -1) {
						Table.SelectRow (index, false);
					}
					break;
				}
			});
		}

		[Export ("AddUsersAndGroups")]
		void AddUsersAndGroups ()
		{
			ViewModel.AddUserGroupCommand.Execute (null);
		}

		[Export ("RemoveUsersAndGroups")]
		void RemoveUsersAndGroups ()
		{
			ViewModel.RemoveUserGroupCommand.Execute (null);
		}

		void HandleRemoveUserGroupCanExecuteChanged (object sender, EventArgs e)
		{
			// The enabled state is updated only when the command raises CanExecuteChanged. Until
			// then, the button keeps its default state.
			_minus.Enabled = ViewModel.RemoveUserGroupCommand.CanExecute (null);
		}

		class GroupTableSource : NSTableViewSource
		{
			public GroupTableSource (ASessionSettingsPermissionsViewModel<T> pViewModel)
			{
				ViewModel = pViewModel;
			}

			public ASessionSettingsPermissionsViewModel<T> ViewModel { get; private set; }

			public override nint GetRowCount (NSTableView tableView)
			{
				// A null GroupList gives zero rows, so GetViewForItem is never asked to index it.
				return ViewModel.GroupList == null ? 0 : ViewModel.GroupList.Count;
			}

			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var group = ViewModel.GroupList [(int)row];

				string imageName = null;
				// A Type outside these three cases leaves imageName null when it is passed to the
				// cell.
				switch (group.Type) {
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

				// A new cell view is built on every call, with no reuse.
				return new ImageTableCellView (imageName, group.Name) { TextField = { TextColor = NSColor.Black } };
			}

			public override void SelectionDidChange (NSNotification notification)
			{
				NSTableView tableView = notification.Object as NSTableView;
				// SelectedRow is −1 when no row is selected, for example with an empty list. The
				// guard keeps that value from being used as an index.
				if (tableView.SelectedRow < 0)
					return;
				ViewModel.SelectedGroup = ViewModel.GroupList [(int)tableView.SelectedRow];
			}
		}
	}
}
