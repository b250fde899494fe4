/*
 * Drives the custom-columns tab. It lists a view model's custom columns in a three-column table
 * (warning icon, name, type), pushes the table's selection back into the view model, and lets the
 * user reorder rows by drag and drop. ViewDidLoad names the nib's columns with the identifiers
 * that the nested data source switches on, installs that source and binds the seven buttons to
 * view model commands. A drag carries the dragged row indexes on the pasteboard under a type named
 * after ICustomColumn, shared by the table registration, WriteRows and AcceptDrop.
 */
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns;
using Foundation;
using Xamarin.Forms.Mac;
using System;
using PlatformCommon;
using Mirilix.MacCommon.Properties;
using ValviDor.Model.Core.Interfaces.DocumentModels;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("ManageCustomColumnsViewController")]
    public class ManageCustomColumnsViewController : NSViewController
	{
        /// <summary>
        /// Pasteboard type for row drags; the same string is registered on the table, declared in
        /// WriteRows and read back in AcceptDrop, so all three must stay in step.
        /// </summary>
        private static readonly string CustomColumnTypeName = typeof(ICustomColumn).FullName;

        /// <summary>
        /// Static, so every instance of this controller shares the view model most recently passed
        /// to the IViewModel constructor; a controller whose view loads after another is
        /// constructed binds to the newer model.
        /// </summary>
        private static ManageCustomColumnsViewModel _vm;

        #region Constructors

        // Called when created from unmanaged code
        public ManageCustomColumnsViewController (IntPtr handle) : base (handle)
		{
            Initialize ();
		}
		[Export("initWithCoder:")]
		public ManageCustomColumnsViewController(NSCoder coder) : base(coder)
		{
            Initialize ();
		}
		public ManageCustomColumnsViewController() : base("ManageCustomColumnsView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

        public ManageCustomColumnsViewController(IViewModel pViewModel)
            : base("ManageCustomColumnsView", NSBundle.MainBundle)
        {
            _vm = pViewModel as ManageCustomColumnsViewModel;
            Initialize();
        }
        #endregion

        //strongly typed view accessor
        public new ManageCustomColumnsView View
		{
			get
			{
				return (ManageCustomColumnsView)base.View;
			}
		}

        #region Outlets

        [Outlet]
        BBStyledButton AddButton { get; set; }

        [Outlet]
        BBStyledButton CancelButton { get; set; }

        [Outlet]
        BBStyledButton DeleteButton { get; set; }

        [Outlet]
        BBStyledButton ExportButton { get; set; }

        [Outlet]
        BBStyledButton ImportButton { get; set; }

        [Outlet]
        BBStyledButton ModifyButton { get; set; }

        [Outlet]
        BBStyledButton OkButton { get; set; }

        [Outlet]
        BBStyledTableView TableView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (AddButton != null)
            {
                AddButton.Dispose();
                AddButton = null;
            }

            if (DeleteButton != null)
            {
                DeleteButton.Dispose();
                DeleteButton = null;
            }

            if (ExportButton != null)
            {
                ExportButton.Dispose();
                ExportButton = null;
            }

            if (ImportButton != null)
            {
                ImportButton.Dispose();
                ImportButton = null;
            }

            if (ModifyButton != null)
            {
                ModifyButton.Dispose();
                ModifyButton = null;
            }

            if (TableView != null)
            {
                TableView.Dispose();
                TableView = null;
            }

            if (OkButton != null)
            {
                OkButton.Dispose();
                OkButton = null;
            }

            if (CancelButton != null)
            {
                CancelButton.Dispose();
                CancelButton = null;
            }
        }

        #endregion

        #region NSViewController methods

        public override void ViewDidAppear()
        {
            // Applies the same title and chrome as the parent dialog; if both controllers run this
            // on one window, the second XOR flips the minimize and resize bits back to their
            // earlier state.
            View.Window.Title = Resources.StrManageColumns1;
            View.Window.StyleMask = View.Window.StyleMask ^ (NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable);
            View.Window.CollectionBehavior = View.Window.CollectionBehavior | NSWindowCollectionBehavior.FullScreenAuxiliary;
            View.Window.StandardWindowButton(NSWindowButton.MiniaturizeButton).Hidden = true;
            View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;

            base.ViewDidAppear();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Assumes the nib table has at least three columns; these identifiers must match the
            // case labels in CustomColumnsDataSource, or that column's cells come back null.
            TableView.TableColumns()[0].Identifier = "Warning";
            var nameColumn = TableView.TableColumns()[1];
            nameColumn.Title = Resources.StrName;
            nameColumn.Identifier = "Name";
            var typeColumn = TableView.TableColumns()[2];
            typeColumn.Title = Resources.StrType;
            typeColumn.Identifier = "Subtype";

            var customColumnsDataSource = new CustomColumnsDataSource(TableView, _vm);
            // Rows come from the CustomColumns property of ColumnListModel, the same collection
            // AcceptDrop reorders.
            customColumnsDataSource.BindCollection(nameof(_vm.ColumnListModel.CustomColumns), _vm.ColumnListModel, null, null);
            // Selection flows from the data source's SelectedObject into the view model's
            // SelectedColumn.
            customColumnsDataSource.SetOneWayToSourceBinding("SelectedObject", nameof(_vm.SelectedColumn), _vm, "PropertyChanged", null);
            TableView.Source = customColumnsDataSource;

            // Only drags carrying CustomColumnTypeName are offered to this table, which confines
            // drops to rows written by WriteRows.
            TableView.RegisterForDraggedTypes(new string[] { CustomColumnTypeName });
            TableView.TranslatesAutoresizingMaskIntoConstraints = true;
            TableView.HeaderView.WantsLayer = true;
            TableView.EnclosingScrollView.WantsLayer = true;
            TableView.EnclosingScrollView.VerticalScrollElasticity = NSScrollElasticity.Automatic;

            ImportButton.Title = Resources.StrImportEllipsis;
            ImportButton.BindToCommand<ManageCustomColumnsViewModel>(_vm, source => source.ImportCommand);

            ExportButton.Title = Resources.StrExportEllipsis;
            ExportButton.BindToCommand<ManageCustomColumnsViewModel>(_vm, source => source.ExportCommand);

            AddButton.Title = Resources.StrAdd;
            AddButton.BindToCommand<ManageCustomColumnsViewModel>(_vm, source => source.AddCommand);

            ModifyButton.Title = Resources.StrModify;
            ModifyButton.BindToCommand<ManageCustomColumnsViewModel>(_vm, source => source.ModifyCommand);

            DeleteButton.Title = Resources.StrDelete;
            DeleteButton.BindToCommand<ManageCustomColumnsViewModel>(_vm, source => source.DeleteCommand);

            OkButton.Title = Resources.StrOK1;
            OkButton.BindToCommand<ManageCustomColumnsViewModel>(_vm, source => source.OkCommand);

            CancelButton.Title = Resources.StrCancel;
            CancelButton.BindToCommand<ManageCustomColumnsViewModel>(_vm, source => source.CancelCommand);
        }

        /// <summary>
        /// Makes one view per cell for ColumnListItem2 rows and implements drag reordering within
        /// the table; it keeps its own view model reference so drops can move items in the
        /// CustomColumns collection.
        /// </summary>
        class CustomColumnsDataSource : ABindableTableSource<ColumnListItem2>
        {
            readonly ManageCustomColumnsViewModel _vm;

            public CustomColumnsDataSource(NSTableView pTableView, ManageCustomColumnsViewModel pVM) : base(pTableView)
            {
                _vm = pVM;
            }

            protected override NSView CreateViewAndBindItem(ColumnListItem2 pItem, NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                NSView retVal = null;

                // Created on every call but used only by the Name and Subtype cases; the Warning
                // case leaves it unused.
                var textLabel = new BBStyledTextLabel { Alignment = NSTextAlignment.Left, TextColor = DefaultColors.Singleton.DefaultPrimaryText };
                switch (tableColumn.Identifier)
                {
                    case "Warning":
                        InvertibleIconButton warningImage = new InvertibleIconButton(pIcon: new ThemedIcon(ResourcesMac.ConflictIcon));
                        warningImage.ToolTip = pItem.ToolTipText;
                        // BoolNegationConverter inverts the flag, so DisplayWarningImage true
                        // gives Hidden false and the conflict icon shows only for flagged columns;
                        // the tooltip above is set once, not bound.
                        warningImage.SetOneWayBinding<ColumnListItem2>("Hidden", source => source.DisplayWarningImage, pItem, new BoolNegationConverter());
                        retVal = warningImage;
                        break;
                    case "Name":
                        // The binding source is the item's CustomColumn object rather than the
                        // list item itself.
                        textLabel.SetOneWayBinding(nameof(NSTextField.StringValue), nameof(pItem.CustomColumn.Name), pItem.CustomColumn, null);
                        retVal = textLabel;
                        break;
                    case "Subtype":
                        textLabel.SetOneWayBinding(nameof(NSTextField.StringValue), nameof(pItem.CustomColumn.Type), pItem.CustomColumn, null);
                        retVal = textLabel;
                        break;
                }
                // Null for any column identifier the switch does not list.
                return retVal;
            }

            public override NSTableRowView GetRowView(NSTableView tableView, nint row)
            {
                // A new RowView is built for every row request.
                return new RowView();
            }

            public override bool WriteRows(NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pasteBoard)
            {
                // Only the index set is archived, not the column objects; AcceptDrop decodes it
                // and moves by index within the same list.
                NSData data = NSKeyedArchiver.ArchivedDataWithRootObject(rowIndexes);
                pasteBoard.DeclareTypes(new string[] { CustomColumnTypeName }, this);
                pasteBoard.SetDataForType(data, CustomColumnTypeName);
                return true;
            }

            public override NSDragOperation ValidateDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
            {
                // A drop onto a row is retargeted to above that row, so every drop inserts between
                // rows; the result is always Move.
                if (dropOperation == NSTableViewDropOperation.On)
                    tableView.SetDropRowDropOperation(row, NSTableViewDropOperation.Above);
                else
                    tableView.SetDropRowDropOperation(row, dropOperation);

                return NSDragOperation.Move;
            }

            public override bool AcceptDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
            {
                NSData rowData = info.DraggingPasteboard.GetDataForType(CustomColumnTypeName);
                // Without data of this type the drag did not come from WriteRows, so the drop is
                // refused.
                if (rowData == null)
                    return false;

                var rowIndexes = NSKeyedUnarchiver.UnarchiveObject(rowData) as NSIndexSet;
                tableView.BeginUpdates();

                // the destination drop row resets after initial row is moved
                nint destinationRow = row;

                // account for initial removal of the source drag row
                if (destinationRow > (nint)rowIndexes.FirstIndex)
                    destinationRow--;

                // Only the first dragged index moves. Dragging row 1 to drop row 4 gives
                // destination 3, and Move(1, 3) lands the item just before the row that was 4;
                // dragging row 4 to drop row 1 keeps destination 1.
                _vm.ColumnListModel.CustomColumns.Move((int)rowIndexes.FirstIndex, (int)destinationRow);
                // Reloading inside BeginUpdates/EndUpdates redraws every row from the reordered
                // collection.
                tableView.ReloadData();
                tableView.EndUpdates();

                return true;
            }
        }

        #endregion
    }
}
