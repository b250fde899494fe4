/*
 * Shows a panel listing the view model's checked-out files, with their path, lock owner, session
 * name and session id. The panel lets the user undo checkouts or refresh the list. Row selection
 * in the table sets the view model's UndoCheckoutButtonEnabled flag. HandlePropertyChanged copies
 * that flag to the button and reloads the table when Files changes. The undo action turns the
 * chosen rows into project file nodes and passes them to the view model's command. The
 * PropertyChanged subscription lasts from construction until DialogClosed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Mirilix.Core.Application.ViewModel;
using Foundation;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Apple.Resources;
using Mirilix.Studio.Client.SDK.Projects;
using MacUIControls;

namespace Mac.Common
{

	public class CheckoutReviewDialog : BBPanel
	{
		public CheckoutReviewDialog( CheckoutReviewViewModel pViewModel ): base( Resources.StrCheckoutReview )
		{
			// ViewModel must be set before SetupUI, because LayoutTable hands it to the table
			// source; the handler is attached afterwards so FileTable and UndoCheckoutButton
			// already exist when it first runs.
			this.ViewModel = pViewModel;
			this.SetupUI();
			this.ViewModel.PropertyChanged += HandlePropertyChanged;
		}

		CheckoutReviewViewModel ViewModel { get; set; }

		private class CheckoutReviewTableSource : NSTableViewSource
		{
			public CheckoutReviewTableSource( CheckoutReviewViewModel pViewModel )
			{
				this.ViewModel = pViewModel;
			}

			private CheckoutReviewViewModel ViewModel { get; set; }

			/// <summary>
			/// The row indexes ViewModel.Files directly, and the column identifiers must match
			/// those given in LayoutTable; an unmatched identifier yields an empty label.
			/// </summary>
			public override NSView GetViewForItem( NSTableView tableView, NSTableColumn tableColumn, nint row )
			{
				IStudioProjectFile file = ViewModel.Files[(int)row];
				BBLabel fileField = new BBLabel( string.Empty );

				string idTableColumn = tableColumn.Identifier;
				switch( idTableColumn )
				{
					case "Path":
					fileField.StringValue = file.Info.Path;
					break;

					case "User":
					fileField.StringValue = file.Info.LockOwner;
					break;

					case "SessionName":
					// A null session name or id shows as an empty cell instead of being assigned
					// null.
					if( file.Info.SessionName != null )
						fileField.StringValue = file.Info.SessionName;
					else
						fileField.StringValue = string.Empty;
					break;

					case "SessionID":
					if( file.Info.SessionId != null )
						fileField.StringValue = file.Info.SessionId.Value;
					else
						fileField.StringValue = string.Empty;
					break;
				}

				return fileField;
			}

			public override nint GetRowCount( NSTableView tableView )
			{
				return this.ViewModel.Files.Count;
			}

			public override void SelectionDidChange( NSNotification notification )
			{
				NSTableView tableView = notification.Object as NSTableView;

				// Only the view model is updated here; the button itself changes in
				// HandlePropertyChanged when that property change is reported.
				ViewModel.UndoCheckoutButtonEnabled = tableView.SelectedRows.Count > 0 ? true : false;
			}
		}

		public TableWithButtons FileTable { get; private set; }

		public NSButton UndoCheckoutButton { get; private set; }

		public NSButton RefreshButton { get; private set; }

		/// <summary>
		/// Leaves room around the four columns, whose widths in LayoutTable total 146 + 100 + 100 +
		/// 104 = 450.
		/// </summary>
		protected override int Width { get { return 500; } }

		void SetupUI()
		{
			OKButton.Title = Resources.Close;

			FileTable = new TableWithButtons();
			FileTable.TableView.LineBreakMode = NSLineBreakMode.TruncatingTail;
			FileTable.TableView.AllowsMultipleSelection = true;
			LayoutTable();
			FileTable.TranslatesAutoresizingMaskIntoConstraints = false;

			AddSection( FileTable, Resources.StrCheckoutReview, TitleField, 350, null, false );
		}

		void LayoutTable()
		{
			NSTableColumn pathColumn = new NSTableColumn( "Path" );
			pathColumn.HeaderCell.StringValue = Resources.StrProjectPath;
			pathColumn.Width = 146;

			NSTableColumn userColumn = new NSTableColumn( "User" );
			userColumn.HeaderCell.StringValue = Resources.StrCheckedOutBy;
			userColumn.Width = 100;

			NSTableColumn sessionNameColumn = new NSTableColumn( "SessionName" );
			sessionNameColumn.HeaderCell.StringValue = Resources.StrSessionName;
			sessionNameColumn.Width = 100;

			NSTableColumn sessionIdColumn = new NSTableColumn( "SessionID" );
			sessionIdColumn.HeaderCell.StringValue = Resources.StrSessionID;
			sessionIdColumn.Width = 104;

			FileTable.TableView.AddColumn( pathColumn );
			FileTable.TableView.AddColumn( userColumn );
			FileTable.TableView.AddColumn( sessionNameColumn );
			FileTable.TableView.AddColumn( sessionIdColumn );

			// The source holds the same view model, so selection changes and row data go through
			// it rather than through the dialog.
			FileTable.TableView.Source = new CheckoutReviewTableSource( ViewModel );

			List<NSButton> buttonReviewButtons = new List<NSButton>();

			// The selector strings must match the Export names on UndoCheckout and Refresh, or the
			// buttons invoke nothing.
			UndoCheckoutButton = CreateButton( Resources.StrUndoCheckouts, new ObjCRuntime.Selector( "UndoCheckout" ) );
			// Starts disabled until a row is selected.
			UndoCheckoutButton.Enabled = false;
			buttonReviewButtons.Add( UndoCheckoutButton );

			RefreshButton = CreateButton( Resources.StrRefresh, new ObjCRuntime.Selector( "Refresh" ) );
			RefreshButton.Enabled = true;
			buttonReviewButtons.Add( RefreshButton );

			FileTable.SetButtons( buttonReviewButtons );
		}

		void HandlePropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			switch( e.PropertyName )
			{
				case "Files":
				FileTable.TableView.ReloadData();
				break;

				case "UndoCheckoutButtonEnabled":
				UndoCheckoutButton.Enabled = ViewModel.UndoCheckoutButtonEnabled;
				break;
			}
		}

		[Export( "UndoCheckout" )]
		async void UndoCheckout()
		{
			if( ViewModel.UndoCheckoutCommand.CanExecute( null ) )
			{
				NSIndexSet selectedIndexes = FileTable.TableView.SelectedRows;

				List<int> indexes = null;

				// With no selection, every row is used: for three files the indexes are 0, 1 and
				// 2.
				if( selectedIndexes.Count > 0 )
				{
					indexes = new List<int>();

					foreach( nuint currentIndex in selectedIndexes )
					{
						indexes.Add( (int)currentIndex );
					}
				}
				else
				{
					indexes = Enumerable.Range( 0, ViewModel.Files.Count ).ToList();
				}

				List<ProjectFileNode> files = new List<ProjectFileNode>();

				foreach( int index in indexes )
				{
					// Skips indexes that no longer fall inside Files, such as a selection left
					// over after the list shrank.
					if( index < 0 || index >= ViewModel.Files.Count ) continue;

					IStudioProjectFile file = ViewModel.Files[index];
					ProjectFileTree fileTree = ViewModel.ProjectViewModel.FileTree;
					ProjectFileNode fileNode = fileTree.GetFileNodeForId( file.Info.Id.Value, fileTree.RootNode );

					// A file missing from the project tree gets a fresh node with no parent, so it
					// is still included in the command.
					if( fileNode == null )
					{
						fileNode = new ProjectFileNode( null, file, ViewModel.ProjectViewModel );
					}

					files.Add( fileNode );
				}

				await ViewModel.UndoCheckoutCommand.ExecuteAsync( files );
			}
		}

		[Export( "Refresh" )]
		async void Refresh()
		{
			if( ViewModel.RefreshCommand.CanExecute( null ) )
			{
				await ViewModel.RefreshCommand.ExecuteAsync( null );
			}
		}

		protected override void DialogClosed()
		{
			base.DialogClosed();

			// Detaching here stops the view model from calling back into a closed dialog.
			ViewModel.PropertyChanged -= HandlePropertyChanged;
		}
	}
}
